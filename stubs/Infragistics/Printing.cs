// Stand-in for Infragistics.Win.Printing (Infragistics NetAdvantage): a print document that prints
// each page as PagePrinting, page body and PagePrinted with a footer, and the WinForms print
// preview dialog. Written from GarriVan's callers only.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Windows.Forms;
using Infragistics.Win.UltraWinToolbars;

namespace Infragistics.Win.Printing
{
	public class PagePrintingEventArgs : CancelEventArgs
	{
	}

	public class PagePrintedEventArgs : EventArgs
	{
		/// <summary>
		/// Set to print the same page again.
		/// </summary>
		public bool ReprintPage { get; set; }
	}

	/// <summary>
	/// A page footer; "[Page #]" in its text is replaced by the page number.
	/// </summary>
	public class PageFooter
	{
		public string TextCenter { get; set; }
	}

	/// <summary>
	/// Prints each page by calling OnPagePrinting (cancelling it cancels the job), OnPrintPageBody
	/// with the margin bounds less the footer's room (it sets HasMorePages), then OnPagePrinted
	/// (ReprintPage prints the page again), and draws the footer below the body.
	/// </summary>
	public class UltraPrintDocument : PrintDocument
	{
		private PageFooter m_footer = new PageFooter();
		private bool m_isPrinting;
		private int m_pageNumber;

		public UltraPrintDocument()
		{
		}

		public UltraPrintDocument(IContainer container)
			: this()
		{
			container.Add(this);
		}

		public PageFooter Footer
		{
			get { return m_footer; }
		}

		public bool IsPrinting
		{
			get { return m_isPrinting; }
		}

		protected override void OnBeginPrint(PrintEventArgs e)
		{
			m_isPrinting = true;
			m_pageNumber = 1;
			base.OnBeginPrint(e);
		}

		protected override void OnEndPrint(PrintEventArgs e)
		{
			base.OnEndPrint(e);
			m_isPrinting = false;
		}

		protected override void OnPrintPage(PrintPageEventArgs e)
		{
			// Mono's printer graphics (they have no clip) place text in points: in points scaled to
			// hundredths of an inch the body and footer land within the margins.
			if (e.Graphics.VisibleClipBounds.IsEmpty)
			{
				e.Graphics.PageUnit = GraphicsUnit.Point;
				e.Graphics.Transform = new Matrix(0.72f, 0, 0, 0.72f, 0, 0);
			}
			base.OnPrintPage(e);
			PagePrintingEventArgs printing = new PagePrintingEventArgs();
			OnPagePrinting(printing);
			if (printing.Cancel)
			{
				e.Cancel = true;
				return;
			}

			Font font = Control.DefaultFont;
			string footer = string.IsNullOrEmpty(m_footer.TextCenter) ? null
				: m_footer.TextCenter.Replace("[Page #]", m_pageNumber.ToString());
			Rectangle body = e.MarginBounds;
			if (footer != null)
			{
				body.Height -= font.Height * 2;
			}
			PrintPageEventArgs bodyArgs = new PrintPageEventArgs(e.Graphics, body, e.PageBounds, e.PageSettings);
			OnPrintPageBody(bodyArgs);
			e.HasMorePages = bodyArgs.HasMorePages;
			e.Cancel = bodyArgs.Cancel;

			if (footer != null)
			{
				Rectangle footerBounds = new Rectangle(e.MarginBounds.Left, body.Bottom + font.Height, e.MarginBounds.Width, font.Height);
				using (StringFormat format = new StringFormat())
				{
					format.Alignment = StringAlignment.Center;
					e.Graphics.DrawString(footer, font, Brushes.Black, footerBounds, format);
				}
			}

			PagePrintedEventArgs printed = new PagePrintedEventArgs();
			OnPagePrinted(printed);
			if (printed.ReprintPage)
			{
				e.HasMorePages = true;
			}
			else
			{
				m_pageNumber++;
			}
		}

		protected virtual void OnPagePrinting(PagePrintingEventArgs e)
		{
		}

		/// <summary>
		/// Draws the page body into e.MarginBounds and sets e.HasMorePages.
		/// </summary>
		protected virtual void OnPrintPageBody(PrintPageEventArgs e)
		{
		}

		protected virtual void OnPagePrinted(PagePrintedEventArgs e)
		{
		}
	}

	/// <summary>
	/// The WinForms print preview dialog, opened where SetDesktopBounds puts it; Style is kept
	/// only. The document gets its print controller back when the dialog closes: Mono's preview
	/// leaves its own in it, so a later Print would print nothing and a later preview in another
	/// dialog would show no pages. While the dialog is open the document has none, so the preview
	/// does not print through the one a Print left.
	/// </summary>
	public class UltraPrintPreviewDialog : PrintPreviewDialog
	{
		private PrintController m_printController;

		public UltraPrintPreviewDialog()
		{
			StartPosition = FormStartPosition.Manual;
			// The tool bar's print button (tag 0) prints the document; Mono's only writes a line.
			foreach (Control control in Controls)
			{
				ToolBar toolBar = control as ToolBar;
				if (toolBar != null)
				{
					toolBar.ButtonClick += delegate(object sender, ToolBarButtonClickEventArgs e)
					{
						if (0.Equals(e.Button.Tag))
						{
							Document.PrintController = m_printController;
							Document.Print();
						}
					};
				}
			}
		}

		public ToolbarStyle Style { get; set; }

		protected override void OnLoad(EventArgs e)
		{
			m_printController = Document == null ? null : Document.PrintController;
			// Mono's preview prints through a status dialog controller it finds in the document (Mono's print dialog leaves one there)
			if (Document != null) Document.PrintController = null;
			base.OnLoad(e);
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			if (Document != null && m_printController != null)
			{
				Document.PrintController = m_printController;
			}
			base.OnFormClosed(e);
		}
	}
}
