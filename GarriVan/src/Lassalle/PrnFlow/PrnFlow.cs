using System;
using System.Text;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Runtime.InteropServices;
using System.Globalization;
using System.Windows.Forms;
using System.Drawing.Imaging;
using Lassalle.Flow;

namespace Lassalle.PrnFlow
{
	/// <summary>
	/// PrnFlow component.
	/// Printing support for the AddFlow component
	/// </summary>
	public class PrnFlow : System.ComponentModel.Component
	{
		private System.ComponentModel.IContainer components;
		private Metafile metafile;
		private bool fitToPage;
		private int pageNumber;
		private int pagesCount;
		private int horzPagesCount;
		private int vertPagesCount;
		private int startPageNumber;
		private float xOffsetPrint;
		private float yOffsetPrint;
		private PrintDocument printDoc;
		private PageSetupDialog pageSetupDialog;
		private PrintDialog printDialog;
		// The UltraPrintPreviewDialog from the Infragistics.Win.Printing namespace is used for the preview.
		private Infragistics.Win.Printing.UltraPrintPreviewDialog printPreviewDialog;
		private string eventHandlerName;
		private string projectName;

		/// <summary>
		/// Constructor.
		/// </summary>
		public PrnFlow()
		{
			// Don't forget : THE COMPONENT MUST INITIALIZES ITS CONTAINER MEMBER (see the InitializeComponent method)
			InitializeComponent();

			// Creates a System.Drawing.Printing.PrintDocument
			printDoc = new PrintDocument();
			// Creates the PrintDialog
			printDialog = new PrintDialog();
			// Creates a PageSetupDialog
			pageSetupDialog = new PageSetupDialog();
			// Creates the print preview dialog
			printPreviewDialog = new Infragistics.Win.Printing.UltraPrintPreviewDialog();
			// Change the style of the tollbar from a Flat Look to a Office 2003 look
			printPreviewDialog.Style = Infragistics.Win.UltraWinToolbars.ToolbarStyle.Office2003;
			// Initializes the member variables
			Reset();
		}

		// NOTE : The following procedure is required by the Component Designer
		// It can be modified using the Component Designer.
		// Do not modify it using the code editor.
		private void InitializeComponent ()
		{
			this.components = new System.ComponentModel.Container();
		}
		
		/// <summary>
		/// Determines whether all the diagram is printed in one page or several pages.
		/// </summary>
		[Category("Behavior"), Description("Determines whether all the diagram is printed in one page or several pages."), 
		DefaultValue(false)]
		public bool FitToPage
		{
			get { return fitToPage; }
			set { fitToPage = value; }
		}
		
		/// <summary>
		/// The name of the event where the flowchart is inserted.
		/// </summary>
		[Category("Design"), Description("The EventHandler name for this flowchart"), 
		DefaultValue("")]
		public string EventHandlerName
		{
			get { return eventHandlerName; }
			set { eventHandlerName = value; }
		}
		
		/// <summary>
		/// The name of the project where the flowchart is inserted.
		/// </summary>
		[Category("Design"), Description("The Project name for this flowchart"), 
		DefaultValue("")]
		public string ProjectName
		{
			get { return projectName; }
			set { projectName = value; }
		}
		
		/// <summary>
		/// Prints the metafile image of the flowchart.
		/// </summary>
		/// <param name="addflow">An AddFlow component.</param>
		public void Print(AddFlow addflow)
		{
			// Print exports the metafile with a fourth argument that Preview and
			// GetHorzVertPageCount do not pass, so the page count shown in the print dialog comes
			// from this export.
			metafile = addflow.ExportMetafile(false, false, true, true);
			
			if (fitToPage)
			{
				// Fit-to-page always prints exactly one page, so the page range is disabled in the
				// dialog.
				pagesCount = 1;
				printDialog.AllowSomePages = false;
				if (DialogResult.OK == printDialog.ShowDialog())
			        printDoc.Print();
			}
			else
			{
				pagesCount = GetPageCount(printDoc, metafile);
				printDialog.AllowSomePages = true;
				// The dialog's upper bound is seeded with the computed count, e.g. a diagram
				// spanning 3 by 2 pages offers pages 1 to 6.
				printDialog.PrinterSettings.ToPage = pagesCount;
			
				if (DialogResult.OK == printDialog.ShowDialog())
				{
					// The paging state must be reset before every print job, because OnPrintPage
					// advances these fields as it renders each page.
					pageNumber = 1;
					xOffsetPrint = 0;
					yOffsetPrint = 0;
					switch (printDialog.PrinterSettings.PrintRange)
					{
						case PrintRange.AllPages :
							startPageNumber = 1;
							break;
						case PrintRange.SomePages :
							startPageNumber = printDialog.PrinterSettings.FromPage;
							// pagesCount becomes the number of pages to emit rather than the
							// diagram total, e.g. pages 3 to 5 give startPageNumber 3 and
							// pagesCount 3.
							pagesCount = printDialog.PrinterSettings.ToPage - startPageNumber + 1;
							break;
					}
					printDoc.Print();
				}
			}
		}

		/// <summary>
		/// Displays the metafile image of the flowchart in the preview window.
		/// </summary>
		/// <param name="addflow">An AddFlow component.</param>
		public void Preview(AddFlow addflow)
		{
			// Preview relies on the shared PrintDocument, so the paging state below must be primed
			// before the dialog starts rendering.
			metafile = addflow.ExportMetafile(false, false, true);
			
			if (!fitToPage)
			{
				pagesCount = GetPageCount(printDoc, metafile);
				pageNumber = 1;
				startPageNumber = 1;
				xOffsetPrint = 0;
				yOffsetPrint = 0;
			}
			// Restores the preview window position and size from the user settings
			printPreviewDialog.SetDesktopBounds(GarriVan.Properties.Settings.Default.PrintPreviewDialogX,
				GarriVan.Properties.Settings.Default.PrintPreviewDialogY,
				GarriVan.Properties.Settings.Default.PrintPreviewDialogWidth,
				GarriVan.Properties.Settings.Default.PrintPreviewDialogHeight);
			// The bounds are read back after the dialog closes so that the next preview reopens at
			// the same place and size.
			printPreviewDialog.ShowDialog();
			// Saves the preview window position and size in the user settings
			GarriVan.Properties.Settings.Default.PrintPreviewDialogX = printPreviewDialog.DesktopBounds.X;
			GarriVan.Properties.Settings.Default.PrintPreviewDialogY = printPreviewDialog.DesktopBounds.Y;
			GarriVan.Properties.Settings.Default.PrintPreviewDialogWidth = printPreviewDialog.DesktopBounds.Width;
			GarriVan.Properties.Settings.Default.PrintPreviewDialogHeight = printPreviewDialog.DesktopBounds.Height;
			GarriVan.Properties.Settings.Default.Save();
		}
		
		/// <summary>
		/// Set the page margins for the flowchart.
		/// </summary>
		public void PageSetup()
		{
			// We save the initial value of the margin in order to use it when the user Cancel
			// the Print Setup Dialog
			Margins initialMarginSettings = pageSetupDialog.PageSettings.Margins;
			// We check if Metric Unit must be used (Mono's dialog converts the margins to millimeters
			// itself, so they are converted here only on Windows)
			if (IsMetric() && Type.GetType("Mono.Runtime") == null)
			{	
				// We convert the Metric Units in Inches Units because the PageSetupDialog use inches unit
				pageSetupDialog.PageSettings.Margins  = PrinterUnitConvert.Convert(
					pageSetupDialog.PageSettings.Margins , PrinterUnit.Display, PrinterUnit.TenthsOfAMillimeter);
			}
			// Settings are persisted only on OK, so a cancelled dialog never overwrites the stored
			// margins.
			if (DialogResult.OK != pageSetupDialog.ShowDialog())
			{
				pageSetupDialog.PageSettings.Margins = initialMarginSettings;
			}
			else
			{
				GarriVan.Properties.Settings.Default.PageMarginTop = pageSetupDialog.PageSettings.Margins.Top;
				GarriVan.Properties.Settings.Default.PageMarginBottom = pageSetupDialog.PageSettings.Margins.Bottom;
				GarriVan.Properties.Settings.Default.PageMarginLeft = pageSetupDialog.PageSettings.Margins.Left;
				GarriVan.Properties.Settings.Default.PageMarginRight = pageSetupDialog.PageSettings.Margins.Right;
				GarriVan.Properties.Settings.Default.Save();
			}
		}
		
		/// <summary>
		/// Returns the number of pages for the flowchart
		/// </summary>
		/// <param name="addflow">An AddFlow component.</param>
		/// <returns>The number of pages for the flowchart</returns>
		[Description("Returns the number of pages.")]
		public int PageCount(AddFlow addflow)
		{
			metafile = addflow.ExportMetafile(false, false, true, true);
			return(GetPageCount(printDoc, metafile));
		}
        
		/// <summary>
		/// Returns the horizontal and vertical number of pages.
		/// This function must be called after a call to PageCount()
		/// </summary>
		/// <param name="addflow">An AddFlow component.</param>
		/// <param name="horzPages">The horizontal number of pages</param>
		/// <param name="vertPages">The vertical number of pages</param>
		/// <returns>The total number of pages</returns>
		[Description("Returns the horizontal and vertical numbers of pages.")]
		public int GetHorzVertPageCount(AddFlow addflow, ref int horzPages, ref int vertPages)
		{
			// GetPageCount also refreshes horzPagesCount and vertPagesCount, so those fields must
			// be read only after this call.
			metafile = addflow.ExportMetafile(false, false, true);
			
			int pagesCount = GetPageCount(printDoc, metafile);
			horzPages = horzPagesCount;
			vertPages = vertPagesCount;
			return(pagesCount);
		}
		
		/// <summary>
		/// Returns the page size, in Windows Forms numbers
		/// </summary>
		/// <param name="addflow">An AddFlow component.</param>
		/// <returns>Returns the page size</returns>
		[Description("Returns the page size.")]
		public SizeF GetPageSize(AddFlow addflow)
		{
			metafile = addflow.ExportMetafile(false, false, true, true);
			return(GetPageSize(printDoc, metafile));
		}

		/// <summary>
		/// Initializes various member variables
		/// </summary>
		private void Reset()
		{
		  	// Every dialog shares one PrintDocument and one PrintPage handler, so preview and
		  	// print render identical pages.
		  	printDoc.PrintPage += new PrintPageEventHandler(OnPrintPage);
		  	printDoc.QueryPageSettings += delegate(object obj, QueryPageSettingsEventArgs e) { e.PageSettings = Upright(e.PageSettings); };
		  	pageSetupDialog.Document = printDoc;
			printPreviewDialog.Document = printDoc;
			printDialog.Document = printDoc;
			
			printDialog.AllowSomePages = true;
			printDialog.PrinterSettings.FromPage = 1;
			printDialog.PrinterSettings.ToPage = printDialog.PrinterSettings.MaximumPage;
			
			fitToPage = false;
			
			// Retrieve the page setup from user settings.
			pageSetupDialog.PageSettings.Margins.Top = GarriVan.Properties.Settings.Default.PageMarginTop;
			pageSetupDialog.PageSettings.Margins.Bottom = GarriVan.Properties.Settings.Default.PageMarginBottom;
			pageSetupDialog.PageSettings.Margins.Left = GarriVan.Properties.Settings.Default.PageMarginLeft;
			pageSetupDialog.PageSettings.Margins.Right = GarriVan.Properties.Settings.Default.PageMarginRight;
		}
		
		/// <summary>
		/// Processes the printPage event.
		/// </summary>
		/// <param name="obj">Object that generates the print event.</param>
		/// <param name="ppea">Event arguments.</param>
		private void OnPrintPage(Object obj, PrintPageEventArgs ppea)
		{
			// Mono's printer graphics (they have no clip) place text and metafiles in points; in
			// points scaled to hundredths of an inch everything lands where it does on Windows
			if (ppea.Graphics.VisibleClipBounds.IsEmpty)
			{
				ppea.Graphics.PageUnit = GraphicsUnit.Point;
				ppea.Graphics.Transform = new Matrix(0.72f, 0, 0, 0.72f, 0, 0);
			}
			if (fitToPage)
			{
				Graphics grfx = ppea.Graphics;
				RectangleF rectDest;
				// A negative clip origin, or no clip at all as Mono gives for a printer, means the
				// graphics already map to the physical page, so MarginBounds can be used as given.
				if (grfx.VisibleClipBounds.X < 0 || grfx.VisibleClipBounds.IsEmpty)	// Fit to printable Area
				{
					rectDest = ppea.MarginBounds;
				}
				else								// Fit to Print Document amount
								// These calcuations are a little bit complicated since, the Maximum Width and Heigth in e.MarginBounds
								// Are dependent on  the minimum margin of the printer, and is not possible to change this property ...
								// So the calcuation wust be done in order to ajust the formula according to the amount of Print Document
								// lost by the original calcuation
								// This because the Graphics visibleCliquebounds.x value don't tell over how many pixels 
								// the actual Print Document starts ...
				{
					// Otherwise the origin sits at the printable area, so half the unprintable
					// strip is subtracted. For example, a page 850 wide with an 800 wide clip
					// shifts the margins left by 25.
					rectDest = new RectangleF(ppea.MarginBounds.Left - (ppea.PageBounds.Width - grfx.VisibleClipBounds.Width) / 2,
								            ppea.MarginBounds.Top - (ppea.PageBounds.Height - grfx.VisibleClipBounds.Height) / 2,
 						                    ppea.MarginBounds.Width, ppea.MarginBounds.Height);
				}              
				
				ScaleImageIsotropically(grfx, metafile, rectDest);

				// Draw the page border
				Rectangle rectPageBorder = Rectangle.Round(rectDest);
				rectPageBorder.Inflate(1, 1);
				using (Pen penPageBorder = new Pen(Color.DarkGray))
				{
					penPageBorder.DashStyle = DashStyle.Solid;
					grfx.DrawRectangle(penPageBorder, rectPageBorder);
				}
				
				// Draw the page footer
				using (StringFormat format = new StringFormat())
				{
					format.Alignment = StringAlignment.Near;
					format.LineAlignment = StringAlignment.Near;
					using (System.Drawing.Font fontPageFooter = new System.Drawing.Font("Arial", 12F))
					{
						string pageFooter = String.Format("{0} - {1} - {2}", Application.ProductName, ProjectName, EventHandlerName);
						grfx.DrawString(pageFooter, fontPageFooter, Brushes.Black, new Point(rectPageBorder.X + 2, rectPageBorder.Y + 2), format);
					}
				}

				// Fit-to-page output is always a single page.
				ppea.HasMorePages = false;
			}
			else
			{
				// In this case, we print the diams is several pages
				// Gets the resolution of the metafile (in dpi: /100)
				float metaHorzDpi100 = metafile.GetMetafileHeader().DpiX;
				float metaVertDpi100 = metafile.GetMetafileHeader().DpiY;

				// Pages before the start of the requested range are skipped without drawing, but
				// the offsets still advance so that the tiling stays aligned.
				if (pageNumber >= startPageNumber)
				{
					Graphics grfx = ppea.Graphics;
					// Gets the size of the print document and ajusts it according to the size of the printing area
					RectangleF rectDest;
					if (grfx.VisibleClipBounds.X < 0 || grfx.VisibleClipBounds.IsEmpty)	// Fit to printable Area
					{
						rectDest = ppea.MarginBounds;
					}
					else								// Fit to Print Document amount
						// These calcuations are a little bit complicated since, the Maximum Width and Heigth in e.MarginBounds
						// Are dependent on  the minimum margin of the printer, and is not possible to change this property ...
						// So the calcuation wust be done in order to ajust the formula according to the amount of Print Document
						// lost by the original calcuation
						// This because the Graphics visibleCliquebounds.x value don't tell over how many pixels 
						// the actual Print Document starts ...
					{
						rectDest = new RectangleF(ppea.MarginBounds.Left - (ppea.PageBounds.Width - grfx.VisibleClipBounds.Width) / 2,
							ppea.MarginBounds.Top - (ppea.PageBounds.Height - grfx.VisibleClipBounds.Height) / 2,
							ppea.MarginBounds.Width, ppea.MarginBounds.Height);
					}

					// Sets up source rectangle
					RectangleF rectSource = new RectangleF(xOffsetPrint, yOffsetPrint, rectDest.Width, rectDest.Height);
					// Compute source rectangle in pixels
					rectSource.X = rectSource.X * metaHorzDpi100 / 100;
					// For example, a 96 DPI metafile with an x offset of 800 hundredths gives a
					// source x of 768 pixels.
					rectSource.Y = rectSource.Y * metaVertDpi100 / 100;
					rectSource.Width = rectSource.Width * metaHorzDpi100 / 100;
					rectSource.Height = rectSource.Height * metaVertDpi100 / 100;

					// Prints Image: the whole metafile, offset and scaled, clipped to the page (Mono
					// cannot draw a part of a metafile)
					float scaleX = rectDest.Width / rectSource.Width, scaleY = rectDest.Height / rectSource.Height;
					GraphicsState state = grfx.Save();
					grfx.SetClip(rectDest);
					grfx.DrawImage(metafile, rectDest.X - rectSource.X * scaleX, rectDest.Y - rectSource.Y * scaleY, metafile.Width * scaleX, metafile.Height * scaleY);
					grfx.Restore(state);

					// Draw the page border
					Rectangle rectPageBorder = Rectangle.Round(rectDest);
					rectPageBorder.Inflate(1, 1);
					using (Pen penPageBorder = new Pen(Color.DarkGray))
					{
						penPageBorder.DashStyle = DashStyle.Solid;
						grfx.DrawRectangle(penPageBorder, rectPageBorder);
					}

					// Draw the page number
					using (StringFormat format = new StringFormat())
					{
						format.Alignment = StringAlignment.Center;
						string pageNumberLine = "- page " + pageNumber.ToString() + " -";
						using (System.Drawing.Font fontPageNumberLine = new System.Drawing.Font("Arial", 12F))
						{
							// We display the page number at the middle of the page
							grfx.DrawString(pageNumberLine, fontPageNumberLine, Brushes.Black, rectPageBorder.Left + rectPageBorder.Width / 2, rectPageBorder.Bottom + 4, format);
						}
					}
					// Draw the page footer
					using (StringFormat format = new StringFormat())
					{
						format.Alignment = StringAlignment.Near;
						format.LineAlignment = StringAlignment.Near;
						using (System.Drawing.Font fontPageFooter = new System.Drawing.Font("Arial", 12F))
						{
							string pageFooter = String.Format("{0} - {1} - {2}", Application.ProductName, ProjectName, EventHandlerName);
							// The footer is drawn 18 units above the border, inside the top
							// margin, whereas in fit-to-page mode it is drawn inside the border.
							grfx.DrawString(pageFooter, fontPageFooter, Brushes.Black, new Point(rectPageBorder.X + 2, rectPageBorder.Y - 18), format);
						}
					}
				}

				// Ajust the origin for next page
				pageNumber += 1;
				// The job ends once pagesCount pages have been emitted counting from
				// startPageNumber, so skipped pages do not consume that count.
				ppea.HasMorePages = pageNumber < startPageNumber + pagesCount;
				if (ppea.HasMorePages)
				{
					// Gets the size in pixels of the metafile, in 1/100th of inch
					int metaWidth100 = (int)((metafile.Width * 100) / metaHorzDpi100);
					int metaHeight100 = (int)((metafile.Height * 100) / metaVertDpi100);

					// Updates position of image of document
					if (xOffsetPrint + ppea.MarginBounds.Width < metaWidth100)
						xOffsetPrint += ppea.MarginBounds.Width;
					else if (yOffsetPrint + ppea.MarginBounds.Height < metaHeight100)
					{
						xOffsetPrint = 0;
						yOffsetPrint += ppea.MarginBounds.Height;
					}
				}
				else
				{
					// The state is restored after the last page because the preview dialog can
					// render the document again, for example when zooming or reprinting.
					pageNumber = 1;
					startPageNumber = 1;
					xOffsetPrint = 0;
					yOffsetPrint = 0;
					// This recomputes the full count so that a later job started from the preview
					// covers the whole diagram again.
					pagesCount = GetPageCount(printDoc, metafile);
					// Mono asks CUPS to turn the pages of a landscape job it drew landscape (CUPS turns each after the first): the job's settings end portrait, a copy goes on
					printDoc.DefaultPageSettings = (PageSettings)pageSetupDialog.PageSettings.Clone();
					pageSetupDialog.PageSettings.Landscape = false;
					pageSetupDialog.Document = printDoc;
				}
				// A page before the range is not printed blank: the next page goes on this sheet
				if (pageNumber <= startPageNumber && ppea.HasMorePages)
					OnPrintPage(obj, ppea);
			}
		}
		
		/// <summary>
		/// Returns the number of pages.
		/// </summary>
		/// <param name="prndoc">Print document</param>
		/// <param name="metafile">Metafile object</param>
		/// <returns>Returns the number of pages.</returns>
		private int GetPageCount(PrintDocument prndoc, Metafile metafile)
		{
			horzPagesCount = 0;
			vertPagesCount = 0;

			// Gets the resolution of the metafile (in dpi: /100)
			float metaHorzDpi100 = metafile.GetMetafileHeader().DpiX;
			float metaVertDpi100 = metafile.GetMetafileHeader().DpiY;

			// Gets the size in pixels of the metafile, in 1/100th of inch
			int metaWidth100 = (int)((metafile.Width * 100) / metaHorzDpi100);
			int metaHeight100 = (int)((metafile.Height * 100) / metaVertDpi100);

			// Gets the size in pixels of the print document, in 1/100th of inch
			Margins docMargin = pageSetupDialog.PageSettings.Margins;
			// The page size comes from the setup dialog's page settings, not from prndoc, so the
			// margins the user chose always apply.
			Rectangle docBounds = Upright(pageSetupDialog.PageSettings).Bounds;

			// Ceompute the horizontal and vertical margins (from print document, in 1/100th of inch)
			int horzMargin100 = docMargin.Left + docMargin.Right;
			int vertMargin100 = docMargin.Top + docMargin.Bottom;
			// Mono's PageSettings.Bounds is the page less its margins already
			if (Type.GetType("Mono.Runtime") != null)
				horzMargin100 = vertMargin100 = 0;

			// Horizontal and vertical sizes of the page
			int pageWidth100 = docBounds.Width - horzMargin100;
			int pageHeight100 = docBounds.Height - vertMargin100;

			// Prevents the divide by zero error
			if ((pageWidth100 != 0) && (pageHeight100 != 0))
			{
				// Computes the number of horizontal and vertical pages
				int horzPages = metaWidth100 / pageWidth100;
				// The division rounds up, so a partial tile adds one more page. For example, a
				// width of 1700 on a 800 page gives 3 horizontal pages.
				if (metaWidth100 % pageWidth100 > 0)
					horzPages++;
				int vertPages = metaHeight100 / pageHeight100;
				if (metaHeight100 % pageHeight100 > 0)
					vertPages++;

				horzPagesCount = horzPages;
				vertPagesCount = vertPages;
			}
			// Returns the production of horzPages * vertPages
			return(horzPagesCount * vertPagesCount);
		}

		// Mono takes the margins off the paper before turning it to landscape and previews portrait sheets: a landscape page goes as the turned paper, upright
		private static PageSettings Upright(PageSettings settings)
		{
			if (!settings.Landscape || Type.GetType("Mono.Runtime") == null)
				return settings;
			PageSettings upright = (PageSettings)settings.Clone();
			upright.PaperSize = new PaperSize(settings.PaperSize.PaperName, settings.PaperSize.Height, settings.PaperSize.Width);
			upright.Landscape = false;
			return upright;
		}

		/// <summary>
		/// Returns the page size, in Windows Forms units
		/// In this function, the FitToPage option is always aplied.
		/// </summary>
		/// <param name="prndoc">Print document</param>
		/// <param name="metafile">Metafile object</param>
		/// <returns>Returns the page size</returns>
		private SizeF GetPageSize(PrintDocument prndoc, Metafile metafile)
		{
			// Gets the size in pixels of the print document, in 1/100th of inch
			Margins docMargin = pageSetupDialog.PageSettings.Margins;
			Rectangle docBounds = pageSetupDialog.PageSettings.Bounds;
			float docWidth =  (docBounds.Width - docMargin.Left - docMargin.Right);
			float docHeight = (docBounds.Height - docMargin.Top - docMargin.Bottom);

			// Gets the resolution of the metafile (in dpi: /100)
			float metaHorzDpi100 = metafile.GetMetafileHeader().DpiX;
			float metaVertDpi100 = metafile.GetMetafileHeader().DpiY;

			// The size must be converted from hundreths of inches into pixels
			float sourceWidth = docWidth * metaHorzDpi100 / 100f;
			// Only the width gets a new variable, and docHeight is reused to hold the height in
			// pixels.
			docHeight = docHeight * metaVertDpi100 / 100f;

			// Returns the size
			return(new SizeF(sourceWidth, docHeight));
		}

		/// <summary>
		/// Scales a scene adapted to the rectangle rc
		/// </summary>
		/// <param name="grfx">Graphics object</param>
		/// <param name="metafile">Metafile object to scale</param>
		/// <param name="rc">Destination rectangle</param>
		private void ScaleImageIsotropically (Graphics grfx, Metafile metafile, RectangleF rc)
		{
			SizeF size = new SizeF(metafile.Width, metafile.Height);
			// The smaller ratio keeps the aspect ratio, and the image is then centred inside rc
			// along the other axis.
			float scale = Math.Min(rc.Width / size.Width, rc.Height / size.Height);
			size.Width *= scale;
			size.Height *= scale;
			grfx.DrawImage(metafile,
							rc.X + (rc.Width-size.Width)/2f, 
							rc.Y + (rc.Height - size.Height)/2f,
							size.Width, size.Height);
		}

		/// <summary>
		/// Determines whether metric units must be aplied ...
		/// </summary>
		/// <returns>Returns true if metric units are required, else false.</returns>
		static bool IsMetric()
		{
			StringBuilder localeBuffer = new StringBuilder(10);
			// We use the GetUserDefaultLCID from the Windows Kernel in order to retreive the
			// local information ...
			int localeID = GetUserDefaultLCID();		// Retreive local ident.
			// We use the GetLocaleInfo from the Windows Kernel in order to retreive the information
			// Concerning the actual user locale ... In this case, we want to know if metric units must be used ...
			int i = GetLocaleInfo(localeID, LOCALE_IMEASURE, localeBuffer, localeBuffer.Capacity);
			// A failed call returns 0, so the code falls back to the .NET region. In the locale
			// data, "0" denotes metric and "1" denotes U.S. units.
			return i == 0 ? RegionInfo.CurrentRegion.IsMetric : localeBuffer.ToString() == "0";
		}

		// Win32 Interface
		[DllImport("Kernel32", EntryPoint="GetUserDefaultLCID")]
		private static extern int GetUserDefaultLCID();
		[DllImport("Kernel32", CharSet=CharSet.Auto, SetLastError=true)]
		private static extern int GetLocaleInfo(int lcid, int lctype,
			StringBuilder lcdata, int cchData);

		/// <summary>
		/// This is the LCTYPE value queried to find the measurement system.
		/// </summary>
		private const int LOCALE_IMEASURE = 0;
	}
}
