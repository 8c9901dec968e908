using System;
using System.Drawing.Printing;
using Infragistics.Win.Printing;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.InteropServices;

namespace GarriVan
{
    /// <summary>
    /// Raw Rich Text Printing With Page Number Support
    /// </summary>
    public class RichTextPrintDocument : UltraPrintDocument
    {
        /// <summary>
        /// Rich edit message IDs, defined as offsets from WM_USER.
        /// </summary>
        private const int WM_USER = 0x0400;
        private const int EM_FORMATRANGE = WM_USER + 57;
        private const int EM_DISPLAYBAND = WM_USER + 51;

        /// <summary>
        /// SendMessage overloads differ only in how wParam and lParam are marshalled. The ref
        /// overloads pass a pointer to the managed struct.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        private static extern int SendMessage(HandleRef hWnd, Int32 msg, Int32 wParam, IntPtr lParam);
        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        private static extern int SendMessage(HandleRef hWnd, Int32 msg, IntPtr wParam, IntPtr lParam);
        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        private static extern int SendMessage(HandleRef hWnd, int msg, int wParam, ref FORMATRANGE range);
        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        private static extern int SendMessage(HandleRef hWnd, int msg, int wParam, ref RECT rect);

        /// <summary>
        /// Specifies a range of characters for formatting
        /// </summary>
        internal struct CHARRANGE
        {
            /// <summary>
            /// Minimum character to begin rendering from
            /// </summary>
            public int cpMin;

            /// <summary>
            /// Maximum character to end rendering at
            /// </summary>
            public int cpMax;
        }

        /// <summary>
        /// Specifies the range of characters and the location on the page to render into
        /// </summary>
        internal struct FORMATRANGE
        {
            /// <summary>
            /// Device context to measure and/or render into
            /// </summary>
            public IntPtr hdc;

            /// <summary>
            /// Target device context for display size and orientation
            /// </summary>
            public IntPtr hdcTarget;

            /// <summary>
            /// The target rectangle in twips to render the page at
            /// </summary>
            public RECT rc;

            /// <summary>
            /// The physical page rectangle
            /// </summary>
            public RECT rcPage;

            /// <summary>
            /// The range of characters to render
            /// </summary>
            public CHARRANGE chrg;
        }

        /// <summary>
        /// Represents a rectangular area
        /// </summary>
        internal struct RECT
        {
            /// <summary>
            /// Field order must stay left, top, right, bottom. The struct is passed by reference to
            /// native code, which reads it by layout, as it does FORMATRANGE and CHARRANGE.
            /// </summary>
            public int left;
            public int top;
            public int right;
            public int bottom;
        }

        private RichTextBox richTextBox;
        /// <summary>
        /// Index of the first character on the page being printed. It advances only after a page is
        /// printed and not reprinted.
        /// </summary>
        private int currentCharacter;
        /// <summary>
        /// Index of the first character that did not fit on the last rendered page, as returned by
        /// EM_FORMATRANGE.
        /// </summary>
        private int nextCharacterToRender;
        /// <summary>
        /// Text length taken once at BeginPrint. Edits made to the box during the job do not change
        /// it.
        /// </summary>
        private int textLength;

        /// <summary>
        /// Twips per inch. Print bounds come in hundredths of an inch, so 100 becomes 100 / 100 *
        /// 1440 = 1440 twips.
        /// </summary>
        private float twipsPerInchX = 1440;
        private float twipsPerInchY = 1440;


        /// <summary>
        /// Class constructor.
        /// </summary>
        public RichTextPrintDocument()
            : base()
        {
        }

        /// <summary>
        /// Class constructor.
        /// </summary>
        /// <param name="container">The container that will host this component.</param>
        public RichTextPrintDocument(System.ComponentModel.IContainer container)
            : base(container)
        {
        }

        #region RichTextBox property

        /// <summary>
        /// Gets or sets the <see cref="System.Windows.Forms.RichTextBox"/> instance that is the content being printed.
        /// </summary>
        public RichTextBox RichTextBox
        {
            get { return this.richTextBox; }
            set
            {
                // The character offsets refer to the current box's text, so the content cannot be
                // swapped mid-job.
                if (this.IsPrinting)
                    throw new System.InvalidOperationException("Cannot change the 'RichTextBox' during a print operation.");

                this.richTextBox = value;
            }
        }
        #endregion //RichTextBox

        #region OnBeginPrint

        /// <summary>
        /// Prepares the print document for printing.
        /// </summary>
        /// <param name="e">PrintEventArgs Related to BeginPrint</param>
        protected override void OnBeginPrint(System.Drawing.Printing.PrintEventArgs e)
        {
            base.OnBeginPrint(e);

            // reset our character range
            this.currentCharacter = this.nextCharacterToRender = 0;

            // make sure we have a richTextBox set since we need it during OnPrintPageBody
            if (this.richTextBox == null)
                e.Cancel = true;

            // With no RichTextBox the job is cancelled and textLength is left as it was, so it is
            // never read from a null box.
            if (e.Cancel == false)
                this.textLength = this.richTextBox.Text.Length;
        }
        #endregion //OnBeginPrint

        #region OnEndPrint

        /// <summary>
        /// Notifies the print document that the print job is complete.
        /// </summary>
        /// <param name="e">PrintEventArgs Related to EndPrint</param>
        protected override void OnEndPrint(System.Drawing.Printing.PrintEventArgs e)
        {
            base.OnEndPrint(e);
        }
        #endregion //OnEndPrint

        #region OnPrintPageBody

        /// <summary>
        /// Renders the body of a given page.
        /// </summary>
        /// <param name="e">PrintPageEventArgs Related to PrintPageBody</param>
        protected override void OnPrintPageBody(System.Drawing.Printing.PrintPageEventArgs e)
        {
            // Renders from currentCharacter as far as the page allows and keeps the index where
            // the next page must start.
            this.nextCharacterToRender = this.PrintRichTextPage(e, false);

            // Empty text gives textLength 0, so exactly one page is printed.
            e.HasMorePages = this.nextCharacterToRender < this.textLength;

            base.OnPrintPageBody(e);
        }
        #endregion //OnPrintPageBody

        #region OnPagePrinting

        /// <summary>
        /// Invoked when the page is about to beg printed.
        /// </summary>
        /// <param name="e">A PagePrintingEventArgs with data related to this event</param>
        protected override void OnPagePrinting(PagePrintingEventArgs e)
        {
            base.OnPagePrinting(e);

            if (!e.Cancel)
            {
                // Every page attempt, reprints included, starts rendering again from
                // currentCharacter.
                this.nextCharacterToRender = this.currentCharacter;
            }
        }

        #endregion //OnPagePrinting

        #region OnPagePrinted

        /// <summary>
        /// Invoked just after the page has been printed.
        /// </summary>
        /// <param name="e">A PagePrintedEventArgs with data related to this event</param>
        protected override void OnPagePrinted(PagePrintedEventArgs e)
        {
            base.OnPagePrinted(e);


            // if the page is not being reprinted then move to the next page
            if (!e.ReprintPage)
            {
                // A reprinted page keeps currentCharacter unchanged, so the same text is rendered
                // again.
                this.currentCharacter = this.nextCharacterToRender;
            }
        }
        #endregion //OnPagePrinted

        #region Dispose

        /// <summary>
        /// Releases the resources used by the <see cref="RichTextPrintDocument"/>
        /// </summary>
        /// <param name="disposing">True to release unmanaged resources as well as managed resources; otherwise, false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            // This goes through the property, so it throws InvalidOperationException while a print
            // job is running.
            if (disposing)
            {
                // release reference to the rich text box
                this.RichTextBox = null;
            }

            base.Dispose(disposing);
        }
        #endregion //Dispose

        #region PrintRichTextPage

        /// <summary>
        /// Formats text from currentCharacter to the end into the margin bounds of one page.
        /// Returns the index of the first character that did not fit. With measureOnly true,
        /// nothing is drawn.
        /// </summary>
        private int PrintRichTextPage(PrintPageEventArgs e, bool measureOnly)
        {
            Graphics g = e.Graphics;

            CHARRANGE charRange;
            charRange.cpMin = this.currentCharacter;
            // The control stops at the bottom of rc, so asking for the whole remainder is enough
            // to fill one page.
            charRange.cpMax = this.textLength;

            // While the HDC is held, the Graphics object cannot be used, so it is released in
            // finally even if a message call throws.
            IntPtr hdc = g.GetHdc();

            try
            {
                // measure portion to display
                RECT marginRect;
                // MarginBounds are in hundredths of an inch; EM_FORMATRANGE wants twips. A 1 inch
                // margin of 100 gives 1440.
                marginRect.left = (int)(e.MarginBounds.Left / 100.0f * this.twipsPerInchX);
                marginRect.top = (int)(e.MarginBounds.Top / 100.0f * this.twipsPerInchY);
                marginRect.right = (int)(e.MarginBounds.Right / 100.0f * this.twipsPerInchX);
                marginRect.bottom = (int)(e.MarginBounds.Bottom / 100.0f * this.twipsPerInchY);

                // measure whole page
                RECT pageRect;
                // Same conversion for the full sheet. A width of 850 becomes 850 / 100 * 1440 =
                // 12240 twips.
                pageRect.left = (int)(e.PageBounds.Left / 100.0f * this.twipsPerInchX);
                pageRect.top = (int)(e.PageBounds.Top / 100.0f * this.twipsPerInchY);
                pageRect.right = (int)(e.PageBounds.Right / 100.0f * this.twipsPerInchX);
                pageRect.bottom = (int)(e.PageBounds.Bottom / 100.0f * this.twipsPerInchY);

                // Reading Handle creates the control's window if it does not exist yet, which the
                // messages below need.
                IntPtr hwndRichTextBox = this.richTextBox.Handle;
                // HandleRef keeps the managed owners alive until the native call returns.
                HandleRef hRtfHandle = new HandleRef(this.richTextBox, hwndRichTextBox);
                HandleRef hGraphics = new HandleRef(g, hdc);

                // set up the formatting details
                FORMATRANGE formatRange;
                formatRange.hdc = hdc;
                // Measuring and rendering use the same printer DC, so line breaks match what is
                // drawn.
                formatRange.hdcTarget = hdc;
                formatRange.chrg = charRange;
                formatRange.rc = marginRect;
                formatRange.rcPage = pageRect;

                // measure all the way up to the end of the contents of the rich text box
                //	FORMAT_MEASURE
                int nextChar = SendMessage(hRtfHandle, RichTextPrintDocument.EM_FORMATRANGE, 0, ref formatRange);

                // if we're actually drawing, then display the portion we measured
                if (measureOnly == false)
                {
                    // Draws the band just formatted into rc. Skipped when only measuring.
                    SendMessage(hRtfHandle, RichTextPrintDocument.EM_DISPLAYBAND, 0, ref formatRange.rc);
                }

                // A null FORMATRANGE tells the control to free the formatting data it cached for
                // the DC. It must come after display and before the DC is released.
                SendMessage(hRtfHandle, RichTextPrintDocument.EM_FORMATRANGE, 0, IntPtr.Zero);

                return nextChar;
            }
            finally
            {
                g.ReleaseHdc(hdc);
            }
        }
        #endregion //PrintRichTextPage       
    }
}
