/*
 * Draws a sales ticket with System.Drawing printing on a roll of fixed width, and keeps a PDF or
 * print-file copy when printing fails. PrintTicket and PrintToBitmap first copy the transaction,
 * flags and customer into fields. Then GenerateGraphics runs, either from the PrintPage handler or
 * straight onto a bitmap. It lays the ticket out from top to bottom by moving the shared vertical
 * cursor Y through DrawString, DrawStrings, DrawLine, DrawImage and PrintDetail. Every drawing
 * helper reads and advances that one cursor, so the order of calls is the order on paper. A
 * payment-terminal slip is printed afterwards as a separate document, and the cash drawer is
 * opened by sending raw bytes to the printer.
 */
using DevExpress.XtraPrinting.Native;
using FDM.Client;
using RawPrint;
using DraviNix.Data;
using DraviNix.GenericData;
using DraviNix.MasterData;
using System;
using System.Data.Entity.Core;
using System.Drawing;
using System.Drawing.Printing;
using System.Globalization;
using System.Linq;

namespace DraviNix.BL.Printer
{
    /// <summary>
    /// Printer implementation that renders the whole ticket itself in a 280-unit-wide column
    /// layout. It uses the settings from ParameterBL and the logo and selected customer held by the
    /// base class.
    /// </summary>
    public class StandardPrinterBL : AbstractPrinterBL
    {
        /// <summary>
        /// Body font. The constructor replaces it when a ticket font is configured; every
        /// DrawString call that passes no font uses it.
        /// </summary>
        Font defaultFont = new Font("Arial", 11, System.Drawing.GraphicsUnit.Point);
        /// <summary>
        /// Bold font for banners such as the non-valid VAT warning and the VAT ticket title.
        /// </summary>
        Font titleFont = new Font("Arial", 18, FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
        Brush brush = Brushes.Black;
        Pen pen = new Pen(Brushes.Black, 1);
        /// <summary>
        /// Vertical drawing cursor shared by all drawing helpers. Each page handler and
        /// GenerateGraphics reset it to 0 before drawing.
        /// </summary>
        private float Y = 0;
        /// <summary>
        /// Height of one text line. It starts at 13 and GenerateGraphics re-measures it from the
        /// body font, so slip printing uses the value left by the last ticket drawn.
        /// </summary>
        float lineSpacing = 13;
        /// <summary>
        /// Usable width in page units. The column positions used below (quantity 0–43, description
        /// from 45, amount 208–268, VAT code 268–280) all fit inside it.
        /// </summary>
        float paperWidth = 280;
        /// <summary>
        /// Extra vertical gap added after the footer lines.
        /// </summary>
        float footerSpace = 20;
        /// <summary>
        /// Text drawn at the top of the page when the drawer is opened during page rendering.
        /// </summary>
        string codeToOpenDrawer = "";
        /// <summary>
        /// The transaction being rendered. It must be set before GenerateGraphics runs, because the
        /// PrintPage handler receives only event arguments.
        /// </summary>
        private DraviNix.Data.SalesTransaction _salesTransaction;
        private bool _openDrawerFirst;
        /// <summary>
        /// FDM signature data. GenerateGraphics reads its Signature members whenever FDM is active,
        /// so it must not be null then.
        /// </summary>
        private PosEventSignResult posEventSignResult;
        private bool _isTrainingMode;
        private bool _isProForma;
        /// <summary>
        /// Slip text read by printDocumentTicketData_PrintPage. It is set by PrintTicketData before
        /// that document prints.
        /// </summary>
        private string ticketData;

        #region Demoticket : demo
        /// <summary>
        /// Fixed sample slip in a 40-column layout; its first row is a column ruler.
        /// </summary>
        string demoTicketData = @"
1234567890123456789012345678901234567890
---------------------------------------
|    Dit is een test ticket           |
---------------------------------------
| Betaald: 123€                       |
| Datum: 21/12/2021                   |
| Kaartnummer: xxxx4258               |
---------------------------------------
";
        #endregion


        /// <summary>
        /// Reads the printer name, header and footer lines and optional font settings once, so
        /// later parameter changes do not affect this instance.
        /// </summary>
        public StandardPrinterBL(DraviNixContext context) : base(context)
        {
            PrinterName = ParameterBL.PrinterName;

            // Line feeds are removed and the text is then split on carriage returns. For example,
            // "Shop\r\nStreet 1" becomes the two lines "Shop" and "Street 1", and a bare "\n"
            // joins lines together.
            HeaderLines = ParameterBL.TicketHeader.Replace("\n", "").Split('\r');
            FooterLines = ParameterBL.TicketFooter.Replace("\n", "").Split('\r');

            // The size stays 11 when no size is configured, that is, when it is 0.
            float fontSize = 11;
            if (!String.IsNullOrEmpty(ParameterBL.SalesTicketFont))
            {
                if (ParameterBL.SalesTicketFontSize != 0)
                    fontSize = (float)ParameterBL.SalesTicketFontSize;
                defaultFont = new Font(ParameterBL.SalesTicketFont, fontSize);
                // The cast binds to fontSize alone, so the title size uses integer arithmetic. For
                // example, 11 gives (11*3)/2 = 16, and 9 gives 27/2 = 13.
                titleFont = new Font(ParameterBL.SalesTicketFont, (int)fontSize * 3 / 2, FontStyle.Bold);
            }
        }

        public string PrinterName { get; set; }
        public string[] HeaderLines { get; set; }
        public string[] FooterLines { get; set; }

        /// <summary>
        /// Opens the drawer by sending a single raw byte straight to the named printer, without any
        /// page rendering or GDI layout.
        /// </summary>
        public override void OpenDrawer()
        {
            var p = new RawPrint.Printer();
            p.PrintRawStream(PrinterName, new System.IO.MemoryStream(new byte[] { 0x07 }), "Open drawer", false);
        }

        /// <summary>
        /// Page handler that only draws the drawer code through the PrintPageEventArgs overload of
        /// OpenDrawer.
        /// </summary>
        private void Document_Opendrawer(object sender, PrintPageEventArgs e)
        {
            OpenDrawer(e);
        }

        /// <summary>
        /// Prints one ticket and returns Ok, or a warning when printing fails. A failed print may
        /// leave a PDF copy and, with FDM, a pending .prn file. A payment-terminal slip found on
        /// the transaction is printed afterwards as its own document.
        /// </summary>
        public override ActionResult PrintTicket(DraviNix.Data.SalesTransaction SelectedSalesTransaction, bool OpenDrawerFirst = true, bool SaveToDiskWhenError = true, PosEventSignResult PosEventSignResult = null, bool IsTrainingMode = false, bool IsProForma = false, Company SelectedCustomer = null)
        {
            var ar = new ActionResult();

            // The PrintPage handler has no access to these arguments, so they are stored in fields
            // before Print is called.
            _salesTransaction = SelectedSalesTransaction;
            _openDrawerFirst = OpenDrawerFirst;
            _isTrainingMode = IsTrainingMode;
            _isProForma = IsProForma;
            _selectedCustomer = SelectedCustomer;
            posEventSignResult = PosEventSignResult;
            var printDocument1 = new PrintDocument();

            // PaperSize units are hundredths of an inch: 315 is about 80 mm wide and 4000 is about
            // 1 m long, giving one long page for the whole ticket.
            printDocument1.PrinterSettings.DefaultPageSettings.PaperSize = new PaperSize("Paper 80mm x 1000mm", 315, 4000);
            printDocument1.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(this.Document_PrintPage);

            try
            {
                printDocument1.PrinterSettings.PrinterName = PrinterName;
                printDocument1.Print();
                // The state is set only after Print returns without throwing. A failure with
                // SaveToDiskWhenError false therefore returns the result with no warning and
                // without Ok.
                ar.ActionState = ActionStates.Ok;

                // The hh specifier is the 12-hour clock, so 13:05:09 becomes 010509. When a
                // debugger is attached, a PDF copy is also archived after a successful print.
                string pdfFileName = String.Format("{0:yyyy-MM-dd hhmmss}.pdf", DateTime.Now);
                if (System.Diagnostics.Debugger.IsAttached) PrintToPdf(printDocument1, pdfFileName);
            }
            catch (Exception ex0)
            {
                if (SaveToDiskWhenError)
                {
                    string fileName = String.Format("{0:yyyy-MM-dd hhmmss}.pdf", DateTime.Now);
                    // PrintToPdf switches this document to the PDF printer and file output, so
                    // later use of printDocument1 starts from those settings.
                    var r = PrintToPdf(printDocument1, fileName);
                    if (r.IsSucces)
                        ar.SetWarning("Printer", "Afdruk van het ticket is mislukt. Het werd als " + fileName + " bewaard");
                    else
                        ar.SetWarning("Printer", "Afdruk van het ticket is mislukt.");

                    if (ParameterBL.FdmIsActive)
                    {
                        try
                        {
                            // The printer name is set back from the PDF printer, and output is
                            // redirected to a timestamped .prn file under the pending-tickets
                            // path. Any failure is swallowed.
                            printDocument1.PrinterSettings.PrinterName = ParameterBL.PrinterName;
                            printDocument1.PrinterSettings.PrintToFile = true;
                            printDocument1.PrinterSettings.PrintFileName = string.Format("{0}{1:yyyy-MM-dd hhmmss}.prn", ParameterBL.PathForPendingTickets, DateTime.Now);
                            printDocument1.Print();
                        }
                        catch { 
                            // No need to notify the user
                            // Only if in FDM mode (vatmode) is this important
                        }
                    }

                }
            }

            // Uses the first payment line that carries terminal slip text. This runs whether or
            // not the main ticket printed.
            ticketData = _salesTransaction.SalesTransactionDetails.FirstOrDefault(x => x.SalesTransactionDetailType == SalesTransactionDetailTypes.Payment && x.TicketData != null)?.TicketData;
            if (ParameterBL.ElectronicPaymentPrintTicketData && ticketData != null)
            {
                try
                {
                    // A slip failure only adds a warning; the result of the main ticket print is
                    // kept.
                    PrintTicketData(ticketData);
                }
                catch (Exception)
                {
                    ar.SetWarning("Printer", "Afdruk van het ticket is mislukt.");
                }
            }
            return ar;
        }

        /// <summary>
        /// Prints the slip of a payment terminal on a page of its own.
        /// </summary>
        public override void PrintTicketData(string TicketData)
        {
            // Stores the text for the page handler, which reads the field rather than a parameter.
            ticketData = TicketData;
            {
                var printDocumentTicketData = new PrintDocument();
                printDocumentTicketData.PrinterSettings.PrinterName = PrinterName;

                // Same 80 mm by about 1 m page as the sales ticket.
                printDocumentTicketData.PrinterSettings.DefaultPageSettings.PaperSize = new PaperSize("Paper 80mm x 1000mm", 315, 4000);
                printDocumentTicketData.PrintPage += printDocumentTicketData_PrintPage;

                printDocumentTicketData.Print();
            }
        }

        /// <summary>
        /// Draws the stored slip text, one line per row, in a small monospaced font so fixed-column
        /// terminal layouts stay aligned.
        /// </summary>
        private void printDocumentTicketData_PrintPage(object sender, PrintPageEventArgs e)
        {
            Font fontPaymentTicket = new Font("Courier New", 8);
            // Splits on CRLF first. If that yields fewer than 2 parts, it splits on LF, so "a\nb"
            // becomes ["a","b"] instead of one line.
            string[] StringToPrint = ticketData.Split(new string[] { "\r\n" }, StringSplitOptions.None);
            if (StringToPrint.Count() < 2) StringToPrint = ticketData.Split('\n');
            // Resets the cursor, because Y still holds the end position of whatever was drawn
            // before.
            Y = 0;
            foreach (var textToPrint in StringToPrint)
            {
                // Each line advances by lineSpacing even when empty, so blank lines in the slip
                // stay blank on paper.
                DrawString(e.Graphics, 0, textToPrint, lineSpacing, null, StringAlignment.Near, fontPaymentTicket);
            }
        }

        /// <summary>
        /// gets a bitmap of the graphic on the ticket
        /// </summary>
        /// <param name="SelectedSalesTransaction"></param>
        /// <returns></returns>
        public Bitmap PrintToBitmap(DraviNix.Data.SalesTransaction SelectedSalesTransaction)
        {
            _salesTransaction = SelectedSalesTransaction;
            _isTrainingMode = false;
            _isProForma = false;
            _selectedCustomer = null;

            Bitmap bm = new Bitmap(300, 3000);
            Graphics g = Graphics.FromImage(bm);
            // The same layout code as printing is used, so the bitmap matches a printed ticket
            // apart from the drawer code.
            GenerateGraphics(g);
            return bm;
        }

        /// <summary>
        /// This method is only for archiving tickets to pdf!
        /// </summary>
        /// <param name="document"></param>
        /// <param name="FileName"></param>
        /// <returns></returns>
        private ActionResult PrintToPdf(PrintDocument document, string FileName)
        {
            var ar = new ActionResult();
            string pdfFile = ParameterBL.PathForPrintedTickets;
            if (!System.IO.Directory.Exists(pdfFile))
                System.IO.Directory.CreateDirectory(pdfFile);

            document.PrinterSettings.PrintToFile = true;
            // The folder and file name are joined by plain concatenation, so the configured path
            // needs its trailing separator.
            document.PrinterSettings.PrintFileName = pdfFile + FileName;
            try
            {
                document.PrinterSettings.PrinterName = ParameterBL.PrinterNameForPDF;
                document.Print();
            }
            catch (Exception ex2)
            {
                // The exception message is kept in the result; callers check IsSucces to choose
                // their warning text.
                ar.SetError("printer", ex2.Message);
            }
            return ar;
        }

        /// <summary>
        /// PrintPage handler for the sales ticket: optionally draws the drawer code, then the whole
        /// ticket.
        /// </summary>
        private void Document_PrintPage(object sender, PrintPageEventArgs e)
        {
            if (_openDrawerFirst)
                OpenDrawer(e);

            GenerateGraphics(e.Graphics);
        }

        /// <summary>
        /// Draws every ticket section in order, top to bottom. Each row draws its columns with
        /// YDelta 0 and advances the cursor only on its last call, so cells in one row share the
        /// same Y.
        /// </summary>
        private void GenerateGraphics(Graphics e)
        {
            // Culture stays null for Dutch or for a language id not found in the cache. Otherwise
            // it is built from the language code and passed to every TextBL.GetText call.
            CultureInfo culture = null;
            var language = DraviNix.Data.Language.Cache.Entities.FirstOrDefault(x => x.LanguageId == _salesTransaction.TicketLanguageId);
            if (language != null && language.LanguageCode.ToLower() != "nl")
            {
                culture = new CultureInfo(language.LanguageCode);
            }

            Y = 0;
            // Measures the real line height of the body font at paper width, so all later line
            // advances follow the configured font size.
            lineSpacing = e.MeasureString("Test", defaultFont, Convert.ToInt32(paperWidth)).Height;
            bool PrintedTheFinalLine;
            
            if (ParameterBL.FdmIsActive)
            { // FDM
                // Training and pro forma tickets start with a large banner saying they are not a
                // valid VAT ticket, plus a second banner for training mode.
                if (_isTrainingMode || _isProForma)
                {
                    DrawString(e, 0, TextBL.GetText("TICKETNOTAVALIDVATTICKET", "DIT IS GEEN GELDIG BTW TICKET", culture:culture), lineSpacing, null, StringAlignment.Center, titleFont);
                    if (_isTrainingMode)
                    {
                        DrawString(e, 0, TextBL.GetText("TICKETTRAININGTICKET", "TRAINING TICKET", culture: culture), lineSpacing, null, StringAlignment.Center, titleFont);
                    }
                }
            }

            // Draws the logo, or a 280×60 placeholder box when no logo is loaded.
            DrawImage(e);

            DrawStrings(e, HeaderLines);

            if (ParameterBL.FdmIsActive)
            { // FDM
                DrawString(e, 0, TextBL.GetText("TICKETVAT", "BTW: {0}", ParameterBL.CompanyVAT, culture: culture), lineSpacing, null, StringAlignment.Center, null);
            }

            // A blank line separates the header from the date, operator and ticket-number row.
            Y += lineSpacing;
            DrawString(e, 0, _salesTransaction.TransactionDateTime.ToString("dd-MM-yyyy HH:mm"), 0, null, StringAlignment.Near, null);
            if (_salesTransaction.ClosingUser != null)
                DrawString(e, 140, string.Format("Op: {0}", _salesTransaction.ClosingUser.UserId), 0, null, StringAlignment.Near, null);
            // The Id cell starts at 200 and is 80 wide with far alignment, so it ends
            // right-aligned at 280, the paper edge.
            DrawString(e, 200, string.Format("Id: {0}", _salesTransaction.SalesTicketNumber), lineSpacing, 80, StringAlignment.Far, null);

            // The table is printed only when table mode is on and the transaction has a current
            // table.
            if (ParameterBL.CateringTableMode != CateringTableModes.Off && _salesTransaction.CurrentCateringTable != null)
                DrawString(e, 0, _salesTransaction.CurrentCateringTable.ToString() ?? "", lineSpacing, null, StringAlignment.Near, null);
            DrawLine(e);

            if (ParameterBL.FdmIsActive)
            { // FDM
                // The ticket type line: pro forma, plain cash ticket for training, otherwise the
                // VAT cash ticket title with " REFUND" appended for refunds.
                if (_isProForma)
                {
                    DrawString(e, 0, TextBL.GetText("TICKETPROFORMA", "PRO FORMA TICKET", culture: culture), lineSpacing, null, StringAlignment.Near, null);
                }
                else if (_isTrainingMode)
                {
                    DrawString(e, 0, TextBL.GetText("KASTICKET", "KASTICKET", culture: culture), lineSpacing, null, StringAlignment.Near, null);
                }
                else
                {
                    string refund = _salesTransaction.IsRefund ? " REFUND" : "";
                    DrawString(e, 0, TextBL.GetText("TICKETVATTICKET", "BTW-KASTICKET{0}", refund, culture: culture), lineSpacing, null, StringAlignment.Near, titleFont);
                }
                DrawLine(e);
            }

            // Products and comment lines come first. The result records whether any of them passed
            // the filters in PrintDetail, and it decides the separator above the total.
            PrintedTheFinalLine = PrintDetail(e, new SalesTransactionDetailTypes[] { SalesTransactionDetailTypes.Product, SalesTransactionDetailTypes.CommentLine }, culture: culture);

            // The global discount mode decides how the transaction-wide discount shows.
            // ShowOnlyNetAmount adds nothing.
            switch (_salesTransaction.GlobalDiscountMode)
            {
                case DiscountModes.ShowOnlyNetAmount:
                    break;
                case DiscountModes.ShowNetAmountWithInfoLine:
                    if (_salesTransaction.GlobalDiscountAmount > 0)
                    {
                        // The info-line mode prints text lines only, one for a fixed amount and
                        // one for a rate. The totals already hold the net amount.
                        DrawString(e, 45, string.Format(ParameterBL.ShowGlobalDiscountFormat, _salesTransaction.GlobalDiscountAmount.ToString(ParameterBL.MaskAmount + "€")), lineSpacing, 180, StringAlignment.Near, null);
                    }
                    if (_salesTransaction.GlobalDiscountRate > 0)
                    {
                        DrawString(e, 45, string.Format(ParameterBL.ShowGlobalDiscountFormat, _salesTransaction.GlobalDiscountRate.ToString() + "%"), lineSpacing, 180, StringAlignment.Near, null);
                    }
                    break;
                case DiscountModes.ShowGrossAmountWithDiscountLine:
                    // Amount
                    if (_salesTransaction.GlobalDiscountAmount != 0)
                    {
                        // The gross mode prints one discount row per VAT detail that received part
                        // of the fixed discount, ordered by VAT code. Each row has quantity "1",
                        // the description, the VAT code and the negated share.
                        foreach (var vatDetail in _salesTransaction.VatDetails.Where(vd => vd.DiscountAmountAssignedFromDiscountAmount != 0).OrderBy(vd => vd.VatCodeFDM))
                        {
                            DrawString(e, 0, "1", 0, 43, StringAlignment.Far, null);

                            DrawString(e, 45, string.Format(ParameterBL.ShowGlobalDiscountFormat, _salesTransaction.GlobalDiscountAmount.ToString(ParameterBL.MaskAmount + "€")), 0, 180, StringAlignment.Near, null);
                            DrawString(e, 268, vatDetail.VatCodeFDM, 0, 12, StringAlignment.Near, null);
                            // The amount cell starts at 213 with width 55, so it ends at 268 like
                            // the product amount column (208 + 60), just left of the VAT code.
                            DrawString(e, 213, (-vatDetail.DiscountAmountAssignedFromDiscountAmount).ToString(ParameterBL.MaskAmount), lineSpacing, 55, StringAlignment.Far, null);
                        }
                    }
                    // Rate
                    if (_salesTransaction.GlobalDiscountRate != 0)
                    {
                        // Same row layout for the share of the rate discount assigned to each VAT
                        // detail.
                        foreach (var vatDetail in _salesTransaction.VatDetails.Where(vd => vd.DiscountAmountAssignedFromDiscountRate != 0).OrderBy(vd => vd.VatCodeFDM))
                        {
                            DrawString(e, 0, "1", 0, 43, StringAlignment.Far, null);

                            DrawString(e, 45, string.Format(ParameterBL.ShowGlobalDiscountFormat, _salesTransaction.GlobalDiscountRate.ToString() + "%"), 0, 180, StringAlignment.Near, null);
                            DrawString(e, 268, vatDetail.VatCodeFDM, 0, 12, StringAlignment.Near, null);
                            DrawString(e, 213, (-vatDetail.DiscountAmountAssignedFromDiscountRate).ToString(ParameterBL.MaskAmount), lineSpacing, 55, StringAlignment.Far, null);
                        }
                    }

                    break;
            }
            if (_salesTransaction.LoyaltyCardGlobalDiscountAmount.HasValue)
            {
                // The loyalty card discount is shown negated as a deduction in the amount column.
                var loyaltyCardDiscount = -_salesTransaction.LoyaltyCardGlobalDiscountAmount.Value;
                DrawString(e, 45, TextBL.GetText("TICKETCUSTOMERADVANTAGE", "Voordeel klantenkaart", culture: culture), 0, 180, StringAlignment.Near, null);
                DrawString(e, 208, loyaltyCardDiscount.ToString(ParameterBL.MaskAmount), lineSpacing, 60, StringAlignment.Far, null);
            }


            // The separator is drawn only when at least one product or comment line was printed.
            if (PrintedTheFinalLine)
                DrawLine(e);

            DrawString(e, 0, TextBL.GetText("TICKETTOTAL", "Totaal", culture: culture), 0, null, StringAlignment.Near, null);
            DrawString(e, 208, _salesTransaction.TotalAmountNet.ToString(ParameterBL.MaskAmount) ?? "", lineSpacing, 60, StringAlignment.Far, null);

            // The rounding line appears only when payment rounding changed the amount.
            if (_salesTransaction.TotalRoundingOnPayment != 0)
            {
                DrawString(e, 0, TextBL.GetText("TICKET5CENTROUNDING", "5 cent afronding", culture: culture), 0, null, StringAlignment.Near, null);
                DrawString(e, 208, _salesTransaction.TotalRoundingOnPayment.ToString(ParameterBL.MaskAmount) ?? "", lineSpacing, 60, StringAlignment.Far, null);
            }
            // Only incoming voucher lines are listed here, without indentation. Outgoing vouchers
            // get their own section at the end.
            PrintDetail(e, new SalesTransactionDetailTypes[] { SalesTransactionDetailTypes.Voucher }, Indentation: 0, voucherTransactionType: VoucherTransactionTypes.In, culture: culture);
            PrintDetail(e, new SalesTransactionDetailTypes[] { SalesTransactionDetailTypes.Payment }, Indentation: 0, culture: culture);
            // The balance line needs a nonzero TotalBalance and a Debt or Voucher refund mode.
            // Debt shows the negated TotalDebt, and Voucher shows the negated TotalBalance.
            if (_salesTransaction.TotalBalance != 0 && ( _salesTransaction.RefundMode == RefundModes.Debt || _salesTransaction.RefundMode == RefundModes.Voucher))
            {
                decimal balance = 0;
                switch (_salesTransaction.RefundMode)
                {
                    case RefundModes.Debt:
                        DrawString(e, 0, TextBL.GetText("TICKETONACCOUNT", "Saldo op rekening #{0}", _salesTransaction.CustomerId, culture: culture), 0, null, StringAlignment.Near, null);
                        balance = -_salesTransaction.TotalDebt;
                        break;
                    case RefundModes.Voucher:
                        DrawString(e, 0, TextBL.GetText("TICKETVOUCHER", "Tegoedbon", culture: culture), 0, null, StringAlignment.Near, null);
                        balance = -_salesTransaction.TotalBalance;
                        break;
                }
                DrawString(e, 208, balance.ToString(ParameterBL.MaskAmount) ?? "", lineSpacing, 60, StringAlignment.Far, null);
            }

            // The VAT summary table is printed under FDM or when the VAT-detail setting is on.
            // Half-line gaps go above and below it.
            if (ParameterBL.FdmIsActive || ParameterBL.VatDetailOnSalesTicket)
            {
                Y += (lineSpacing / 2);

                // Four 70-unit header columns from 0 to 280; every header except the first is
                // right-aligned.
                DrawString(e, 0, TextBL.GetText("TICKETVATRATE", "BTW %", culture: culture), 0, 70, StringAlignment.Near, null);
                DrawString(e, 70, TextBL.GetText("TICKETBASE", "Mvh", culture: culture), 0, 70, StringAlignment.Far, null);
                DrawString(e, 140, TextBL.GetText("TICKETVAT2", "BTW", culture: culture), 0, 70, StringAlignment.Far, null);
                DrawString(e, 210, TextBL.GetText("TICKETTOTAL", "Totaal", culture: culture), lineSpacing, 70, StringAlignment.Far, null);

                // One row per VAT detail, ordered by VAT code. The code is in the narrow cell at
                // 0, and base, VAT and total end at 140, 210 and 280.
                foreach (var vatDetail in _salesTransaction.VatDetails.OrderBy(vd => vd.VatCodeFDM))
                {
                    DrawString(e, 0, vatDetail.VatCodeFDM ?? "", 0, 12, StringAlignment.Near, null);
                    DrawString(e, 15, vatDetail.VatRate.ToString(ParameterBL.MaskAmount), 0, 70, StringAlignment.Near, null);
                    DrawString(e, 70, vatDetail.AmountExVat.ToString(ParameterBL.MaskAmount), 0, 70, StringAlignment.Far, null);
                    DrawString(e, 140, vatDetail.VatAmount.ToString(ParameterBL.MaskAmount), 0, 70, StringAlignment.Far, null);
                    DrawString(e, 210, vatDetail.AmountNetNet.ToString(ParameterBL.MaskAmount), lineSpacing, 70, StringAlignment.Far, null);

                }
                Y += (lineSpacing / 2);
            }


            // The FDM control block has labels at x 0 and values at x 105. It reads
            // posEventSignResult.Signature throughout, so that object must be set when FDM is
            // active.
            if (ParameterBL.FdmIsActive)
            {
                DrawString(e, 0, "PLU hash: ", 0, null, StringAlignment.Near, null);
                DrawString(e, 105, posEventSignResult.Signature.PrintPluHash ?? "", lineSpacing, null, StringAlignment.Near, null);

                DrawString(e, 0, "POS: ", 0, null, StringAlignment.Near, null);
                DrawString(e, 105, ParameterBL.FdmPosSerial??"", lineSpacing, null, StringAlignment.Near, null);

                DrawString(e, 0, "Version: ", 0, null, StringAlignment.Near, null);
                DrawString(e, 105, _salesTransaction.PosVersionNumber ?? "", lineSpacing, null, StringAlignment.Near, null);

                DrawString(e, 0, "Terminal: ", 0, null, StringAlignment.Near, null);
                DrawString(e, 105, ParameterBL.FdmTerminalId ?? "", 0, null, StringAlignment.Near, null);
                // The MAC address shares the terminal row, drawn at 150 after the terminal id.
                DrawString(e, 150, ParameterBL.MacAddress ?? "", lineSpacing, null, StringAlignment.Near, null);
                
                DrawString(e, 0, "Transaction: ", 0, null, StringAlignment.Near, null);
                DrawString(e, 105, string.Format("{0}", posEventSignResult.Signature.TicketNumber), lineSpacing, null, StringAlignment.Near, null);

                DrawString(e, 0, "Datum en tijd: ", 0, null, StringAlignment.Near, null);
                DrawString(e, 105, string.Format("{0:dd-MM-yyyy HH:mm:ss}", _salesTransaction.TransactionDateTime), lineSpacing, null, StringAlignment.Near, null);

                // Name and FirstName must be non-empty whenever a closing user is present, because
                // Substring(0, 1) throws on an empty string.
                DrawString(e, 0, "Operator: ", 0, null, StringAlignment.Near, null);
                // Only the first letter of the closing user's name and first name is printed; a
                // sale without a closing user leaves the operator empty.
                DrawString(e, 105, _salesTransaction.ClosingUser == null ? "" : string.Format("{0} - {1}{2}", _salesTransaction.ClosingUser.UserId, _salesTransaction.ClosingUser.Name.Substring(0, 1), _salesTransaction.ClosingUser.FirstName.Substring(0, 1)), lineSpacing, null, StringAlignment.Near, null);

                // Section caption on its own line.
                DrawString(e, 0, "Controle gegevens", lineSpacing, null, StringAlignment.Near, null);
                DrawString(e, 0, "Controle datum", 0, null, StringAlignment.Near, null);
                DrawString(e, 105, string.Format("{0:dd-MM-yyyy HH:mm:ss}", posEventSignResult.Signature.SignDateTime), lineSpacing, null, StringAlignment.Near, null);

                DrawString(e, 0, "Receipt counter", 0, null, StringAlignment.Near, null);
                // Printed as ticket number, slash, ticket count, then the print event type.
                DrawString(e, 105, string.Format("{0}/{1} {2}", posEventSignResult.Signature.TicketNumber, posEventSignResult.Signature.TicketCount, posEventSignResult.Signature.PrintEventType), lineSpacing, null, StringAlignment.Near, null);
                // The signature is omitted from training and pro forma tickets.
                if (!_isTrainingMode && !_isProForma)
                {
                    DrawString(e, 0, "Signature: ", 0, null, StringAlignment.Near, null);
                    // The signature is split after 20 characters across two lines at x 90. It must
                    // be at least 20 characters long, or Substring throws.
                    DrawString(e, 90, posEventSignResult.Signature.Signature.Substring(0, 20) ?? "", lineSpacing, null, StringAlignment.Near, null);
                    DrawString(e, 90, posEventSignResult.Signature.Signature.Substring(20) ?? "", lineSpacing, null, StringAlignment.Near, null);
                }

                DrawString(e, 0, "Controlemodule: ", 0, null, StringAlignment.Near, null);
                DrawString(e, 105, posEventSignResult.Signature.FDMSerialNumber ?? "", lineSpacing, null, StringAlignment.Near, null);
                DrawString(e, 0, "VSC ID: ", 0, null, StringAlignment.Near, null);
                DrawString(e, 105, posEventSignResult.Signature.VSCIdentificationNumber ?? "", lineSpacing, null, StringAlignment.Near, null);
            }

            // Footer lines, then extra space and a single space drawn at the new Y without
            // advancing the cursor.
            DrawStrings(e, FooterLines);

            Y += footerSpace;
            DrawString(e, 0, " ", 0, null, StringAlignment.Near, null);

            // Customer lines are printed only when a customer was passed to PrintTicket.
            // PrintToBitmap clears it.
            if (_selectedCustomer != null)
            {
                if (!string.IsNullOrEmpty(ParameterBL.TicketCustomerInfoTemplate))
                {
                    // The template receives the customer name as {0} and the company id as {1}. An
                    // empty template skips the line.
                    DrawString(e, 0, string.Format(ParameterBL.TicketCustomerInfoTemplate,
                        _selectedCustomer.Name, _selectedCustomer.CompanyId), lineSpacing, null, StringAlignment.Near, null);
                }

                if (_selectedCustomer.AllowDebtSales && !string.IsNullOrEmpty(ParameterBL.TicketDebtLineTemplate))
                {
                    // {0} is (OutstandingDebtAmount - TotalDebt) * factor. For example, 50
                    // outstanding, 10 debt on this ticket and factor 1 give 40.
                    DrawString(e, 0, string.Format(ParameterBL.TicketDebtLineTemplate,
                        ((_selectedCustomer.OutstandingDebtAmount - _salesTransaction.TotalDebt) * ParameterBL.TicketDebtLineFactor)),
                        lineSpacing, null, StringAlignment.Near, null);
                }


                // An open loyalty card shows the card progress. Only the sales-count trigger
                // prints figures; the amount and points triggers print just the caption.
                if (_salesTransaction.LoyaltyCardState == LoyaltyCardStates.Open)
                {
                    DrawLine(e);
                    DrawString(e, 0, TextBL.GetText("TICKETYOURCUSTOMERCARD", "Uw klanten kaart", culture: culture), lineSpacing, null, StringAlignment.Near, null);
                    switch (ParameterBL.LoyaltyCardTriggerType)
                    {
                        case LoyaltyCardTriggerTypes.SalesCountTriggered:
                            DrawString(e, 0, TextBL.GetText("TICKETNUMBEROFPURCHASES", "Aantal aankopen", culture: culture), 0, null, StringAlignment.Near, null);
                            // Adds 1 to count this sale. Three earlier open transactions print 4,
                            // and the row advances two lines.
                            DrawString(e, 100, (_selectedCustomer.SalesTransactionsOpenForLoyaltyCard.Count() + 1).ToString(),
                                lineSpacing * 2, 80, StringAlignment.Far, null);
                            if (ParameterBL.LoyaltyCardResultType == LoyaltyCardResultTypes.DiscountAmountPerPoint)
                            {
                                DrawString(e, 0, TextBL.GetText("TICKETSAVEBALANCE", "Spaarsaldo", culture: culture), 0, null, StringAlignment.Near, null);
                                // The saved balance is the customer's open loyalty amount plus
                                // this ticket's rounded net total.
                                DrawString(e, 100, (_selectedCustomer.TotalAmountOpenForLoyaltyCard + _salesTransaction.TotalAmountNetRounded).ToString(ParameterBL.MaskAmount),
                                    lineSpacing, 80, StringAlignment.Far, null);
                            }
                            break;
                        case LoyaltyCardTriggerTypes.TotalAmountTriggered:

                            break;
                        case LoyaltyCardTriggerTypes.TotalPointsTriggered:

                            break;
                    }
                }
                else if (_salesTransaction.LoyaltyCardState == LoyaltyCardStates.Collector)
                {
                    DrawString(e, 0, TextBL.GetText("TICKETYOURCUSTOMERCARD", "Uw klanten kaart", culture: culture), lineSpacing, null, StringAlignment.Near, null);
                    DrawLine(e);
                    DrawString(e, 0, TextBL.GetText("TICKETSAVINGSCOLLECTED", "Het spaarsaldo werd verzilverd", culture: culture), lineSpacing, null, StringAlignment.Near, null);
                    DrawString(e, 0, TextBL.GetText("TICKETYOURADVANTAGE", "Uw voordeel: {0}", (_salesTransaction.LoyaltyCardGlobalDiscountAmount ?? 0).ToString(ParameterBL.MaskAmount), culture: culture), lineSpacing * 2, null, StringAlignment.Near, null);
                }
            }
            // The first outgoing voucher line adds a second, self-contained voucher section with
            // its own logo, header and footer.
            var voucherTransactionDetail = _salesTransaction.SalesTransactionDetails.FirstOrDefault(std => std.VoucherId.HasValue && std.VoucherTransactionType == VoucherTransactionTypes.Out);
            if (voucherTransactionDetail != null)
            {
                DrawImage(e);

                DrawStrings(e, HeaderLines);

                DrawLine(e);
                DrawString(e, 0, TextBL.GetText("TICKETVOUCHER", "TEGOEDBON", culture: culture), lineSpacing, null, StringAlignment.Center, null);
                DrawLine(e);

                DrawString(e, 0, TextBL.GetText("TICKETAMOUNT", "Bedrag:", culture: culture), 0, null, StringAlignment.Near, null);
                // Amount and issue date use default ToString, not the amount mask, so they follow
                // the current culture.
                DrawString(e, 150, voucherTransactionDetail.Voucher.Amount.ToString(), lineSpacing, null, StringAlignment.Near, null);

                DrawString(e, 0, TextBL.GetText("TICKETDATEEDITED", "Datum uitgifte:", culture: culture), 0, null, StringAlignment.Near, null);
                DrawString(e, 150, voucherTransactionDetail.Voucher.DateCreated.ToString(), lineSpacing, null, StringAlignment.Near, null);

                DrawString(e, 0, TextBL.GetText("TICKETDUEDATE", "Geldig tot:", culture: culture), 0, null, StringAlignment.Near, null);
                // DateExpiry must have a value here, or .Value throws.
                DrawString(e, 150, voucherTransactionDetail.Voucher.DateExpiry.Value.ToShortDateString(), lineSpacing, null, StringAlignment.Near, null);

                DrawString(e, 0, TextBL.GetText("TICKETVOUCHERNUMBER", "Nummer:", culture: culture), 0, null, StringAlignment.Near, null);
                DrawString(e, 150, voucherTransactionDetail.Voucher.VoucherNumberFormatted ?? "", lineSpacing, null, StringAlignment.Near, null);

                DrawLine(e);
                DrawStrings(e, FooterLines);

            }
        }

        /// <summary>
        /// Draws every detail line whose type is in the given set and returns true when at least
        /// one line passed the filters. Indentation is the description column and defaults to 45,
        /// just right of the 43-wide quantity cell.
        /// </summary>
        private bool PrintDetail(Graphics e, SalesTransactionDetailTypes[] SelectedDetailTypes, int Indentation = 45, VoucherTransactionTypes? voucherTransactionType = null, CultureInfo culture = null)
        {
            bool PrintedTheFinalLine = false;
            foreach (DraviNix.Data.SalesTransactionDetail std in _salesTransaction.SalesTransactionDetails.Where(std => SelectedDetailTypes.Contains(std.SalesTransactionDetailType)))
            {
                // With a voucher transaction type given, lines of any other voucher type are
                // skipped. This separates incoming from outgoing vouchers.
                if (voucherTransactionType != null && std.VoucherTransactionType != voucherTransactionType)
                    continue;  // For givenbybonbon we need this. 

                // Bill-of-material lines are skipped only when they carry a BOM identifier and are
                // marked not to print.
                if (std.BomIdentifier != null && std.BomPrintThisLineOnReceipt == false)
                    continue;



                // y1 starts at one line height, so a row with no quantity still advances at least
                // one line.
                float y1 = lineSpacing;
                float y2 = 0, y3 = 0;
                PrintedTheFinalLine = true;
                if (std.DisplayQuantity != null)
                    y1 = DrawString(e, 0, ((decimal)std.DisplayQuantity).ToString(ParameterBL.MaskQuantity), 0, 43, StringAlignment.Far, null);
                if (std.SalesTransactionDetailType == SalesTransactionDetailTypes.CommentLine)
                    y2 = DrawString(e, 0, std.Comment, 0, paperWidth, StringAlignment.Near, null);
                else
                    y2 = DrawString(e, Indentation, std.DisplayDescription ?? "", 0, 180, StringAlignment.Near, null);

                if (std.DisplaySubTotal != null)
                {
                    // The displayed subtotal is the default amount. Only product lines replace it,
                    // depending on the line discount mode.
                    decimal amount = (decimal)std.DisplaySubTotal;
                    switch (std.SalesTransactionDetailType)
                    {
                        case SalesTransactionDetailTypes.Product:
                            {
                                switch (_salesTransaction.LineDiscountMode)
                                {
                                    case DraviNix.GenericData.DiscountModes.ShowOnlyNetAmount:
                                        // Both net modes show the net line total.
                                        amount = std.LineTotalNetNet;
                                        break;
                                    case DraviNix.GenericData.DiscountModes.ShowNetAmountWithInfoLine:
                                        amount = std.LineTotalNetNet;
                                        break;
                                    case DraviNix.GenericData.DiscountModes.ShowGrossAmountWithDiscountLine:
                                        // Gross mode shows the amount before the line discount,
                                        // which is then listed on its own row below.
                                        amount = std.LineTotalGross;
                                        break;
                                    default:
                                        break;
                                }
                                break;
                            }
                        case SalesTransactionDetailTypes.MoneyIN:
                            break;
                        case SalesTransactionDetailTypes.MoneyOUT:
                            break;
                        case SalesTransactionDetailTypes.PaidOut:
                            break;
                        case SalesTransactionDetailTypes.Voucher:
                            break;
                        case SalesTransactionDetailTypes.Payment:
                            break;
                        case SalesTransactionDetailTypes.CommentLine:
                            break;
                        case SalesTransactionDetailTypes.SalesTransactionShutdown:
                            break;
                        default:
                            break;
                    }
                    // The amount is right-aligned in the cell 208–268. It is drawn only when
                    // DisplaySubTotal is set, even for products whose amount came from the line
                    // totals.
                    y3 = DrawString(e, 208, amount.ToString(ParameterBL.MaskAmount), 0, 60, StringAlignment.Far, null);
                }

                if (std.SalesTransactionDetailType == SalesTransactionDetailTypes.Product)
                {
                    // The product's VAT code goes in the last 12 units, 268–280. Product and its
                    // Vat must be loaded.
                    DrawString(e, 268, std.Product.Vat.VatCodeFDM ?? "", 0, 12, StringAlignment.Near, null);
                }

                // The row advances by its tallest cell. For example, a description wrapping to two
                // lines moves Y by two line heights, although quantity and amount take one.
                Y += Math.Max(Math.Max(y1, y2), y3);

                if (std.SalesTransactionDetailType == SalesTransactionDetailTypes.Product)
                {
                    // Line discount rows come after the product row and follow the transaction's
                    // line discount mode.
                    switch (_salesTransaction.LineDiscountMode)
                    {
                        case DiscountModes.ShowOnlyNetAmount:
                            // Nothing
                            break;
                        case DiscountModes.ShowNetAmountWithInfoLine:
                            // Product discount
                            if (std.DiscountRate > 0)
                            {
                                // In info-line mode a rate discount takes precedence; the fixed
                                // amount is shown only when the rate is not positive.
                                string discount = std.DiscountRate.ToString() + "%";
                                DrawString(e, Indentation, TextBL.GetText("TICKETLINEDISCOUNT", "Lijnkorting {0}", discount, culture: culture), lineSpacing, 180, StringAlignment.Near, null);
                            }
                            else if (std.DiscountAmount > 0)
                            {
                                string discount = std.DiscountAmount.Value.ToString(ParameterBL.MaskAmount) + "€";
                                DrawString(e, Indentation, TextBL.GetText("TICKETLINEDISCOUNT", "Lijnkorting {0}", discount, culture: culture), lineSpacing, 180, StringAlignment.Near, null);
                            }
                            break;
                        case DiscountModes.ShowGrossAmountWithDiscountLine:
                            // Product discount
                            if (std.DiscountRate > 0 || std.DiscountAmount > 0)
                            {
                                // Gross mode prints a full row: quantity "1", the rate with "%" or
                                // the amount with "€", the negated line discount and the VAT code.
                                string type = std.DiscountRate > 0 ? "%" : "€";
                                string amount = (std.DiscountRate > 0) ? std.DiscountRate.ToString() : std.DiscountAmount.Value.ToString(ParameterBL.MaskAmount);
                                DrawString(e, 0, "1", 0, 43, StringAlignment.Far, null);
                                DrawString(e, Indentation, TextBL.GetText("TICKETLINEDISCOUNT2", "Lijnkorting {0}{1}", amount, type, culture: culture), 0, 180, StringAlignment.Near, null);
                                DrawString(e, 208, (-std.LineDiscount).ToString(ParameterBL.MaskAmount), 0, 60, StringAlignment.Far, null);
                                DrawString(e, 268, std.Product.Vat.VatCodeFDM ?? "", lineSpacing, 12, StringAlignment.Near, null);
                            }
                            break;
                    }

                    // A price below the default price adds a line from the commercial-action
                    // template. {0} is the saving and {1} the default price; for example, 2.50
                    // default and 2.00 price give 0.50 and 2.50.
                    if (std.Price < std.PriceDefault)
                    {
                        DrawString(e, Indentation, string.Format(ParameterBL.CommercialActionTextOnReceipt, (std.PriceDefault - std.Price), std.PriceDefault), lineSpacing, 180, StringAlignment.Near, null);
                    }
                }
            }
            return PrintedTheFinalLine;
        }

        /// <summary>
        /// Draws the drawer code at the current Y without advancing the cursor.
        /// </summary>
        private void OpenDrawer(PrintPageEventArgs e)
        {
            DrawString(e.Graphics, 0, codeToOpenDrawer, 0, null);
        }

        /// <summary>
        /// Turns a hex string into bytes, two digits per byte, and decodes them as UTF-16
        /// little-endian. "4100" gives "A". A trailing odd digit is ignored through integer
        /// division.
        /// </summary>
        public static string FromHexString(string hexString)
        {
            var bytes = new byte[hexString.Length / 2];
            for (var i = 0; i < bytes.Length; i++)
            {
                bytes[i] = Convert.ToByte(hexString.Substring(i * 2, 2), 16);
            }

            return System.Text.Encoding.Unicode.GetString(bytes);
        }

        /// <summary>
        /// Returns actual height of text.
        /// </summary>
        /// <returns></returns>
        private float DrawString(Graphics e, float X, string Text, float YDelta, float? Width = null, StringAlignment Alignment = StringAlignment.Near, Font SelectedFont = null)
        {
            float actualTextHeight = 0;
            if (!String.IsNullOrEmpty(Text))
            {
                if (SelectedFont == null) SelectedFont = defaultFont;
                // A [center] or [far] marker anywhere in the text overrides the alignment
                // argument, and the lowercase marker is removed. [center] is checked first, so it
                // wins when both occur.
                if (Text.ToLower().Contains("[center]"))
                {
                    Text = Text.Replace("[center]", "");
                    Alignment = StringAlignment.Center;
                }
                else if (Text.ToLower().Contains("[far]"))
                {
                    Text = Text.Replace("[far]", "");
                    Alignment = StringAlignment.Far;
                }
                float ActualWidth = Width ?? paperWidth;
                var format = new StringFormat();
                format.Alignment = Alignment;

                // Measuring with the width gives the wrapped height. A description of two lines
                // therefore reports about two line heights, which PrintDetail uses to advance the
                // row.
                var size = e.MeasureString(Text, SelectedFont, Convert.ToInt32(ActualWidth), format);
                actualTextHeight = Math.Max(size.Height, YDelta);

                e.DrawString(Text, SelectedFont, brush, new RectangleF(X, Y, ActualWidth, Y + actualTextHeight), format);
            }
            if (YDelta != 0) Y += Math.Max(actualTextHeight, YDelta);

            return actualTextHeight;
        }

        /// <summary>
        /// Draws each line on its own row. Empty lines still advance one line height, so blank
        /// header or footer lines keep their spacing.
        /// </summary>
        private void DrawStrings(Graphics e, string[] Texts)
        {
            foreach (var line in Texts)
            {
                DrawString(e, 0, line, lineSpacing, null, StringAlignment.Near, null);
            }
        }

        /// <summary>
        /// Centers the logo on the paper and moves the cursor below it. Without a logo it draws a
        /// 280×60 frame labelled with the expected size.
        /// </summary>
        private void DrawImage(Graphics e)
        {
            if (logoForSalesTicket != null)
            {
                // The width is halved as an integer before conversion. A 200-wide logo starts at
                // 140 - 100 = 40.
                float X = paperWidth / 2 - logoForSalesTicket.Width / 2;
                e.DrawImage(logoForSalesTicket, X, Y, logoForSalesTicket.Width, logoForSalesTicket.Height);

                Y += logoForSalesTicket.Height;
            }
            else
            {
                float y0 = Y;
                e.DrawRectangle(pen, 0, Y, paperWidth, 60);
                Y += 15;
                // The label starts 15 below the frame top. Afterwards Y is set to 70 below the
                // start, leaving 10 units under the 60-high frame.
                DrawString(e, 0, "280x60 pixels", 15, 280, StringAlignment.Center, null);
                Y = y0 + 70;
            }
        }

        /// <summary>
        /// Draws a full-width rule through the middle of one line height and advances the cursor by
        /// one line.
        /// </summary>
        private void DrawLine(Graphics e)
        {
            float YCenter = lineSpacing / 2;

            e.DrawLine(pen, 0, Y + YCenter, paperWidth, Y + YCenter);
            Y += lineSpacing;
        }

    }
}
