namespace GarriVan.UI
{
	/// <summary>
	/// A child window whose content the main form prints and previews through a print document.
	/// </summary>
	public interface ISupportPrint
	{
		/// <summary>
		/// Gets the document that prints the window's content.
		/// </summary>
		System.Drawing.Printing.PrintDocument PrintDocument
		{
			get;
		}
	}
}
