/*
 * Load creates a context and a SalesTransactionBL on it, hooks the form to the BL's events and
 * initialises the BL. Shown builds one FunctionPanel per active layout container and lets the
 * layout profile fill each one. Text entry, scans and panel buttons call BL methods that return an
 * ActionResult, which showResult reports before clearing the entry box. The BL events redraw the
 * line list and the info label. The list view and the BL share SelectedLineNumber. Closing asks
 * the BL to Close, stays open when that reports errors, and disposes the context only after the
 * form has closed.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DraviNix.BL;
using DraviNix.Data;
using DraviNix.GenericData;
using DraviNix.Winforms;
using DraviNix.Winforms.Forms;
using DraviNix.Winforms.User_Controls;

namespace DraviNix.Pos
{
    /// <summary>
    /// The till screen. Every entry, scan and button goes to the SalesTransactionBL; the screen
    /// only shows the sale again when the BL raises its events.
    /// </summary>
    [Description("Kassa")]
    public class SalesForm : BaseForm
    {
        /// <summary>
        /// One context for the form's lifetime, shared by the BL, the layout panel and the
        /// PrintInvoice query. It is created in Load and disposed in FormClosed.
        /// </summary>
        private DraviNixContext localContext;
        private SalesTransactionBL salesTransactionBL;
        private LayoutProfilePanel layoutProfilePanel;
        /// <summary>
        /// The first scale display found on the function panels, or null. It is looked up again
        /// after each layout change.
        /// </summary>
        private ScaleDisplay scaleDisplay;

        private Panel panelSale;
        private Label labelInfo;
        private ListView listViewLines;
        private Label labelTotals;
        private TextBox textBoxEntry;
        private TableLayoutPanel tableLayoutPanelFunctions;
        private IContainer components = null;

        public SalesForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The handlers are attached before Initialise, so any event that Initialise raises already
        /// reaches the form.
        /// </summary>
        private void SalesForm_Load(object sender, EventArgs e)
        {
            this.localContext = new DraviNixContext();
            // The ?. operator passes null when CurrentVersion is not set.
            this.salesTransactionBL = new SalesTransactionBL(this.localContext, Program.CurrentVersion?.ToString(), Program.logger);

            this.salesTransactionBL.Refresh += this.refreshSale;
            this.salesTransactionBL.SalesTransactionProcessStateChanged += this.refreshInfo;
            this.salesTransactionBL.PropertiesChanged += this.refreshInfo;
            // The result passed with this event is ignored; the form only redraws the sale.
            this.salesTransactionBL.SalesTransactionInitialised += result => this.refreshSale();
            this.salesTransactionBL.SalesTransactionDetailChanged += this.SalesTransactionBL_SalesTransactionDetailChanged;
            // The DialogResult is returned as an int, so Yes gives 6 and No gives 7.
            this.salesTransactionBL.GetFeedback += (message, title) => (int)MessageBox.Show(this, message, title, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            this.salesTransactionBL.GetPassword += this.SalesTransactionBL_GetPassword;
            this.BarcodeScanned += this.SalesForm_BarcodeScanned;

            this.salesTransactionBL.Initialise();
        }

        /// <summary>
        /// The function panels are filled once the form has its size, since product ranges wrap at
        /// the number of columns that fit.
        /// </summary>
        private void SalesForm_Shown(object sender, EventArgs e)
        {
            // The Include loads the profile's containers and their buttons in the same query. When
            // no profile matches, no function panels are built, but the parameters are still
            // validated below.
            var layoutProfile = this.localContext.LayoutProfiles
                .Include("LayoutProfileContainers.LayoutProfileContainerButtons")
                .FirstOrDefault(lp => lp.LayoutProfileID == ParameterBL.ActiveLayoutProfile);

            if (layoutProfile != null)
            {
                // layoutProfilePanel exists only when a profile was found. ChangePage needs it,
                // and without a profile no panel carries buttons.
                this.layoutProfilePanel = new LayoutProfilePanel(this.localContext) { LayoutProfile = layoutProfile };
                // Deleted containers are skipped. Sorting on ContainerID fixes the row order, and
                // the loop below relies on it: control i belongs to containers[i].
                var containers = layoutProfile.LayoutProfileContainers.Where(lpc => lpc.DeleteCOID == (int)DeleteStates.Active).OrderBy(lpc => lpc.ContainerID).ToList();

                // One panel per container, stacked with equal heights.
                this.tableLayoutPanelFunctions.RowCount = containers.Count;
                foreach (var container in containers)
                {
                    var functionPanel = new FunctionPanel { Dock = DockStyle.Fill, Margin = new Padding(0) };
                    int containerId = container.ContainerID;
                    // functionPanel and containerId are new variables on each pass, so every
                    // panel's handler passes its own panel and container.
                    functionPanel.ButtonClick += p => this.processButton(functionPanel, containerId, p);
                    // Each row gets an equal share; three containers give about 33.3% each.
                    this.tableLayoutPanelFunctions.RowStyles.Add(new RowStyle(SizeType.Percent, 100F / containers.Count));
                    this.tableLayoutPanelFunctions.Controls.Add(functionPanel);
                }

                // The layout is done first, so the panels have their final size before their
                // buttons are laid out.
                this.tableLayoutPanelFunctions.PerformLayout();

                for (int i = 0; i < containers.Count; i++)
                {
                    // The cast holds because only FunctionPanels were added to this table.
                    this.layoutProfilePanel.ApplyLayoutProfileToPanel((FunctionPanel)this.tableLayoutPanelFunctions.Controls[i], containers[i].ContainerID);
                }

                this.findScaleDisplay();
            }

            // The parameter check is reported whether or not a profile was found.
            this.showResult(this.salesTransactionBL.ValidateParameters());
            this.textBoxEntry.Focus();
        }

        private void SalesForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The BL closes the sale; a result with errors cancels the closing below, so the form
            // stays open.
            var result = this.salesTransactionBL.Close();
            this.showResult(result);

            if (result.HasErrors)
            {
                e.Cancel = true;
            }
        }

        private void SalesForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // The context is disposed only once closing has gone through, since a cancelled close
            // keeps the form and its BL in use.
            this.localContext.Dispose();
        }

        private void SalesForm_BarcodeScanned(string Barcode)
        {
            // With the entry box focused, the scanned text and its Enter reach the box itself.
            if (!this.textBoxEntry.Focused)
            {
                // The scanned text goes straight to ProcessEntry, with true as its second
                // argument.
                this.showResult(this.salesTransactionBL.ProcessEntry(Barcode, true));
            }
        }

        private void textBoxEntry_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Enter on an empty box does nothing. Otherwise Handled stops the text box from
            // handling the Enter key itself.
            if (e.KeyChar == '\r' && this.textBoxEntry.Text.Length > 0)
            {
                e.Handled = true;
                this.showResult(this.salesTransactionBL.ProcessEntry(this.textBoxEntry.Text));
            }
        }

        /// <summary>
        /// The entry text, the current sale and the invoice flag are read before the action runs.
        /// Afterwards, another SalesTransaction reference means the BL has moved on to a new sale.
        /// </summary>
        private void processButton(FunctionPanel functionPanel, int containerId, ButtonParameters button)
        {
            string entry = this.textBoxEntry.Text;
            ActionResult result = null;
            var salesTransaction = this.salesTransactionBL.SalesTransaction;
            bool invoiceRequired = this.salesTransactionBL.InvoiceRequired;

            switch (button.SalesAction)
            {
                case SalesActions.Enter:
                    result = this.salesTransactionBL.ProcessEntry(entry);
                    break;
                case SalesActions.Product:
                    // The button's EntityID is passed as it stands, together with the typed entry.
                    result = this.salesTransactionBL.TryAddProduct(button.EntityID, entry);
                    break;
                case SalesActions.Payment:
                    // Convert.ToInt32 turns a null EntityID into 0 and throws FormatException on
                    // text that is not a number.
                    result = this.salesTransactionBL.TryAddPayment(entry, Convert.ToInt32(button.EntityID));
                    break;
                case SalesActions.Customer:
                    result = this.salesTransactionBL.TryAssignCustomer(Convert.ToInt32(button.EntityID));
                    break;
                case SalesActions.SelectTable:
                    // A button for one table carries its number; a general button takes the entry.
                    result = this.salesTransactionBL.TrySelectTable(string.IsNullOrEmpty(button.EntityID) ? entry : button.EntityID);
                    break;
                case SalesActions.ApplyQuantity:
                    result = this.salesTransactionBL.TryApplyQuantity(entry);
                    break;
                case SalesActions.ApplyPrice:
                    result = this.salesTransactionBL.TryApplyPrice(entry);
                    break;
                case SalesActions.ApplyPriceExvat:
                    // Same call as ApplyPrice, but with null and false as the extra arguments for
                    // the ex-VAT button.
                    result = this.salesTransactionBL.TryApplyPrice(entry, null, false);
                    break;
                case SalesActions.ProductDescription:
                    result = this.salesTransactionBL.TryApplyDescription(entry);
                    break;
                case SalesActions.DeleteLine:
                    result = this.salesTransactionBL.TryDeleteSelectedLine();
                    break;
                case SalesActions.CloseSale:
                    result = this.salesTransactionBL.TryCloseSale();
                    break;
                case SalesActions.CancelSale:
                    result = this.salesTransactionBL.TryCancelSale();
                    break;
                case SalesActions.OpenDrawer:
                    result = this.salesTransactionBL.TryOpenDrawer();
                    break;
                case SalesActions.Logout:
                    result = this.salesTransactionBL.TryLogOut();
                    break;
                case SalesActions.ReprintLastTicket:
                    result = this.salesTransactionBL.ReprintLastTicket();
                    break;
                case SalesActions.ChangePage:
                    // EntityID holds the first column of the page.
                    this.layoutProfilePanel.ApplyLayoutProfileToPanel(functionPanel, containerId, Convert.ToInt32(button.EntityID));
                    // The new page can show or hide a scale display, so the reference is looked up
                    // again.
                    this.findScaleDisplay();
                    break;
                case SalesActions.TableManagement:
                    using (var cateringTableForm = new CateringTableForm(this.salesTransactionBL))
                    {
                        // The dialog is modal. A table is selected only when the dialog left one
                        // current, and true is passed with it.
                        cateringTableForm.ShowDialog(this);
                        if (cateringTableForm.CurrentCateringTable != null)
                            result = this.salesTransactionBL.TrySelectTable(cateringTableForm.CurrentCateringTable.CateringTableNumber, true);
                    }

                    break;
                case SalesActions.CustomerSearch:
                    // The typed entry opens the search as its starting text.
                    using (var customerSearchForm = new CustomerSearchForm(entry))
                    {
                        if (customerSearchForm.ShowDialog(this) == DialogResult.OK && customerSearchForm.SelectedCustomer != null)
                            result = this.salesTransactionBL.TryAssignCustomer(customerSearchForm.SelectedCustomer.CompanyId);
                    }

                    break;
                case SalesActions.SalesTransactionSearch:
                    using (var salesTransactionSearchForm = new SalesTransactionSearchForm { CurrentLoggedUser = this.salesTransactionBL.CurrentLoggedUser })
                    {
                        // The search is opened only to look at sales; it returns nothing to the
                        // till.
                        salesTransactionSearchForm.ShowDialog(this);
                    }

                    break;
                case SalesActions.ProductSearch:
                    using (var productSearchForm = new ProductSearchForm())
                    {
                        // The product is added by its ProductId, with the typed entry passed along
                        // as for a product button.
                        if (productSearchForm.ShowDialog(this) == DialogResult.OK && productSearchForm.SelectedProduct != null)
                            result = this.salesTransactionBL.TryAddProduct(productSearchForm.SelectedProduct.ProductId, entry);
                    }

                    break;
                case SalesActions.PrintInvoice:
                    // The last sale closed on this till.
                    int lastSalesTicketNumber = this.localContext.SalesTransactions.Where(st => st.SalesTicketNumber > 0).OrderByDescending(st => st.SalesTransactionId).Select(st => st.SalesTicketNumber).FirstOrDefault();
                    // FirstOrDefault gives 0 when no sale has a ticket number yet, and then no
                    // invoice is made.
                    if (lastSalesTicketNumber > 0)
                        this.invoice(lastSalesTicketNumber);
                    break;
                case SalesActions.ScaleStart:
                    // Without a scale display this button does nothing, as do the other scale
                    // buttons.
                    this.scaleDisplay?.Start();
                    break;
                case SalesActions.ScaleUseWeigth:
                    // The quantity is the net weight times the factor; for example, a NetWeight of
                    // 0.25 with a factor of 1 gives 0.25. A null entry is passed because the
                    // quantity does not come from the text box.
                    if (this.scaleDisplay != null)
                        result = this.salesTransactionBL.TryApplyQuantity(null, this.scaleDisplay.NetWeight * this.scaleDisplay.FactorWeightToQuantity);
                    break;
                case SalesActions.ScaleAddTare:
                    if (this.scaleDisplay != null)
                        this.scaleDisplay.Tare = this.scaleDisplay.Weight;
                    break;
                case SalesActions.ScaleResetTare:
                    if (this.scaleDisplay != null)
                        this.scaleDisplay.Tare = 0;
                    break;
                default:
                    // Any other action goes to ProcessEntry together with the action itself.
                    result = this.salesTransactionBL.ProcessEntry(entry, button.SalesAction);
                    break;
            }

            // Actions that return no result leave it null; showResult still clears the entry box
            // and gives it the focus.
            this.showResult(result);

            // A sale closed while an invoice was required is invoiced at once.
            if (invoiceRequired && salesTransaction != this.salesTransactionBL.SalesTransaction && salesTransaction.SalesTransactionId > 0)
                this.invoice(salesTransaction.SalesTicketNumber);
        }

        /// <summary>
        /// Sends the till's sales to the back office and makes the invoice of the sale there, as
        /// the Verkopen screen's Factuur does.
        /// </summary>
        private void invoice(int salesTicketNumber)
        {
            // The sales are sent first, so the back office holds this sale when Invoice looks up
            // its ticket number.
            this.salesTransactionBL.SendSales();
            SalesTransactionSearchForm.Invoice(salesTicketNumber, new MasterData.DraviNixMasterContext(), this.salesTransactionBL.CurrentLoggedUser);
        }

        /// <summary>
        /// Shows the messages of a result and of the result that followed it, then empties the
        /// entry box for the next entry.
        /// </summary>
        private void showResult(ActionResult result)
        {
            if (result != null && result.Messages.Count > 0)
            {
                // result.Message carries the text of the result's messages. The icon is an error
                // icon only when the result has errors.
                MessageBox.Show(this, result.Message, "Kassa", MessageBoxButtons.OK, result.HasErrors ? MessageBoxIcon.Error : MessageBoxIcon.Information);
            }

            if (result?.SubSequentResult != null)
            {
                // The call repeats for each following result in the chain, so each one gets its
                // own message box.
                this.showResult(result.SubSequentResult);
            }

            // The box is cleared after every action, whether it worked or not, so a rejected entry
            // has to be typed again.
            this.textBoxEntry.Clear();
            this.textBoxEntry.Focus();
        }

        private void findScaleDisplay()
        {
            // Panels are searched in row order, and the first non-null display wins. With no scale
            // on any panel the field becomes null.
            this.scaleDisplay = this.tableLayoutPanelFunctions.Controls.Cast<FunctionPanel>().Select(fp => fp.ScaleDisplay).FirstOrDefault(sd => sd != null);
        }

        /// <summary>
        /// All rows are rebuilt from SalesTransactionDetails in their list order, so a row index
        /// equals the line's index in that list and SelectedLineNumber maps straight onto it.
        /// </summary>
        private void refreshSale()
        {
            var mask = ParameterBL.MaskAmount;
            var salesTransaction = this.salesTransactionBL.SalesTransaction;

            this.listViewLines.BeginUpdate();
            this.listViewLines.Items.Clear();

            foreach (var detail in salesTransaction.SalesTransactionDetails)
            {
                this.listViewLines.Items.Add(new ListViewItem(new[]
                {
                    detail.DisplayDescription,
                    detail.DisplayQuantity?.ToString(ParameterBL.MaskQuantity),
                    detail.DisplayPrice?.ToString(mask),
                    detail.DisplayDiscount,
                    detail.DisplaySubTotal?.ToString(mask)
                }));
            }

            // An index out of range, such as -1, selects no row. Selecting a row raises
            // listViewLines_SelectedIndexChanged, which writes the same index back to the BL.
            if (this.salesTransactionBL.SelectedLineNumber >= 0 && this.salesTransactionBL.SelectedLineNumber < this.listViewLines.Items.Count)
            {
                this.listViewLines.Items[this.salesTransactionBL.SelectedLineNumber].Selected = true;
                this.listViewLines.EnsureVisible(this.salesTransactionBL.SelectedLineNumber);
            }

            this.listViewLines.EndUpdate();

            // The totals come straight from the sale, formatted with the amount mask.
            this.labelTotals.Text = $"Totaal {salesTransaction.TotalAmountNet.ToString(mask)}   Betaald {salesTransaction.TotalPayed.ToString(mask)}   Saldo {salesTransaction.TotalBalance.ToString(mask)}";
            this.refreshInfo();
        }

        private void refreshInfo()
        {
            // Any state other than Active shows the logged-off text and nothing else.
            if (this.salesTransactionBL.CurrentsalesTransactionProcessState != SalesTransactionProcessStates.Active)
            {
                this.labelInfo.Text = "Afgemeld - meld u aan";
                return;
            }

            // A missing table or customer leaves a blank part. The take-away, invoice and training
            // flags are added only when they are set.
            this.labelInfo.Text = $"{this.salesTransactionBL.CurrentLoggedUser} {this.salesTransactionBL.SalesTransaction?.CurrentCateringTable} {this.salesTransactionBL.SelectedCustomer?.Name}"
                + (this.salesTransactionBL.IsTakeAway ? " Meenemen" : "")
                + (this.salesTransactionBL.InvoiceRequired ? " Factuur" : "")
                + (this.salesTransactionBL.IsTrainingMode ? " TRAINING" : "");
        }

        private void SalesTransactionBL_SalesTransactionDetailChanged(SalesTransactionDetail salesTransactionDetail)
        {
            if (salesTransactionDetail != null)
            {
                // IndexOf gives -1 when the line is not in the list, and refreshSale then selects
                // no row.
                this.salesTransactionBL.SelectedLineNumber = this.salesTransactionBL.SalesTransaction.SalesTransactionDetails.IndexOf(salesTransactionDetail);
            }
        }

        private void listViewLines_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changing the selection first fires with no rows selected. That event is skipped, so
            // the BL keeps the last line until the new row is selected.
            if (this.listViewLines.SelectedIndices.Count == 0)
            {
                return;
            }

            this.salesTransactionBL.SelectedLineNumber = this.listViewLines.SelectedIndices[0];

            // The scale shows the amount at the price of the selected product.
            if (this.scaleDisplay != null)
            {
                // Without a selected product the price is 0 and the unit falls back to KiloGram.
                this.scaleDisplay.PricePerUnit = this.salesTransactionBL.PriceOfSelectedProduct ?? 0;
                this.scaleDisplay.Unit = this.salesTransactionBL.UnitOfSelectedProduct ?? Units.KiloGram;
            }
        }

        /// <summary>
        /// Asks for a password or PIN code; the BL checks what was typed. Cancel gives an empty
        /// text.
        /// </summary>
        private string SalesTransactionBL_GetPassword(string FormTitle, string Password)
        {
            // The dialog is built in code on every call and disposed by the using. Enter means OK
            // and Esc means Cancel.
            using (var form = new Form { Text = FormTitle, FormBorderStyle = FormBorderStyle.FixedDialog, StartPosition = FormStartPosition.CenterParent, MinimizeBox = false, MaximizeBox = false, ClientSize = new Size(260, 70) })
            {
                var textBoxPassword = new TextBox { UseSystemPasswordChar = true, Location = new Point(12, 12), Width = 236 };
                var buttonOk = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(92, 40) };
                var buttonCancel = new Button { Text = "Annuleren", DialogResult = DialogResult.Cancel, Location = new Point(173, 40) };
                form.Controls.AddRange(new Control[] { textBoxPassword, buttonOk, buttonCancel });
                form.AcceptButton = buttonOk;
                form.CancelButton = buttonCancel;

                // Any result other than OK, such as closing the window, also returns an empty
                // text.
                return form.ShowDialog(this) == DialogResult.OK ? textBoxPassword.Text : "";
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Docking follows the reverse of the order in which controls were added. The labels and
        /// the entry box take their edges first and the line list fills what is left, while
        /// panelSale takes the left 520 pixels and the function table fills the rest.
        /// </summary>
        private void InitializeComponent()
        {
            var font = new Font("Tahoma", 14F);
            this.panelSale = new Panel();
            this.labelInfo = new Label();
            this.listViewLines = new ListView();
            this.labelTotals = new Label();
            this.textBoxEntry = new TextBox();
            this.tableLayoutPanelFunctions = new TableLayoutPanel();
            this.panelSale.SuspendLayout();
            this.SuspendLayout();

            // listViewLines
            this.listViewLines.Dock = DockStyle.Fill;
            this.listViewLines.Font = font;
            this.listViewLines.FullRowSelect = true;
            this.listViewLines.HideSelection = false;
            this.listViewLines.MultiSelect = false;
            this.listViewLines.Name = "listViewLines";
            this.listViewLines.View = View.Details;
            this.listViewLines.Columns.Add("Omschrijving", 190);
            this.listViewLines.Columns.Add("Aantal", 70, HorizontalAlignment.Right);
            this.listViewLines.Columns.Add("Prijs", 80, HorizontalAlignment.Right);
            this.listViewLines.Columns.Add("Korting", 70, HorizontalAlignment.Right);
            this.listViewLines.Columns.Add("Totaal", 90, HorizontalAlignment.Right);
            this.listViewLines.SelectedIndexChanged += new EventHandler(this.listViewLines_SelectedIndexChanged);

            // labelInfo
            this.labelInfo.Dock = DockStyle.Top;
            this.labelInfo.Font = font;
            this.labelInfo.Height = 30;
            this.labelInfo.Name = "labelInfo";

            // labelTotals
            this.labelTotals.Dock = DockStyle.Bottom;
            this.labelTotals.Font = new Font("Tahoma", 16F, FontStyle.Bold);
            this.labelTotals.Height = 40;
            this.labelTotals.Name = "labelTotals";
            this.labelTotals.TextAlign = ContentAlignment.MiddleRight;

            // textBoxEntry
            this.textBoxEntry.Dock = DockStyle.Bottom;
            this.textBoxEntry.Font = new Font("Tahoma", 20F);
            this.textBoxEntry.Name = "textBoxEntry";
            this.textBoxEntry.KeyPress += new KeyPressEventHandler(this.textBoxEntry_KeyPress);

            // panelSale
            this.panelSale.Controls.Add(this.listViewLines);
            this.panelSale.Controls.Add(this.labelInfo);
            this.panelSale.Controls.Add(this.labelTotals);
            this.panelSale.Controls.Add(this.textBoxEntry);
            this.panelSale.Dock = DockStyle.Left;
            this.panelSale.Name = "panelSale";
            this.panelSale.Width = 520;

            // tableLayoutPanelFunctions
            this.tableLayoutPanelFunctions.ColumnCount = 1;
            this.tableLayoutPanelFunctions.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanelFunctions.Dock = DockStyle.Fill;
            this.tableLayoutPanelFunctions.Name = "tableLayoutPanelFunctions";

            // SalesForm
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.ClientSize = new Size(1014, 754);
            this.Controls.Add(this.tableLayoutPanelFunctions);
            this.Controls.Add(this.panelSale);
            this.Name = "SalesForm";
            this.Text = "Kassa";
            this.WindowState = FormWindowState.Maximized;
            this.Load += new EventHandler(this.SalesForm_Load);
            this.Shown += new EventHandler(this.SalesForm_Shown);
            this.FormClosing += new FormClosingEventHandler(this.SalesForm_FormClosing);
            this.FormClosed += new FormClosedEventHandler(this.SalesForm_FormClosed);
            this.panelSale.ResumeLayout(false);
            this.panelSale.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
