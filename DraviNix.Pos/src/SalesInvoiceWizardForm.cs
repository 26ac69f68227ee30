/*
 * Turns one till sale into a saved sales invoice through a small modal dialog.
 * LoadSalesTransaction has to run before the form is shown, because it builds the invoice in
 * memory through SalesInvoiceBL and fills the labels. After that, the customer button can replace
 * the invoice's customer, and the invoice button saves the invoice, counterbooks the sale, links
 * the sale to the invoice and shows the invoice report. The business object, the customer lookups
 * and the final SaveChanges all use the one master context given to the constructor.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DraviNix.BL;
using DraviNix.GenericData;
using DraviNix.MasterData;
using DraviNix.Winforms.Forms;
using DraviNix.Winforms.Helpers;
using User = DraviNix.Data.User;

namespace DraviNix.Pos
{
    /// <summary>
    /// Makes an invoice of one till sale: the customer is taken from the sale or chosen here; after
    /// the save the sale is counterbooked for invoicing and linked to the invoice.
    /// </summary>
    [Description("Factuur van een kasverkoop")]
    public class SalesInvoiceWizardForm : BaseForm
    {
        /// <summary>
        /// Shared by SalesInvoiceBL, the customer lookups and the SaveChanges that stores the link
        /// between sale and invoice.
        /// </summary>
        private readonly DraviNixMasterContext draviNixMasterContext;
        private readonly User currentUser;
        private readonly SalesInvoiceBL salesInvoiceBL;
        /// <summary>
        /// Both this field and salesInvoice stay null until LoadSalesTransaction succeeds, and the
        /// button handlers use them without a null check.
        /// </summary>
        private SalesTransaction salesTransaction;
        private SalesInvoice salesInvoice;

        private Label labelSalesTransaction;
        private Label labelCustomer;
        private Button buttonCustomer;
        private Button buttonInvoice;
        private Button buttonCancel;
        private IContainer components = null;

        public SalesInvoiceWizardForm(DraviNixMasterContext draviNixMasterContext, User currentUser)
        {
            InitializeComponent();
            this.draviNixMasterContext = draviNixMasterContext;
            this.currentUser = currentUser;
            // The business object is built on the same context as the form, so the invoice and the
            // customers loaded here belong to the context that saves them.
            this.salesInvoiceBL = new SalesInvoiceBL(draviNixMasterContext);
        }

        /// <summary>
        /// Makes the invoice in memory; false, after showing why, when that is not possible.
        /// </summary>
        public bool LoadSalesTransaction(SalesTransaction SelectedSalesTransaction)
        {
            // When the result has no errors, its AdditionalInfo holds the unsaved invoice.
            var result = this.salesInvoiceBL.FromSalesTransaction(SelectedSalesTransaction);

            if (result.HasErrors)
            {
                MessageBox.Show(result.Message, "Factuur kan niet worden gemaakt", MessageBoxButtons.OK, MessageBoxIcon.Error);
                // On failure the fields stay unset, so the caller should not show the form.
                return false;
            }

            this.salesTransaction = SelectedSalesTransaction;
            this.salesInvoice = (SalesInvoice)result.AdditionalInfo;
            // The sale's customer is shown from this context, as a customer chosen here is.
            this.salesInvoice.Customer = this.salesInvoice.Customer ?? this.draviNixMasterContext.Companies.Find(this.salesInvoice.CustomerId);
            // The amount uses two decimals in the current culture, so a net total of 12.5 is shown
            // as 12.50 or 12,50.
            this.labelSalesTransaction.Text = $"Kasverkoop ticket #{SelectedSalesTransaction.SalesTicketNumber} van {SelectedSalesTransaction.TransactionDateTime:dd-MM-yyyy HH:mm}: {SelectedSalesTransaction.TotalAmountNet:N2} €";
            this.showCustomer();
            return true;
        }

        private void showCustomer()
        {
            // An invoice with no customer yet shows a placeholder text.
            this.labelCustomer.Text = this.salesInvoice.Customer?.DisplayName ?? "Geen klant gekozen";
        }

        private void buttonCustomer_Click(object sender, EventArgs e)
        {
            using (var customerSearchForm = new CustomerSearchForm())
            {
                // If the search is cancelled or returns no customer, the invoice keeps its current
                // customer.
                if (customerSearchForm.ShowDialog(this) == DialogResult.OK && customerSearchForm.SelectedCustomer != null)
                {
                    // The customer is taken again from this context, because the invoice is saved in it.
                    this.salesInvoice.CustomerId = customerSearchForm.SelectedCustomer.CompanyId;
                    this.salesInvoice.Customer = this.draviNixMasterContext.Companies.Find(this.salesInvoice.CustomerId);
                    this.showCustomer();
                }
            }
        }

        private void buttonInvoice_Click(object sender, EventArgs e)
        {
            // The description passed to Save includes the ticket number of the sale.
            var result = this.salesInvoiceBL.Save(this.salesInvoice, $"Factuur # van kasverkoop ticket #{this.salesTransaction.SalesTicketNumber}");

            if (result.HasErrors)
            {
                MessageBox.Show(result.Message, "Factuur kan niet worden bewaard", MessageBoxButtons.OK, MessageBoxIcon.Error);
                // When saving fails, the sale is left untouched and the dialog stays open so the
                // user can retry or cancel.
                return;
            }

            // As with collect invoices: the sale is counterbooked and linked only after the invoice was saved.
            SalesTransactionBL.CounterBookSalesTransaction(this.salesTransaction, this.draviNixMasterContext, SalesTransactionStates.CounterBookedForInvoicing, this.currentUser);
            // The link takes the SalesInvoiceId of the invoice saved above, and the SaveChanges
            // that follows persists it through the shared context.
            this.salesTransaction.SalesInvoiceId = this.salesInvoice.SalesInvoiceId;
            this.draviNixMasterContext.SaveChanges();

            ReportHelper.ShowReport(SalesInvoiceBL.LoadReport(this.salesInvoice.SalesInvoiceId, this.draviNixMasterContext));
            // Setting DialogResult closes the modal dialog with OK.
            this.DialogResult = DialogResult.OK;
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
        /// Lays out the dialog. CancelButton makes Escape press the cancel button, whose
        /// DialogResult closes the form with Cancel.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelSalesTransaction = new Label();
            this.labelCustomer = new Label();
            this.buttonCustomer = new Button();
            this.buttonInvoice = new Button();
            this.buttonCancel = new Button();
            this.SuspendLayout();

            // labelSalesTransaction
            this.labelSalesTransaction.Location = new Point(12, 12);
            this.labelSalesTransaction.Name = "labelSalesTransaction";
            this.labelSalesTransaction.Size = new Size(420, 20);

            // labelCustomer
            this.labelCustomer.Location = new Point(12, 44);
            this.labelCustomer.Name = "labelCustomer";
            this.labelCustomer.Size = new Size(320, 20);

            // buttonCustomer
            this.buttonCustomer.Location = new Point(338, 40);
            this.buttonCustomer.Name = "buttonCustomer";
            this.buttonCustomer.Size = new Size(94, 24);
            this.buttonCustomer.Text = "Klant kiezen";
            this.buttonCustomer.Click += new EventHandler(this.buttonCustomer_Click);

            // buttonInvoice
            this.buttonInvoice.Location = new Point(238, 80);
            this.buttonInvoice.Name = "buttonInvoice";
            this.buttonInvoice.Size = new Size(94, 24);
            this.buttonInvoice.Text = "Factureren";
            this.buttonInvoice.Click += new EventHandler(this.buttonInvoice_Click);

            // buttonCancel
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.Location = new Point(338, 80);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new Size(94, 24);
            this.buttonCancel.Text = "Annuleren";

            // SalesInvoiceWizardForm
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new Size(444, 116);
            this.Controls.Add(this.labelSalesTransaction);
            this.Controls.Add(this.labelCustomer);
            this.Controls.Add(this.buttonCustomer);
            this.Controls.Add(this.buttonInvoice);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SalesInvoiceWizardForm";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Factuur van een kasverkoop";
            this.ResumeLayout(false);
        }
    }
}
