/*
 * Lists the till's sales in a read-only grid, loading them in date windows that reach further back
 * with each ribbon click, and draws the selected sale as a ticket image beside the grid. Load
 * builds the business objects, ties a finder controller to the binding source and ribbon, loads
 * the last seven days, and adds ribbon buttons for reprint, counterbook, invoice and loading
 * further back. A single SalesTransactionBL is shared by every handler, and each one points its
 * SalesTransaction at the row it works on before calling it.
 */
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraEditors.Controls;
using log4net;
using DraviNix.BL;
using DraviNix.BL.Printer;
using DraviNix.Data;
using DraviNix.GenericData;
using DraviNix.GUI;
using DraviNix.MasterData;
using DraviNix.Winforms;
using DraviNix.Winforms.User_Controls;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using SalesTransaction = DraviNix.Data.SalesTransaction;
using User = DraviNix.Data.User;

namespace DraviNix.Pos
{
  public partial class SalesTransactionSearchForm : Form
  {
    // Init
    StandardPrinterBL standardPrinterBL;

    // Globals
    DraviNixContext draviNixContext = new DraviNixContext();
    DraviNixMasterContext draviNixMasterContext = new DraviNixMasterContext();


    SalesTransactionBL salesTransactionBL;

    public SalesTransactionSearchForm()
    {
      InitializeComponent();
    }

    private SalesTransaction currentSalesTransaction
    {
      get { return (SalesTransaction)bindingSource1.Current; }
    }

    public User CurrentLoggedUser { get; internal set; }

    // Form data
    private DateTime loadedFrom = new DateTime(2100, 1, 1);
    /// <summary>
    /// All loaded rows lie between loadedFrom and the starting bound in 2100; each load adds an
    /// older, non-overlapping window to this list, which stays bound to the grid.
    /// </summary>
    List<SalesTransaction> loadedSalesTransactions = new List<SalesTransaction>();

    private void SalesTransactionSearchForm_Load(object sender, EventArgs e)
    {
      // Init
      standardPrinterBL = new StandardPrinterBL(draviNixContext);
      salesTransactionBL = new SalesTransactionBL(draviNixContext, "we don't need the version in this context");
      salesTransactionBL.CurrentLoggedUser = CurrentLoggedUser;

      // Setup Finder
      var finderFormController = new EntryFormController();
      finderFormController.SelectedBindingSource = bindingSource1;
      finderFormController.AssociatedToolBar = baseRibbon1;
      finderFormController.ParentForm = this;

      // All three handlers return false for creating, modifying and deleting; the designer also
      // makes the grid view not editable.
      finderFormController.Creating += () => { return false; };
      finderFormController.Modifying += () => { return false; };
      finderFormController.Deleting += () => { return false; };
      finderFormController.Initialise();

      // Setup ribbon
      var currentDate = DateTime.Today.AddDays(-7);
      // The first window runs from midnight seven days ago up to the 2100 bound, and loadedFrom
      // then moves to that midnight.
      LoadData(currentDate);

      // The binding is set once; later loads append to this same list and refresh the view.
      bindingSource1.DataSource = loadedSalesTransactions;

      baseRibbon1.AddGroup("Verkoop", new List<BarItemDefinition>{
        new BarItemDefinition ("Herdruk", doRePrint, "Print"),
        new BarItemDefinition ("Schrappen", doCounterbook, "Delete"),
        new BarItemDefinition ("Factuur", doInvoice, "Invoice")
      });

      baseRibbon1.AddGroup("Inladen", new List<BarItemDefinition>{
        new BarItemDefinition ("1 week", doOneWeek, "Show"),
        new BarItemDefinition ("1 maand", doOneMonth, "Show")
      });

    }

    private void doInvoice(object sender, ItemClickEventArgs e)
    {
      Invoice(currentSalesTransaction.SalesTicketNumber, draviNixMasterContext, salesTransactionBL.CurrentLoggedUser);
    }

    /// <summary>
    /// Makes the invoice of the till's sale with this ticket number, or shows it when it is
    /// already invoiced; the sale screen's invoice actions do the same.
    /// </summary>
    internal static void Invoice(int SalesTicketNumber, DraviNixMasterContext draviNixMasterContext, User CurrentLoggedUser)
    {
      // The sale is looked up again by ticket number together with the active profile's PosGuid,
      // not taken from the grid row.
      var sourceTransaction = BL.SalesTransactionBL.GetSalesTransactionByNumber(SalesTicketNumber, BL.Settings.ActiveProfile.PosGuid.Value, draviNixMasterContext);

      // Is this already invoiced
      if (sourceTransaction.SalesInvoiceId.HasValue)
      {
        // An already invoiced sale only gets a preview of its existing invoice report and never
        // reaches the wizard.
        var report = BL.SalesInvoiceBL.LoadReport(sourceTransaction.SalesInvoiceId.Value, null, true);

        Helper.ShowRibbonPreview(report);
        return;
      }

      // Is this invoicable
      var salesTransactionValidationText = "";
      // AllowToInvoiceSalesTransaction fills the validation text through the out parameter, and
      // that text becomes the error message.
      if (!BL.SalesInvoiceBL.AllowToInvoiceSalesTransaction(sourceTransaction, out salesTransactionValidationText))
      {
        MessageBox.Show(salesTransactionValidationText, "Verkoop kan niet worden gefactureerd", MessageBoxButtons.OK, MessageBoxIcon.Error);
        return;
      }

      var salesInvoiceWizardForm = new SalesInvoiceWizardForm(draviNixMasterContext, CurrentLoggedUser);
      var loadResult = salesInvoiceWizardForm.LoadSalesTransaction(sourceTransaction);

      // The wizard is shown only when LoadSalesTransaction returns true.
      if (loadResult)
        salesInvoiceWizardForm.ShowDialog();
    }

    private void doCounterbook(object sender, ItemClickEventArgs e)
    {
      salesTransactionBL.SalesTransaction = currentSalesTransaction;
      var counterbookResult = salesTransactionBL.TryCounterBookSalesTransaction(currentSalesTransaction.SalesTicketNumber.ToString(), false);
      if (counterbookResult.HasErrors)
        MessageBox.Show(counterbookResult.Message);
      else
      {
        // On success only the in-memory row is marked Deleted, and resetting the current item
        // makes the grid show the new state.
        currentSalesTransaction.SalesTransactionStateCOID = (int)SalesTransactionStates.Deleted;
        bindingSource1.ResetCurrentItem();
      }
    }

    private void doRePrint(object sender, ItemClickEventArgs e)
    {
      salesTransactionBL.SalesTransaction = currentSalesTransaction;
      salesTransactionBL.RePrintTicket(draviNixContext);
    }

    private void doOneWeek(object sender, ItemClickEventArgs e)
    {
      // The step is taken from the oldest loaded bound, not from today: after the first load, one
      // click fetches the window from fourteen to seven days ago.
      LoadData(loadedFrom.AddDays(-7));
    }

    private void doOneMonth(object sender, ItemClickEventArgs e)
    {
      LoadData(loadedFrom.AddMonths(-1));
    }

    /// <summary>
    /// Fetches the half-open window from loadFrom up to the current loadedFrom, recalculates each
    /// new row through the shared BL, and appends the rows.
    /// </summary>
    private void LoadData(DateTime loadFrom)
    {
      // Retrieve new records
      var newRecords = BL.SalesTransactionBL.SalesTransactionQuery(draviNixContext)
        .Where(x => x.TransactionDateTime >= loadFrom && x.TransactionDateTime < loadedFrom)
        .ToList();

      // Recalculate
      newRecords.ForEach(x =>
      {
        salesTransactionBL.SalesTransaction = x;
        salesTransactionBL.Recalculate();
      });

      // Display new records
      loadedSalesTransactions.AddRange(newRecords);

      // The bound moves only after the rows are appended, so the next window starts exactly where
      // this one ended.
      this.loadedFrom = loadFrom;

      gridView1.RefreshData();
    }

    /// <summary>
    /// The selected sale is preprocessed and reprocessed before PrintToBitmap, so the ticket image
    /// shows the processed state; this also leaves the shared BL pointing at the selection.
    /// </summary>
    private void bindingSource1_CurrentChanged(object sender, EventArgs e)
    {
      // Preprocess SalesTransaction
      BL.SalesTransactionBL.PreprocessSalesTransactionForPrint(currentSalesTransaction);

      salesTransactionBL.SalesTransaction = currentSalesTransaction;

      salesTransactionBL.ReProcesSalesTransaction(false);

      pictureEdit1.Image = standardPrinterBL.PrintToBitmap(currentSalesTransaction);
    }
  }
}
