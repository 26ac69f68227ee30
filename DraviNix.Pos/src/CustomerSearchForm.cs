/*
 * Customer maintenance form that lists companies from Company.Cache in a read-only grid, edits the
 * current one on a detail tab and can return it to a caller as a dialog result. A constructor
 * picks the mode, either a text filter or one preselected company. The Load handler then wires an
 * EntryFormController to the ribbon, grid, tabs, binding source and editors, and LoadData binds
 * the filtered list. Everything shares bindingSource1, whose current item is SelectedCustomer.
 * Moving the current row or opening the detail tab reloads that company and its history from a new
 * DraviNixMasterContext. The controller's create, save, delete, cancel and refresh events write
 * through short-lived contexts and patch the bound list in place.
 */
namespace DraviNix.Pos
{
    using DevExpress.XtraBars;
    using DevExpress.XtraTab;
    using DraviNix.BL;
    using DraviNix.GenericData;
    using DraviNix.MasterData;
    using DraviNix.Winforms;
    using DraviNix.Winforms.Forms;
    using System;
    using System.Collections.Generic;
    using System.Data.Entity;
    using System.Linq;
    using System.Windows.Forms;

    /// <summary>
    /// Customer list and detail editor that doubles as a picker: the caller opens it as a dialog
    /// and reads SelectedCustomer once DialogResult is OK.
    /// </summary>
    public class CustomerSearchForm : BaseForm
    {
        /// <summary>
        /// Lowercased search text used by LoadData, where null means no filtering. The status label
        /// handlers overwrite it before reloading.
        /// </summary>
        private string _initialFilter;

        /// <summary>
        /// Set only by the second constructor. While it is non-null, LoadData ignores
        /// _initialFilter and lists just the company with this CompanyId.
        /// </summary>
        private Company _selectedCustomer;

        private DraviNix.Winforms.User_Controls.BaseRibbon baseRibbon1;
        private DraviNix.Winforms.Controls.TabControl tabControl1;
        private DevExpress.XtraTab.XtraTabPage xtraTabPageOverview;
        private DraviNix.Winforms.Controls.BaseGridControl baseGridControl1;
        /// <summary>
        /// The one binding source shared by the overview grid, the detail editors and the
        /// controller. Its Current item is what every handler treats as SelectedCustomer.
        /// </summary>
        private System.Windows.Forms.BindingSource bindingSource1;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView1;
        private DevExpress.XtraGrid.Columns.GridColumn colCompanyId;
        private DevExpress.XtraGrid.Columns.GridColumn colName;
        private DevExpress.XtraGrid.Columns.GridColumn colName2;
        private DevExpress.XtraGrid.Columns.GridColumn colAddress;
        private DevExpress.XtraGrid.Columns.GridColumn colAddress2;
        private DevExpress.XtraGrid.Columns.GridColumn colZip;
        private DevExpress.XtraGrid.Columns.GridColumn colCity;
        private DevExpress.XtraGrid.Columns.GridColumn colCountry;
        private DevExpress.XtraGrid.Columns.GridColumn colPhone;
        private DevExpress.XtraGrid.Columns.GridColumn colFax;
        private DevExpress.XtraGrid.Columns.GridColumn colEmail;
        private DevExpress.XtraGrid.Columns.GridColumn colEmailInvoicing;
        private DevExpress.XtraGrid.Columns.GridColumn colVatNumber;
        private DevExpress.XtraGrid.Columns.GridColumn colWebSite;
        private DevExpress.XtraGrid.Columns.GridColumn colContactName;
        private DevExpress.XtraGrid.Columns.GridColumn colIsCustomer;
        private DevExpress.XtraGrid.Columns.GridColumn colDefaultSalesDiscount;
        private DevExpress.XtraGrid.Columns.GridColumn colAllowDebtSales;
        private DevExpress.XtraTab.XtraTabPage xtraTabPageCustomer;
        private DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider dxErrorProvider1;
        private DevExpress.XtraLayout.LayoutControl layoutControl1;
        private DraviNix.Winforms.Controls.BaseGridControl baseGridControlHistory;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView2;
        private DevExpress.XtraEditors.TextEdit phoneTextEdit;
        private DevExpress.XtraEditors.TextEdit emailInvoicingTextEdit;
        private DevExpress.XtraEditors.TextEdit emailTextEdit;
        private DevExpress.XtraEditors.TextEdit contactNameTextEdit;
        private DevExpress.XtraEditors.TextEdit vatNumberTextEdit;
        private DevExpress.XtraEditors.TextEdit cityTextEdit;
        private DevExpress.XtraEditors.TextEdit zipTextEdit;
        private DevExpress.XtraEditors.TextEdit address2TextEdit;
        private DevExpress.XtraEditors.TextEdit addressTextEdit;
        private DevExpress.XtraEditors.TextEdit name2TextEdit;
        private DevExpress.XtraEditors.TextEdit nameTextEdit;
        private DevExpress.XtraLayout.LayoutControlGroup Root;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem1;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup1;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem4;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem6;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem7;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem5;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem2;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem3;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup2;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem9;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem12;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem11;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem10;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem8;
        /// <summary>
        /// The history grid starts bound to this source, but bindingSource1_CurrentChanged replaces
        /// the grid's DataSource with the customer's CompanyHistories list or with null.
        /// </summary>
        private System.Windows.Forms.BindingSource companyHistoryBindingSource;
        private DevExpress.XtraGrid.Columns.GridColumn colDateTime;
        private DevExpress.XtraGrid.Columns.GridColumn colDebit;
        private DevExpress.XtraGrid.Columns.GridColumn colCredit;
        private DevExpress.XtraGrid.Columns.GridColumn colBalance;
        private DevExpress.XtraGrid.Columns.GridColumn colSalesTransactionId;
        private DevExpress.XtraGrid.Columns.GridColumn colSalesTransaction;
        private DevExpress.XtraGrid.Columns.GridColumn colSalesInvoiceId;
        private DevExpress.XtraGrid.Columns.GridColumn colSalesInvoice;
        private DevExpress.XtraGrid.Columns.GridColumn colPaymentMethodId;
        private DevExpress.XtraGrid.Columns.GridColumn colPaymentMethod;
        private DevExpress.XtraGrid.Columns.GridColumn colComment;
        private DevExpress.XtraGrid.Columns.GridColumn colCheckOff;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup3;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
        private DevExpress.XtraGrid.Columns.GridColumn colDebtLimit;
        private DevExpress.XtraGrid.Columns.GridColumn colOutstandingDebtAmount;
        private DevExpress.XtraEditors.SpinEdit outstandingDebtAmountSpinEdit;
        private DevExpress.XtraEditors.SpinEdit debtLimitSpinEdit;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem14;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem15;
        private DevExpress.XtraEditors.CheckEdit makeCollectSalesInvoiceCheckEdit;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem16;
        private DevExpress.XtraEditors.CheckEdit allowDebtSalesCheckEdit;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem17;
        /// <summary>
        /// Holds the components created with it, including both binding sources and
        /// dxErrorProvider1, and is disposed in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// With no argument the filter stays null, and LoadData lists every active cached company.
        /// </summary>
        public CustomerSearchForm(string InitialFilter = null)
        {
            InitializeComponent();
            // The filter is lowercased once here. LoadData lowercases Name and City before
            // comparing, but matches Address, Phone and VatNumber as stored, so those three only
            // match where the stored text is already lowercase.
            _initialFilter = InitialFilter?.ToLower();
        }

        /// <summary>
        /// The grid then shows the cache's instance with the same CompanyId, not the object passed
        /// in. The Load handler opens the detail tab when exactly that one entry is found.
        /// </summary>
        public CustomerSearchForm(Company SelectedCustomer)
        {
            InitializeComponent();
            _selectedCustomer = SelectedCustomer;
        }

        public Company SelectedCustomer
        {
            get
            {
                // This is the binding source's current item, which is null when the list is empty.
                return (Company)bindingSource1.Current;
            }
        }

        /// <summary>
        /// Runs once when the form is shown, in this order: controller wiring, Initialise, the data
        /// load, then the extra ribbon group.
        /// </summary>
        private void CustomerSearchForm_Load(object sender, EventArgs e)
        {
            // The controller must exist before LoadData runs. Assigning bindingSource1.DataSource
            // raises CurrentChanged, and that handler reads entryFormController.CurrentFormState.
            entryFormController = new EntryFormController();
            entryFormController.AssociatedToolBar = baseRibbon1;
            entryFormController.ErrorProvider = dxErrorProvider1;
            entryFormController.ParentForm = this;
            entryFormController.RelatedGridView = gridView1;
            entryFormController.RelatedTabControl = tabControl1;
            entryFormController.RelatedTabPageForDetail = xtraTabPageCustomer;
            entryFormController.SelectedBindingSource = bindingSource1;
            // The controller calls these handlers for its create, save, delete, cancel, refresh
            // and modify actions. Saving runs before Save.
            entryFormController.Create += new ActionEvent(EntryFormController_Create);
            entryFormController.Saving += new EntryFormController.BeforeActionDelegate(EntryFormController_Saving);
            entryFormController.Save += new ActionResultEvent(EntryFormController_Save);
            entryFormController.Delete += new ActionEvent(EntryFormController_Delete);
            entryFormController.Cancel += new ActionEvent(EntryFormController_Cancel);
            entryFormController.Refresh += new ActionEvent(EntryFormController_Refresh);
            entryFormController.Modify += EntryFormController_Modify;
            // Each AddControl pairs an editor with a Company property name and the controller
            // states in which it may be edited.
            entryFormController.AddControl(nameTextEdit, "Name", EntryFormController.EditStates.CreateAndModify);
            entryFormController.AddControl(name2TextEdit, "Name2", EntryFormController.EditStates.CreateAndModify);
            entryFormController.AddControl(addressTextEdit, "Address", EntryFormController.EditStates.CreateAndModify);
            entryFormController.AddControl(address2TextEdit, "Address2", EntryFormController.EditStates.CreateAndModify);
            entryFormController.AddControl(zipTextEdit, "Zip", EntryFormController.EditStates.CreateAndModify);
            entryFormController.AddControl(cityTextEdit, "City", EntryFormController.EditStates.CreateAndModify);
            entryFormController.AddControl(contactNameTextEdit, "ContactName", EntryFormController.EditStates.CreateAndModify);
            entryFormController.AddControl(vatNumberTextEdit, "Vatnumber", EntryFormController.EditStates.CreateAndModify);
            entryFormController.AddControl(phoneTextEdit, "Phone", EntryFormController.EditStates.CreateAndModify);
            entryFormController.AddControl(emailTextEdit, "Email", EntryFormController.EditStates.CreateAndModify);
            entryFormController.AddControl(emailInvoicingTextEdit, "EmailInvoicing", EntryFormController.EditStates.CreateAndModify);
            entryFormController.AddControl(debtLimitSpinEdit, "DebtLimit", EntryFormController.EditStates.CreateAndModify);
            entryFormController.AddControl(makeCollectSalesInvoiceCheckEdit, "MakeCollectSalesInvoice", EntryFormController.EditStates.CreateAndModify);
            // Outstanding debt can only be edited on an existing customer, not when creating one.
            entryFormController.AddControl(outstandingDebtAmountSpinEdit, "OutstandingDebtAmount", EntryFormController.EditStates.ModifyOnly);
            entryFormController.AddControl(allowDebtSalesCheckEdit, "AllowDebtSales", EntryFormController.EditStates.CreateAndModify);
            entryFormController.Initialise();
            LoadData();
            // Adds a group with one button whose handler, doSelectCustomer, ends the dialog with
            // OK. Both form-state arguments are empty nullable values.
            baseRibbon1.AddGroup("Klant", new List<Winforms.User_Controls.BarItemDefinition>
            {
              new Winforms.User_Controls.BarItemDefinition("Selecteer", doSelectCustomer, "Show", null, new EntryFormController.FormStates?(), new EntryFormController.FormStates?())
            });

            // A single result, as from the SelectedCustomer constructor or a narrow filter, opens
            // straight on the detail tab.
            if (mainEntities.Count() == 1)
                tabControl1.SelectedTabPage = xtraTabPageCustomer;

        }

        /// <summary>
        /// The list behind bindingSource1. LoadData replaces it, and Create appends to it directly.
        /// If the filter query throws, it keeps its previous value, which is null on the first
        /// load.
        /// </summary>
        private List<Company> mainEntities;

        /// <summary>
        /// Created in the Load handler. The handlers that read CurrentFormState depend on it being
        /// set before any data is bound.
        /// </summary>
        private EntryFormController entryFormController;

        /// <summary>
        /// Entering modify mode first reloads the current row, so edits start from the database
        /// values and not from the cached copy.
        /// </summary>
        private void EntryFormController_Modify()
        {
            refreshSelectedCustomer();
        }

        private void doSelectCustomer(object sender, ItemClickEventArgs e)
        {
            // Setting DialogResult on a modal form closes it. The caller then reads
            // SelectedCustomer, which is the current grid row.
            DialogResult = System.Windows.Forms.DialogResult.OK;
        }

        private Type mainEntityType = typeof(Company);

        /// <summary>
        /// Called on Load, after a controller refresh and from the status label. Each call rebuilds
        /// mainEntities and rebinds it.
        /// </summary>
        private void LoadData()
        {
            List<Company> cachedEntities = Company.Cache.ActiveEntities;
            if (_selectedCustomer == null)
            {
                // The status bar shows the lowercased filter. Clicking the label clears the filter
                // and reloads.
                toolStripStatusLabel1.Text = "Active filter: " + _initialFilter;

                // Example: with filter "gent", a company named "Bakkerij Gent" matches through the
                // lowercased Name, and City "GENT" matches through the lowercased City. Address
                // "Gentstraat" matches only through the case-sensitive Address check, which fails
                // here.
                try
                {
                    // Filtering runs in memory over Company.Cache's undeleted companies. A null
                    // filter keeps every one. An empty filter also keeps every company with a non-null
                    // Name, because Contains("") is true.
                    mainEntities = cachedEntities.Where(x => _initialFilter == null ||
                                        ((x.Name?.ToLower().Contains(_initialFilter) ?? false) ||
                                        (x.Address?.Contains(_initialFilter) ?? false) ||
                                        (x.Phone?.Contains(_initialFilter) ?? false) ||
                                        (x.City?.ToLower().Contains(_initialFilter) ?? false) ||
                                        (x.VatNumber?.Contains(_initialFilter) ?? false))).ToList();
                }
                catch (Exception ex)
                {
                    // Any exception from the filter query ends up here. The message is shown and
                    // the method goes on to bind the old mainEntities.
                    MessageBox.Show("De server met de klantendatabase is niet bereikbaar");
                }

            }
            else
            {
                // When opened with a customer, the list holds just that company, matched by
                // CompanyId. It can therefore be empty if the cache no longer has it.
                mainEntities = cachedEntities.Where(x => x.CompanyId == _selectedCustomer.CompanyId).ToList();
            }

            // Binding the list feeds the grid and every bound detail editor through
            // bindingSource1.
            bindingSource1.DataSource = mainEntities;
        }

        private void EntryFormController_Refresh()
        {
            // The cache is reset first. Otherwise LoadData would filter the old cached list again.
            Company.Cache.Reset();
            // After the reset, Company.Cache.ActiveEntities is read again inside LoadData.
            LoadData();
        }

        private void EntryFormController_Cancel()
        {
            // A new customer was only added to the binding list, so cancelling removes it. An
            // existing one is rebound so the editors and grid show its values again.
            if (entryFormController.CurrentFormState == EntryFormController.FormStates.Creating)
            {
                bindingSource1.RemoveCurrent();
            }
            else
            {
                bindingSource1.ResetCurrentItem();
                // The grid is redrawn so the row shows the values that were rebound from the item.
                gridView1.RefreshData();
            }
        }

        /// <summary>
        /// The database delete comes first. If CompanyBL.Delete throws, the removal from the list
        /// below never runs and the row stays.
        /// </summary>
        private void EntryFormController_Delete()
        {
            using (DraviNixMasterContext dbContext = new DraviNixMasterContext())
            {
                BL.CompanyBL.Delete(SelectedCustomer, dbContext);
            }

            // The in-memory list is updated by hand so the grid drops the row without a reload.
            bindingSource1.Remove(SelectedCustomer);
            gridView1.RefreshData();
        }

        /// <summary>
        /// Runs after Saving has approved the customer. The returned result stays error-free unless
        /// SaveChangesExtended reports errors, in which case it carries that message.
        /// </summary>
        private DraviNix.Winforms.FormActionResult EntryFormController_Save()
        {
            DraviNix.Winforms.FormActionResult returnValue = new DraviNix.Winforms.FormActionResult();
            // SerializeJSONData runs before the entity is attached to the context, so the
            // serialized data is part of what SaveChangesExtended writes.
            SelectedCustomer.SerializeJSONData();

            using (DraviNixMasterContext dbContext = new DraviNixMasterContext())
            {
                // The entity comes from the cache or an earlier context, so it is detached.
                // Setting its state picks the statement: Added gives an insert and Modified gives
                // an update of all columns.
                if (entryFormController.CurrentFormState == EntryFormController.FormStates.Creating)
                    dbContext.Entry(SelectedCustomer).State = EntityState.Added;
                else
                    dbContext.Entry(SelectedCustomer).State = EntityState.Modified;

                // The context gets the entity as well, and its result exposes HasErrors and
                // Message.
                var result = dbContext.SaveChangesExtended(SelectedCustomer);

                if (result.HasErrors)
                {
                    returnValue.SetError(result.Message);
                }
            }

            // This rebinds the editors to the current item so they show the values after saving.
            bindingSource1.ResetCurrentItem();

            return returnValue;
        }

        private bool EntryFormController_Saving()
        {
            bool returnValue = true;

            // Returning false stops the controller before Save runs, so a customer that fails
            // validation is never written.
            ActionResult result = BL.CompanyBL.Validate(SelectedCustomer);

            if (result.HasErrors)
            {
                // The messages go to the controller, which was given dxErrorProvider1 in the Load
                // handler.
                entryFormController.SetError(result.ErrorMessages);
                returnValue = false;
            }

            return returnValue;
        }

        /// <summary>
        /// Builds an unsaved customer from CompanyBL.New and makes it the current row so the
        /// controller's create state applies to it.
        /// </summary>
        private void EntryFormController_Create()
        {
            Company customer = BL.CompanyBL.New();
            // New companies made on this form are always marked as customers.
            customer.IsCustomer = true;
            customer.CompanyHistories = new List<CompanyHistory>();
            mainEntities.Add(customer);
            // Adding to the underlying List raises no list-change notification, so the grid is
            // refreshed by hand before the position moves.
            gridView1.RefreshData();
            // Moving Position to the new item raises CurrentChanged. That handler sees Create
            // state, clears the history grid and sets the "new customer" tab caption.
            bindingSource1.Position = bindingSource1.IndexOf(customer);
        }

        /// <summary>
        /// Keeps the detail tab caption and the history grid in step with whichever company is
        /// current.
        /// </summary>
        private void bindingSource1_CurrentChanged(object sender, EventArgs e)
        {
            // Deleting the last customer of the list leaves no current customer.
            if (SelectedCustomer == null) return;

            // CompanyId 0 marks an unsaved new customer, which cannot be reloaded from the
            // database. A reload only happens while browsing with the detail tab visible.
            if (entryFormController.CurrentFormState == EntryFormController.FormStates.Viewing && tabControl1.SelectedTabPage == xtraTabPageCustomer && SelectedCustomer.CompanyId != 0)
            {
                refreshSelectedCustomer();
            }

            if (entryFormController.CurrentFormState == EntryFormController.FormStates.Creating)
            {
                baseGridControlHistory.DataSource = null;
                // The caption text is looked up in TextBL by key, with a Dutch default passed
                // along.
                xtraTabPageCustomer.Text = DraviNix.BL.TextBL.GetText("NewCustomer", "Nieuwe klant");
            }
            else
            {
                // History is loaded lazily, only for entries whose CompanyHistories is still null.
                // Customers created here get an empty list in EntryFormController_Create, so no
                // query runs for them.
                if (SelectedCustomer.CompanyHistories == null)
                {
                    using (DraviNixMasterContext dbContext = new DraviNixMasterContext())
                    {
                        // The list is stored on the Company object, so returning to this row
                        // reuses it without another query until the item is replaced.
                        SelectedCustomer.CompanyHistories = dbContext.CompanyHistories.Where(x => x.CompanyId == SelectedCustomer.CompanyId).ToList();
                    }
                }

                baseGridControlHistory.DataSource = SelectedCustomer.CompanyHistories;
                // For an existing customer, the tab caption is the company's ToString().
                xtraTabPageCustomer.Text = SelectedCustomer.ToString();
            }
        }

        /// <summary>
        /// Called on modify, from CurrentChanged while viewing the detail tab, and when the detail
        /// tab is selected. If the company no longer exists, FirstOrDefault yields null and that
        /// null becomes the row. The new object comes from a fresh context, so later edits touch it
        /// and not the Company.Cache instance.
        /// </summary>
        private void refreshSelectedCustomer()
        {
            using (DraviNixMasterContext dbContext = new DraviNixMasterContext())
            {
                // This swaps the list item for a fresh database copy with CompanyHistories eagerly
                // loaded. Edits made elsewhere show up, and the history grid does not need a
                // second query.
                bindingSource1[bindingSource1.Position] = dbContext.Companies.Include("CompanyHistories").Where(x => x.CompanyId == SelectedCustomer.CompanyId).FirstOrDefault();
            }
        }

        private void toolStripStatusLabel1_Click(object sender, EventArgs e)
        {
            // An empty filter keeps every company with a Name. A null filter, as set in the next
            // handler, keeps all companies.
            _initialFilter = "";
            LoadData();
        }

        /// <summary>
        /// This is the handler InitializeComponent attaches to the status label. When the form was
        /// opened with a customer, _selectedCustomer is still set, so LoadData keeps showing only
        /// that company.
        /// </summary>
        private void toolStripStatusLabel1_Click_1(object sender, EventArgs e)
        {
            _initialFilter = null;
            LoadData();
        }

        private void tabControl1_SelectedPageChanged(object sender, TabPageChangedEventArgs e)
        {
            // This is true for an unsaved new customer. That record is kept as it is instead of
            // being refetched.
            bool focusTabPageCustomer = SelectedCustomer?.CompanyId == 0;

            // Selecting the overview tab triggers no reload.
            if (tabControl1.SelectedTabPage == xtraTabPageCustomer && !focusTabPageCustomer)
                refreshSelectedCustomer();
        }

        private void vatNumberTextEdit_EditValueChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Runs after the editor validates, when the binding has already written the text to
        /// SelectedCustomer.VatNumber. Example: "BE0123" here and "be0123" on another cached
        /// company with a different CompanyId raise the warning.
        /// </summary>
        private void vatNumberTextEdit_Validated(object sender, EventArgs e)
        {
            // Empty VAT numbers are never checked for duplicates, nor is an empty list.
            if (string.IsNullOrEmpty(SelectedCustomer?.VatNumber))
                return;

            // The comparison ignores case and skips the customer itself by CompanyId. It searches
            // only the cached companies, so unsaved or uncached ones are not seen.
            Company company = DraviNix.MasterData.Company.Cache.Entities.FirstOrDefault(x => !string.IsNullOrEmpty(x.VatNumber) && x.VatNumber.ToLower() == SelectedCustomer.VatNumber.ToLower() && x.CompanyId != SelectedCustomer.CompanyId);
            if (company != null)
            {
                // This only warns; saving is still allowed.
                MessageBox.Show(BL.TextBL.GetText("VatCodeAlreadyExists", "Er bestaat al een klant met dit Btw nummer: \r\n{0}", company.DisplayName));

            }
        }

        /// <summary>
        /// The container is disposed before the base form disposes its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds two tab pages. The overview page holds a read-only grid of twenty Company columns
        /// on bindingSource1, and the form opens on it. The detail page holds a layout whose text,
        /// spin and debt-sales editors bind EditValue to bindingSource1, plus a history grid with
        /// footer sums of Debit, Credit and Balance. It also attaches the Load, CurrentChanged,
        /// tab-change, VAT and status-label handlers.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            baseRibbon1 = new DraviNix.Winforms.User_Controls.BaseRibbon();
            tabControl1 = new DraviNix.Winforms.Controls.TabControl();
            xtraTabPageOverview = new DevExpress.XtraTab.XtraTabPage();
            baseGridControl1 = new DraviNix.Winforms.Controls.BaseGridControl();
            bindingSource1 = new System.Windows.Forms.BindingSource(components);
            gridView1 = new DevExpress.XtraGrid.Views.Grid.GridView();
            colCompanyId = new DevExpress.XtraGrid.Columns.GridColumn();
            colName = new DevExpress.XtraGrid.Columns.GridColumn();
            colName2 = new DevExpress.XtraGrid.Columns.GridColumn();
            colAddress = new DevExpress.XtraGrid.Columns.GridColumn();
            colAddress2 = new DevExpress.XtraGrid.Columns.GridColumn();
            colZip = new DevExpress.XtraGrid.Columns.GridColumn();
            colCity = new DevExpress.XtraGrid.Columns.GridColumn();
            colCountry = new DevExpress.XtraGrid.Columns.GridColumn();
            colPhone = new DevExpress.XtraGrid.Columns.GridColumn();
            colFax = new DevExpress.XtraGrid.Columns.GridColumn();
            colEmail = new DevExpress.XtraGrid.Columns.GridColumn();
            colEmailInvoicing = new DevExpress.XtraGrid.Columns.GridColumn();
            colVatNumber = new DevExpress.XtraGrid.Columns.GridColumn();
            colWebSite = new DevExpress.XtraGrid.Columns.GridColumn();
            colContactName = new DevExpress.XtraGrid.Columns.GridColumn();
            colIsCustomer = new DevExpress.XtraGrid.Columns.GridColumn();
            colDefaultSalesDiscount = new DevExpress.XtraGrid.Columns.GridColumn();
            colAllowDebtSales = new DevExpress.XtraGrid.Columns.GridColumn();
            colDebtLimit = new DevExpress.XtraGrid.Columns.GridColumn();
            colOutstandingDebtAmount = new DevExpress.XtraGrid.Columns.GridColumn();
            xtraTabPageCustomer = new DevExpress.XtraTab.XtraTabPage();
            layoutControl1 = new DevExpress.XtraLayout.LayoutControl();
            makeCollectSalesInvoiceCheckEdit = new DevExpress.XtraEditors.CheckEdit();
            outstandingDebtAmountSpinEdit = new DevExpress.XtraEditors.SpinEdit();
            debtLimitSpinEdit = new DevExpress.XtraEditors.SpinEdit();
            baseGridControlHistory = new DraviNix.Winforms.Controls.BaseGridControl();
            companyHistoryBindingSource = new System.Windows.Forms.BindingSource(components);
            gridView2 = new DevExpress.XtraGrid.Views.Grid.GridView();
            colDateTime = new DevExpress.XtraGrid.Columns.GridColumn();
            colDebit = new DevExpress.XtraGrid.Columns.GridColumn();
            colCredit = new DevExpress.XtraGrid.Columns.GridColumn();
            colBalance = new DevExpress.XtraGrid.Columns.GridColumn();
            colSalesTransactionId = new DevExpress.XtraGrid.Columns.GridColumn();
            colSalesTransaction = new DevExpress.XtraGrid.Columns.GridColumn();
            colSalesInvoiceId = new DevExpress.XtraGrid.Columns.GridColumn();
            colSalesInvoice = new DevExpress.XtraGrid.Columns.GridColumn();
            colPaymentMethodId = new DevExpress.XtraGrid.Columns.GridColumn();
            colPaymentMethod = new DevExpress.XtraGrid.Columns.GridColumn();
            colComment = new DevExpress.XtraGrid.Columns.GridColumn();
            colCheckOff = new DevExpress.XtraGrid.Columns.GridColumn();
            phoneTextEdit = new DevExpress.XtraEditors.TextEdit();
            emailInvoicingTextEdit = new DevExpress.XtraEditors.TextEdit();
            emailTextEdit = new DevExpress.XtraEditors.TextEdit();
            contactNameTextEdit = new DevExpress.XtraEditors.TextEdit();
            vatNumberTextEdit = new DevExpress.XtraEditors.TextEdit();
            cityTextEdit = new DevExpress.XtraEditors.TextEdit();
            zipTextEdit = new DevExpress.XtraEditors.TextEdit();
            address2TextEdit = new DevExpress.XtraEditors.TextEdit();
            addressTextEdit = new DevExpress.XtraEditors.TextEdit();
            name2TextEdit = new DevExpress.XtraEditors.TextEdit();
            nameTextEdit = new DevExpress.XtraEditors.TextEdit();
            Root = new DevExpress.XtraLayout.LayoutControlGroup();
            layoutControlGroup1 = new DevExpress.XtraLayout.LayoutControlGroup();
            layoutControlItem4 = new DevExpress.XtraLayout.LayoutControlItem();
            layoutControlItem6 = new DevExpress.XtraLayout.LayoutControlItem();
            layoutControlItem7 = new DevExpress.XtraLayout.LayoutControlItem();
            layoutControlItem5 = new DevExpress.XtraLayout.LayoutControlItem();
            layoutControlItem2 = new DevExpress.XtraLayout.LayoutControlItem();
            layoutControlItem3 = new DevExpress.XtraLayout.LayoutControlItem();
            layoutControlItem14 = new DevExpress.XtraLayout.LayoutControlItem();
            layoutControlItem15 = new DevExpress.XtraLayout.LayoutControlItem();
            layoutControlGroup2 = new DevExpress.XtraLayout.LayoutControlGroup();
            layoutControlItem9 = new DevExpress.XtraLayout.LayoutControlItem();
            layoutControlItem12 = new DevExpress.XtraLayout.LayoutControlItem();
            layoutControlItem11 = new DevExpress.XtraLayout.LayoutControlItem();
            layoutControlItem10 = new DevExpress.XtraLayout.LayoutControlItem();
            layoutControlItem8 = new DevExpress.XtraLayout.LayoutControlItem();
            layoutControlItem16 = new DevExpress.XtraLayout.LayoutControlItem();
            layoutControlGroup3 = new DevExpress.XtraLayout.LayoutControlGroup();
            layoutControlItem1 = new DevExpress.XtraLayout.LayoutControlItem();
            dxErrorProvider1 = new DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider(components);
            statusStrip1 = new System.Windows.Forms.StatusStrip();
            toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            allowDebtSalesCheckEdit = new DevExpress.XtraEditors.CheckEdit();
            layoutControlItem17 = new DevExpress.XtraLayout.LayoutControlItem();
            ((System.ComponentModel.ISupportInitialize)(tabControl1)).BeginInit();
            tabControl1.SuspendLayout();
            xtraTabPageOverview.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(baseGridControl1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(bindingSource1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(gridView1)).BeginInit();
            xtraTabPageCustomer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(layoutControl1)).BeginInit();
            layoutControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(makeCollectSalesInvoiceCheckEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(outstandingDebtAmountSpinEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(debtLimitSpinEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(baseGridControlHistory)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(companyHistoryBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(gridView2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(phoneTextEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(emailInvoicingTextEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(emailTextEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(contactNameTextEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(vatNumberTextEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(cityTextEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(zipTextEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(address2TextEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(addressTextEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(name2TextEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(nameTextEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(Root)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlGroup1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem6)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem7)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem14)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem15)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlGroup2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem9)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem12)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem11)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem10)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem8)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem16)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlGroup3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(dxErrorProvider1)).BeginInit();
            statusStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(allowDebtSalesCheckEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem17)).BeginInit();
            SuspendLayout();
            // 
            // baseRibbon1
            // 
            baseRibbon1.AllowIncrementalSearch = false;
            baseRibbon1.CancelButtonVisible = DevExpress.XtraBars.BarItemVisibility.Always;
            baseRibbon1.CRUDGroupVisible = true;
            baseRibbon1.CurrentFormState = EntryFormController.FormStates.Viewing;
            baseRibbon1.DeleteButtonVisible = DevExpress.XtraBars.BarItemVisibility.Always;
            baseRibbon1.Dock = System.Windows.Forms.DockStyle.Top;
            baseRibbon1.EditButtonVisible = DevExpress.XtraBars.BarItemVisibility.Always;
            baseRibbon1.HelpUrl = null;
            baseRibbon1.ImportExportVisible = false;
            baseRibbon1.Location = new System.Drawing.Point(0, 0);
            baseRibbon1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            baseRibbon1.Name = "baseRibbon1";
            baseRibbon1.NavigationGroupVisible = true;
            baseRibbon1.NewButtonVisible = DevExpress.XtraBars.BarItemVisibility.Always;
            baseRibbon1.PreviewUserReportVisible = DevExpress.XtraBars.BarItemVisibility.Always;
            baseRibbon1.PrintPreviewVisible = true;
            baseRibbon1.RefreshButtonVisible = DevExpress.XtraBars.BarItemVisibility.Always;
            baseRibbon1.SaveButtonVisible = DevExpress.XtraBars.BarItemVisibility.Always;
            baseRibbon1.Size = new System.Drawing.Size(948, 99);
            baseRibbon1.TabIndex = 0;
            baseRibbon1.ViewButtonsVisible = false;
            // 
            // tabControl1
            // 
            tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            tabControl1.Location = new System.Drawing.Point(0, 99);
            tabControl1.Name = "tabControl1";
            tabControl1.SelectedTabPage = xtraTabPageOverview;
            tabControl1.Size = new System.Drawing.Size(948, 447);
            tabControl1.TabIndex = 1;
            tabControl1.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            xtraTabPageOverview,
            xtraTabPageCustomer});
            tabControl1.SelectedPageChanged += new DevExpress.XtraTab.TabPageChangedEventHandler(tabControl1_SelectedPageChanged);
            // 
            // xtraTabPageOverview
            // 
            xtraTabPageOverview.Controls.Add(baseGridControl1);
            xtraTabPageOverview.Name = "xtraTabPageOverview";
            xtraTabPageOverview.Size = new System.Drawing.Size(946, 420);
            xtraTabPageOverview.Text = "Overzicht";
            // 
            // baseGridControl1
            // 
            baseGridControl1.DataSource = bindingSource1;
            baseGridControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            baseGridControl1.Location = new System.Drawing.Point(0, 0);
            baseGridControl1.MainView = gridView1;
            baseGridControl1.Name = "baseGridControl1";
            baseGridControl1.Size = new System.Drawing.Size(946, 420);
            baseGridControl1.TabIndex = 0;
            baseGridControl1.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            gridView1});
            // 
            // bindingSource1
            // 
            bindingSource1.DataSource = typeof(DraviNix.MasterData.Company);
            bindingSource1.CurrentChanged += new System.EventHandler(bindingSource1_CurrentChanged);
            // 
            // gridView1
            // 
            gridView1.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            colCompanyId,
            colName,
            colName2,
            colAddress,
            colAddress2,
            colZip,
            colCity,
            colCountry,
            colPhone,
            colFax,
            colEmail,
            colEmailInvoicing,
            colVatNumber,
            colWebSite,
            colContactName,
            colIsCustomer,
            colDefaultSalesDiscount,
            colAllowDebtSales,
            colDebtLimit,
            colOutstandingDebtAmount});
            gridView1.GridControl = baseGridControl1;
            gridView1.Name = "gridView1";
            gridView1.OptionsBehavior.Editable = false;
            gridView1.OptionsView.ColumnAutoWidth = false;
            gridView1.OptionsView.ShowAutoFilterRow = true;
            gridView1.OptionsView.ShowDetailButtons = false;
            gridView1.OptionsView.ShowGroupPanel = false;
            // 
            // colCompanyId
            // 
            colCompanyId.Caption = "Nummer";
            colCompanyId.FieldName = "CompanyId";
            colCompanyId.Name = "colCompanyId";
            colCompanyId.Visible = true;
            colCompanyId.VisibleIndex = 0;
            colCompanyId.Width = 83;
            // 
            // colName
            // 
            colName.Caption = "Naam";
            colName.FieldName = "Name";
            colName.Name = "colName";
            colName.Visible = true;
            colName.VisibleIndex = 1;
            colName.Width = 155;
            // 
            // colName2
            // 
            colName2.Caption = "Naam 2";
            colName2.FieldName = "Name2";
            colName2.Name = "colName2";
            // 
            // colAddress
            // 
            colAddress.Caption = "Adres";
            colAddress.FieldName = "Address";
            colAddress.Name = "colAddress";
            colAddress.Visible = true;
            colAddress.VisibleIndex = 2;
            colAddress.Width = 130;
            // 
            // colAddress2
            // 
            colAddress2.Caption = "Adres 2";
            colAddress2.FieldName = "Address2";
            colAddress2.Name = "colAddress2";
            // 
            // colZip
            // 
            colZip.Caption = "Postcode";
            colZip.FieldName = "Zip";
            colZip.Name = "colZip";
            colZip.Visible = true;
            colZip.VisibleIndex = 3;
            colZip.Width = 64;
            // 
            // colCity
            // 
            colCity.Caption = "Gemeente";
            colCity.FieldName = "City";
            colCity.Name = "colCity";
            colCity.Visible = true;
            colCity.VisibleIndex = 4;
            colCity.Width = 94;
            // 
            // colCountry
            // 
            colCountry.Caption = "Land";
            colCountry.FieldName = "Country.Name";
            colCountry.Name = "colCountry";
            // 
            // colPhone
            // 
            colPhone.Caption = "Telefoon";
            colPhone.FieldName = "Phone";
            colPhone.Name = "colPhone";
            colPhone.Visible = true;
            colPhone.VisibleIndex = 5;
            colPhone.Width = 128;
            // 
            // colFax
            // 
            colFax.Caption = "Fax";
            colFax.FieldName = "Fax";
            colFax.Name = "colFax";
            // 
            // colEmail
            // 
            colEmail.Caption = "Email";
            colEmail.FieldName = "Email";
            colEmail.Name = "colEmail";
            // 
            // colEmailInvoicing
            // 
            colEmailInvoicing.Caption = "Email facturatie";
            colEmailInvoicing.FieldName = "EmailInvoicing";
            colEmailInvoicing.Name = "colEmailInvoicing";
            // 
            // colVatNumber
            // 
            colVatNumber.Caption = "BTW nummer";
            colVatNumber.FieldName = "VatNumber";
            colVatNumber.Name = "colVatNumber";
            // 
            // colWebSite
            // 
            colWebSite.Caption = "Website";
            colWebSite.FieldName = "WebSite";
            colWebSite.Name = "colWebSite";
            // 
            // colContactName
            // 
            colContactName.Caption = "Contact";
            colContactName.FieldName = "ContactName";
            colContactName.Name = "colContactName";
            colContactName.Visible = true;
            colContactName.VisibleIndex = 6;
            colContactName.Width = 100;
            // 
            // colIsCustomer
            // 
            colIsCustomer.Caption = "Klant";
            colIsCustomer.FieldName = "IsCustomer";
            colIsCustomer.Name = "colIsCustomer";
            colIsCustomer.Visible = true;
            colIsCustomer.VisibleIndex = 7;
            colIsCustomer.Width = 43;
            // 
            // colDefaultSalesDiscount
            // 
            colDefaultSalesDiscount.Caption = "Korting";
            colDefaultSalesDiscount.FieldName = "DefaultSalesDiscount";
            colDefaultSalesDiscount.Name = "colDefaultSalesDiscount";
            colDefaultSalesDiscount.Visible = true;
            colDefaultSalesDiscount.VisibleIndex = 8;
            colDefaultSalesDiscount.Width = 50;
            // 
            // colAllowDebtSales
            // 
            colAllowDebtSales.Caption = "Contant";
            colAllowDebtSales.FieldName = "AllowDebtSales";
            colAllowDebtSales.Name = "colAllowDebtSales";
            colAllowDebtSales.Visible = true;
            colAllowDebtSales.VisibleIndex = 9;
            colAllowDebtSales.Width = 53;
            // 
            // colDebtLimit
            // 
            colDebtLimit.Caption = "Kredietlimiet";
            colDebtLimit.DisplayFormat.FormatString = "n2";
            colDebtLimit.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            colDebtLimit.FieldName = "DebtLimit";
            colDebtLimit.MinWidth = 21;
            colDebtLimit.Name = "colDebtLimit";
            colDebtLimit.Visible = true;
            colDebtLimit.VisibleIndex = 10;
            colDebtLimit.Width = 81;
            // 
            // colOutstandingDebtAmount
            // 
            colOutstandingDebtAmount.Caption = "Resterend krediet";
            colOutstandingDebtAmount.DisplayFormat.FormatString = "n2";
            colOutstandingDebtAmount.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            colOutstandingDebtAmount.FieldName = "OutstandingDebtAmount";
            colOutstandingDebtAmount.MinWidth = 21;
            colOutstandingDebtAmount.Name = "colOutstandingDebtAmount";
            colOutstandingDebtAmount.Visible = true;
            colOutstandingDebtAmount.VisibleIndex = 11;
            colOutstandingDebtAmount.Width = 81;
            // 
            // xtraTabPageCustomer
            // 
            xtraTabPageCustomer.Controls.Add(layoutControl1);
            xtraTabPageCustomer.Name = "xtraTabPageCustomer";
            xtraTabPageCustomer.Size = new System.Drawing.Size(946, 420);
            xtraTabPageCustomer.Text = "...";
            // 
            // layoutControl1
            // 
            layoutControl1.Controls.Add(allowDebtSalesCheckEdit);
            layoutControl1.Controls.Add(makeCollectSalesInvoiceCheckEdit);
            layoutControl1.Controls.Add(outstandingDebtAmountSpinEdit);
            layoutControl1.Controls.Add(debtLimitSpinEdit);
            layoutControl1.Controls.Add(baseGridControlHistory);
            layoutControl1.Controls.Add(phoneTextEdit);
            layoutControl1.Controls.Add(emailInvoicingTextEdit);
            layoutControl1.Controls.Add(emailTextEdit);
            layoutControl1.Controls.Add(contactNameTextEdit);
            layoutControl1.Controls.Add(vatNumberTextEdit);
            layoutControl1.Controls.Add(cityTextEdit);
            layoutControl1.Controls.Add(zipTextEdit);
            layoutControl1.Controls.Add(address2TextEdit);
            layoutControl1.Controls.Add(addressTextEdit);
            layoutControl1.Controls.Add(name2TextEdit);
            layoutControl1.Controls.Add(nameTextEdit);
            layoutControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            layoutControl1.Location = new System.Drawing.Point(0, 0);
            layoutControl1.Name = "layoutControl1";
            layoutControl1.Root = Root;
            layoutControl1.Size = new System.Drawing.Size(946, 420);
            layoutControl1.TabIndex = 0;
            layoutControl1.Text = "layoutControl1";
            // 
            // makeCollectSalesInvoiceCheckEdit
            // 
            makeCollectSalesInvoiceCheckEdit.Location = new System.Drawing.Point(554, 163);
            makeCollectSalesInvoiceCheckEdit.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            makeCollectSalesInvoiceCheckEdit.Name = "makeCollectSalesInvoiceCheckEdit";
            makeCollectSalesInvoiceCheckEdit.Properties.Caption = "Verzamelfactuur";
            makeCollectSalesInvoiceCheckEdit.Size = new System.Drawing.Size(368, 19);
            makeCollectSalesInvoiceCheckEdit.StyleController = layoutControl1;
            makeCollectSalesInvoiceCheckEdit.TabIndex = 19;
            // 
            // outstandingDebtAmountSpinEdit
            // 
            outstandingDebtAmountSpinEdit.DataBindings.Add(new System.Windows.Forms.Binding("EditValue", bindingSource1, "OutstandingDebtAmount", true));
            outstandingDebtAmountSpinEdit.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            outstandingDebtAmountSpinEdit.Location = new System.Drawing.Point(438, 163);
            outstandingDebtAmountSpinEdit.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            outstandingDebtAmountSpinEdit.Name = "outstandingDebtAmountSpinEdit";
            outstandingDebtAmountSpinEdit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            outstandingDebtAmountSpinEdit.Properties.Mask.EditMask = "n2";
            outstandingDebtAmountSpinEdit.Size = new System.Drawing.Size(88, 20);
            outstandingDebtAmountSpinEdit.StyleController = layoutControl1;
            outstandingDebtAmountSpinEdit.TabIndex = 18;
            // 
            // debtLimitSpinEdit
            // 
            debtLimitSpinEdit.DataBindings.Add(new System.Windows.Forms.Binding("EditValue", bindingSource1, "DebtLimit", true));
            debtLimitSpinEdit.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            debtLimitSpinEdit.Location = new System.Drawing.Point(251, 163);
            debtLimitSpinEdit.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            debtLimitSpinEdit.Name = "debtLimitSpinEdit";
            debtLimitSpinEdit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            debtLimitSpinEdit.Properties.DisplayFormat.FormatString = "n2";
            debtLimitSpinEdit.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            debtLimitSpinEdit.Properties.EditFormat.FormatString = "n2";
            debtLimitSpinEdit.Properties.EditFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            debtLimitSpinEdit.Size = new System.Drawing.Size(89, 20);
            debtLimitSpinEdit.StyleController = layoutControl1;
            debtLimitSpinEdit.TabIndex = 17;
            // 
            // baseGridControlHistory
            // 
            baseGridControlHistory.DataSource = companyHistoryBindingSource;
            baseGridControlHistory.Location = new System.Drawing.Point(24, 230);
            baseGridControlHistory.MainView = gridView2;
            baseGridControlHistory.Name = "baseGridControlHistory";
            baseGridControlHistory.Size = new System.Drawing.Size(898, 166);
            baseGridControlHistory.TabIndex = 16;
            baseGridControlHistory.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            gridView2});
            // 
            // companyHistoryBindingSource
            // 
            companyHistoryBindingSource.DataSource = typeof(DraviNix.MasterData.CompanyHistory);
            // 
            // gridView2
            // 
            gridView2.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            colDateTime,
            colDebit,
            colCredit,
            colBalance,
            colSalesTransactionId,
            colSalesTransaction,
            colSalesInvoiceId,
            colSalesInvoice,
            colPaymentMethodId,
            colPaymentMethod,
            colComment,
            colCheckOff});
            gridView2.GridControl = baseGridControlHistory;
            gridView2.Name = "gridView2";
            gridView2.OptionsBehavior.Editable = false;
            gridView2.OptionsView.ColumnAutoWidth = false;
            gridView2.OptionsView.ShowAutoFilterRow = true;
            gridView2.OptionsView.ShowDetailButtons = false;
            gridView2.OptionsView.ShowFooter = true;
            gridView2.OptionsView.ShowGroupPanel = false;
            // 
            // colDateTime
            // 
            colDateTime.Caption = "Datum & tijd";
            colDateTime.FieldName = "DateTime";
            colDateTime.Name = "colDateTime";
            colDateTime.Visible = true;
            colDateTime.VisibleIndex = 0;
            colDateTime.Width = 86;
            // 
            // colDebit
            // 
            colDebit.Caption = "+";
            colDebit.FieldName = "Debit";
            colDebit.Name = "colDebit";
            colDebit.Summary.AddRange(new DevExpress.XtraGrid.GridSummaryItem[] {
            new DevExpress.XtraGrid.GridColumnSummaryItem(DevExpress.Data.SummaryItemType.Sum, "Debit", "{0:0.##}")});
            colDebit.Visible = true;
            colDebit.VisibleIndex = 1;
            colDebit.Width = 81;
            // 
            // colCredit
            // 
            colCredit.Caption = "-";
            colCredit.FieldName = "Credit";
            colCredit.Name = "colCredit";
            colCredit.Summary.AddRange(new DevExpress.XtraGrid.GridSummaryItem[] {
            new DevExpress.XtraGrid.GridColumnSummaryItem(DevExpress.Data.SummaryItemType.Sum, "Credit", "{0:0.##}")});
            colCredit.Visible = true;
            colCredit.VisibleIndex = 2;
            // 
            // colBalance
            // 
            colBalance.Caption = "Totaal";
            colBalance.FieldName = "Balance";
            colBalance.Name = "colBalance";
            colBalance.OptionsColumn.ReadOnly = true;
            colBalance.Summary.AddRange(new DevExpress.XtraGrid.GridSummaryItem[] {
            new DevExpress.XtraGrid.GridColumnSummaryItem(DevExpress.Data.SummaryItemType.Sum, "Balance", "{0:0.##}")});
            colBalance.Visible = true;
            colBalance.VisibleIndex = 3;
            // 
            // colSalesTransactionId
            // 
            colSalesTransactionId.Caption = "Kasticket";
            colSalesTransactionId.FieldName = "SalesTransactionId";
            colSalesTransactionId.Name = "colSalesTransactionId";
            colSalesTransactionId.Visible = true;
            colSalesTransactionId.VisibleIndex = 4;
            // 
            // colSalesTransaction
            // 
            colSalesTransaction.FieldName = "SalesTransaction";
            colSalesTransaction.Name = "colSalesTransaction";
            // 
            // colSalesInvoiceId
            // 
            colSalesInvoiceId.Caption = "Factuur";
            colSalesInvoiceId.FieldName = "SalesInvoiceId";
            colSalesInvoiceId.Name = "colSalesInvoiceId";
            colSalesInvoiceId.Visible = true;
            colSalesInvoiceId.VisibleIndex = 5;
            // 
            // colSalesInvoice
            // 
            colSalesInvoice.FieldName = "SalesInvoice";
            colSalesInvoice.Name = "colSalesInvoice";
            // 
            // colPaymentMethodId
            // 
            colPaymentMethodId.Caption = "Betaalwijze";
            colPaymentMethodId.FieldName = "PaymentMethodId";
            colPaymentMethodId.Name = "colPaymentMethodId";
            colPaymentMethodId.Visible = true;
            colPaymentMethodId.VisibleIndex = 6;
            // 
            // colPaymentMethod
            // 
            colPaymentMethod.FieldName = "PaymentMethod";
            colPaymentMethod.Name = "colPaymentMethod";
            // 
            // colComment
            // 
            colComment.Caption = "Commentaar";
            colComment.FieldName = "Comment";
            colComment.Name = "colComment";
            colComment.Visible = true;
            colComment.VisibleIndex = 7;
            colComment.Width = 315;
            // 
            // colCheckOff
            // 
            colCheckOff.Caption = "Afpunt";
            colCheckOff.FieldName = "CheckOff";
            colCheckOff.Name = "colCheckOff";
            colCheckOff.Visible = true;
            colCheckOff.VisibleIndex = 8;
            // 
            // phoneTextEdit
            // 
            phoneTextEdit.DataBindings.Add(new System.Windows.Forms.Binding("EditValue", bindingSource1, "Phone", true));
            phoneTextEdit.Location = new System.Drawing.Point(648, 67);
            phoneTextEdit.Name = "phoneTextEdit";
            phoneTextEdit.Size = new System.Drawing.Size(274, 20);
            phoneTextEdit.StyleController = layoutControl1;
            phoneTextEdit.TabIndex = 15;
            // 
            // emailInvoicingTextEdit
            // 
            emailInvoicingTextEdit.DataBindings.Add(new System.Windows.Forms.Binding("EditValue", bindingSource1, "EmailInvoicing", true));
            emailInvoicingTextEdit.Location = new System.Drawing.Point(648, 115);
            emailInvoicingTextEdit.Name = "emailInvoicingTextEdit";
            emailInvoicingTextEdit.Size = new System.Drawing.Size(274, 20);
            emailInvoicingTextEdit.StyleController = layoutControl1;
            emailInvoicingTextEdit.TabIndex = 14;
            // 
            // emailTextEdit
            // 
            emailTextEdit.DataBindings.Add(new System.Windows.Forms.Binding("EditValue", bindingSource1, "Email", true));
            emailTextEdit.Location = new System.Drawing.Point(648, 91);
            emailTextEdit.Name = "emailTextEdit";
            emailTextEdit.Size = new System.Drawing.Size(274, 20);
            emailTextEdit.StyleController = layoutControl1;
            emailTextEdit.TabIndex = 13;
            // 
            // contactNameTextEdit
            // 
            contactNameTextEdit.DataBindings.Add(new System.Windows.Forms.Binding("EditValue", bindingSource1, "ContactName", true));
            contactNameTextEdit.Location = new System.Drawing.Point(648, 43);
            contactNameTextEdit.Name = "contactNameTextEdit";
            contactNameTextEdit.Size = new System.Drawing.Size(274, 20);
            contactNameTextEdit.StyleController = layoutControl1;
            contactNameTextEdit.TabIndex = 12;
            // 
            // vatNumberTextEdit
            // 
            vatNumberTextEdit.DataBindings.Add(new System.Windows.Forms.Binding("EditValue", bindingSource1, "VatNumber", true));
            vatNumberTextEdit.Location = new System.Drawing.Point(648, 139);
            vatNumberTextEdit.Name = "vatNumberTextEdit";
            vatNumberTextEdit.Size = new System.Drawing.Size(274, 20);
            vatNumberTextEdit.StyleController = layoutControl1;
            vatNumberTextEdit.TabIndex = 11;
            vatNumberTextEdit.EditValueChanged += new System.EventHandler(vatNumberTextEdit_EditValueChanged);
            vatNumberTextEdit.Validated += new System.EventHandler(vatNumberTextEdit_Validated);
            // 
            // cityTextEdit
            // 
            cityTextEdit.DataBindings.Add(new System.Windows.Forms.Binding("EditValue", bindingSource1, "City", true));
            cityTextEdit.Location = new System.Drawing.Point(305, 139);
            cityTextEdit.Name = "cityTextEdit";
            cityTextEdit.Size = new System.Drawing.Size(221, 20);
            cityTextEdit.StyleController = layoutControl1;
            cityTextEdit.TabIndex = 10;
            // 
            // zipTextEdit
            // 
            zipTextEdit.DataBindings.Add(new System.Windows.Forms.Binding("EditValue", bindingSource1, "Zip", true));
            zipTextEdit.Location = new System.Drawing.Point(118, 139);
            zipTextEdit.Name = "zipTextEdit";
            zipTextEdit.Size = new System.Drawing.Size(89, 20);
            zipTextEdit.StyleController = layoutControl1;
            zipTextEdit.TabIndex = 9;
            // 
            // address2TextEdit
            // 
            address2TextEdit.DataBindings.Add(new System.Windows.Forms.Binding("EditValue", bindingSource1, "Address2", true));
            address2TextEdit.Location = new System.Drawing.Point(118, 115);
            address2TextEdit.Name = "address2TextEdit";
            address2TextEdit.Size = new System.Drawing.Size(408, 20);
            address2TextEdit.StyleController = layoutControl1;
            address2TextEdit.TabIndex = 8;
            // 
            // addressTextEdit
            // 
            addressTextEdit.DataBindings.Add(new System.Windows.Forms.Binding("EditValue", bindingSource1, "Address", true));
            addressTextEdit.Location = new System.Drawing.Point(118, 91);
            addressTextEdit.Name = "addressTextEdit";
            addressTextEdit.Size = new System.Drawing.Size(408, 20);
            addressTextEdit.StyleController = layoutControl1;
            addressTextEdit.TabIndex = 7;
            // 
            // name2TextEdit
            // 
            name2TextEdit.DataBindings.Add(new System.Windows.Forms.Binding("EditValue", bindingSource1, "Name2", true));
            name2TextEdit.Location = new System.Drawing.Point(118, 67);
            name2TextEdit.Name = "name2TextEdit";
            name2TextEdit.Size = new System.Drawing.Size(408, 20);
            name2TextEdit.StyleController = layoutControl1;
            name2TextEdit.TabIndex = 6;
            // 
            // nameTextEdit
            // 
            nameTextEdit.DataBindings.Add(new System.Windows.Forms.Binding("EditValue", bindingSource1, "Name", true));
            nameTextEdit.Location = new System.Drawing.Point(118, 43);
            nameTextEdit.Name = "nameTextEdit";
            nameTextEdit.Size = new System.Drawing.Size(408, 20);
            nameTextEdit.StyleController = layoutControl1;
            nameTextEdit.TabIndex = 5;
            // 
            // Root
            // 
            Root.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            Root.GroupBordersVisible = false;
            Root.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            layoutControlGroup1,
            layoutControlGroup2,
            layoutControlGroup3});
            Root.Name = "Root";
            Root.Size = new System.Drawing.Size(946, 420);
            Root.TextVisible = false;
            // 
            // layoutControlGroup1
            // 
            layoutControlGroup1.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            layoutControlItem4,
            layoutControlItem6,
            layoutControlItem7,
            layoutControlItem5,
            layoutControlItem2,
            layoutControlItem3,
            layoutControlItem14,
            layoutControlItem15,
            layoutControlItem17});
            layoutControlGroup1.Location = new System.Drawing.Point(0, 0);
            layoutControlGroup1.Name = "layoutControlGroup1";
            layoutControlGroup1.Size = new System.Drawing.Size(530, 187);
            layoutControlGroup1.Text = "Klant";
            // 
            // layoutControlItem4
            // 
            layoutControlItem4.Control = addressTextEdit;
            layoutControlItem4.Location = new System.Drawing.Point(0, 48);
            layoutControlItem4.Name = "layoutControlItem4";
            layoutControlItem4.Size = new System.Drawing.Size(506, 24);
            layoutControlItem4.Text = "Address:";
            layoutControlItem4.TextSize = new System.Drawing.Size(91, 13);
            // 
            // layoutControlItem6
            // 
            layoutControlItem6.Control = zipTextEdit;
            layoutControlItem6.Location = new System.Drawing.Point(0, 96);
            layoutControlItem6.Name = "layoutControlItem6";
            layoutControlItem6.Size = new System.Drawing.Size(187, 24);
            layoutControlItem6.Text = "Zip:";
            layoutControlItem6.TextSize = new System.Drawing.Size(91, 13);
            // 
            // layoutControlItem7
            // 
            layoutControlItem7.Control = cityTextEdit;
            layoutControlItem7.Location = new System.Drawing.Point(187, 96);
            layoutControlItem7.Name = "layoutControlItem7";
            layoutControlItem7.Size = new System.Drawing.Size(319, 24);
            layoutControlItem7.Text = "City:";
            layoutControlItem7.TextSize = new System.Drawing.Size(91, 13);
            // 
            // layoutControlItem5
            // 
            layoutControlItem5.Control = address2TextEdit;
            layoutControlItem5.Location = new System.Drawing.Point(0, 72);
            layoutControlItem5.Name = "layoutControlItem5";
            layoutControlItem5.Size = new System.Drawing.Size(506, 24);
            layoutControlItem5.Text = "Address2:";
            layoutControlItem5.TextSize = new System.Drawing.Size(91, 13);
            // 
            // layoutControlItem2
            // 
            layoutControlItem2.Control = nameTextEdit;
            layoutControlItem2.Location = new System.Drawing.Point(0, 0);
            layoutControlItem2.Name = "layoutControlItem2";
            layoutControlItem2.Size = new System.Drawing.Size(506, 24);
            layoutControlItem2.Text = "Name:";
            layoutControlItem2.TextSize = new System.Drawing.Size(91, 13);
            // 
            // layoutControlItem3
            // 
            layoutControlItem3.Control = name2TextEdit;
            layoutControlItem3.Location = new System.Drawing.Point(0, 24);
            layoutControlItem3.Name = "layoutControlItem3";
            layoutControlItem3.Size = new System.Drawing.Size(506, 24);
            layoutControlItem3.Text = "Name2:";
            layoutControlItem3.TextSize = new System.Drawing.Size(91, 13);
            // 
            // layoutControlItem14
            // 
            layoutControlItem14.Control = debtLimitSpinEdit;
            layoutControlItem14.Location = new System.Drawing.Point(133, 120);
            layoutControlItem14.Name = "layoutControlItem14";
            layoutControlItem14.Size = new System.Drawing.Size(187, 24);
            layoutControlItem14.Text = "Kredietlimiet";
            layoutControlItem14.TextSize = new System.Drawing.Size(91, 13);
            // 
            // layoutControlItem15
            // 
            layoutControlItem15.Control = outstandingDebtAmountSpinEdit;
            layoutControlItem15.Location = new System.Drawing.Point(320, 120);
            layoutControlItem15.Name = "layoutControlItem15";
            layoutControlItem15.Size = new System.Drawing.Size(186, 24);
            layoutControlItem15.Text = "Resterend krediet";
            layoutControlItem15.TextSize = new System.Drawing.Size(91, 13);
            // 
            // layoutControlGroup2
            // 
            layoutControlGroup2.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            layoutControlItem9,
            layoutControlItem12,
            layoutControlItem11,
            layoutControlItem10,
            layoutControlItem8,
            layoutControlItem16});
            layoutControlGroup2.Location = new System.Drawing.Point(530, 0);
            layoutControlGroup2.Name = "layoutControlGroup2";
            layoutControlGroup2.Size = new System.Drawing.Size(396, 187);
            layoutControlGroup2.Text = "Info";
            // 
            // layoutControlItem9
            // 
            layoutControlItem9.Control = contactNameTextEdit;
            layoutControlItem9.Location = new System.Drawing.Point(0, 0);
            layoutControlItem9.Name = "layoutControlItem9";
            layoutControlItem9.Size = new System.Drawing.Size(372, 24);
            layoutControlItem9.Text = "Contact Name:";
            layoutControlItem9.TextSize = new System.Drawing.Size(91, 13);
            // 
            // layoutControlItem12
            // 
            layoutControlItem12.Control = phoneTextEdit;
            layoutControlItem12.Location = new System.Drawing.Point(0, 24);
            layoutControlItem12.Name = "layoutControlItem12";
            layoutControlItem12.Size = new System.Drawing.Size(372, 24);
            layoutControlItem12.Text = "Phone:";
            layoutControlItem12.TextSize = new System.Drawing.Size(91, 13);
            // 
            // layoutControlItem11
            // 
            layoutControlItem11.Control = emailInvoicingTextEdit;
            layoutControlItem11.Location = new System.Drawing.Point(0, 72);
            layoutControlItem11.Name = "layoutControlItem11";
            layoutControlItem11.Size = new System.Drawing.Size(372, 24);
            layoutControlItem11.Text = "Email Invoicing:";
            layoutControlItem11.TextSize = new System.Drawing.Size(91, 13);
            // 
            // layoutControlItem10
            // 
            layoutControlItem10.Control = emailTextEdit;
            layoutControlItem10.Location = new System.Drawing.Point(0, 48);
            layoutControlItem10.Name = "layoutControlItem10";
            layoutControlItem10.Size = new System.Drawing.Size(372, 24);
            layoutControlItem10.Text = "Email:";
            layoutControlItem10.TextSize = new System.Drawing.Size(91, 13);
            // 
            // layoutControlItem8
            // 
            layoutControlItem8.Control = vatNumberTextEdit;
            layoutControlItem8.Location = new System.Drawing.Point(0, 96);
            layoutControlItem8.Name = "layoutControlItem8";
            layoutControlItem8.Size = new System.Drawing.Size(372, 24);
            layoutControlItem8.Text = "Vat Number:";
            layoutControlItem8.TextSize = new System.Drawing.Size(91, 13);
            // 
            // layoutControlItem16
            // 
            layoutControlItem16.Control = makeCollectSalesInvoiceCheckEdit;
            layoutControlItem16.Location = new System.Drawing.Point(0, 120);
            layoutControlItem16.Name = "layoutControlItem16";
            layoutControlItem16.Size = new System.Drawing.Size(372, 24);
            layoutControlItem16.Text = "Make Collect Sales Invoice:";
            layoutControlItem16.TextSize = new System.Drawing.Size(0, 0);
            layoutControlItem16.TextVisible = false;
            // 
            // layoutControlGroup3
            // 
            layoutControlGroup3.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            layoutControlItem1});
            layoutControlGroup3.Location = new System.Drawing.Point(0, 187);
            layoutControlGroup3.Name = "layoutControlGroup3";
            layoutControlGroup3.Size = new System.Drawing.Size(926, 213);
            layoutControlGroup3.Text = "Rekeningoverzicht";
            // 
            // layoutControlItem1
            // 
            layoutControlItem1.Control = baseGridControlHistory;
            layoutControlItem1.Location = new System.Drawing.Point(0, 0);
            layoutControlItem1.Name = "layoutControlItem1";
            layoutControlItem1.Size = new System.Drawing.Size(902, 170);
            layoutControlItem1.TextSize = new System.Drawing.Size(0, 0);
            layoutControlItem1.TextVisible = false;
            // 
            // dxErrorProvider1
            // 
            dxErrorProvider1.ContainerControl = this;
            // 
            // statusStrip1
            // 
            statusStrip1.ImageScalingSize = new System.Drawing.Size(20, 20);
            statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            toolStripStatusLabel1});
            statusStrip1.Location = new System.Drawing.Point(0, 546);
            statusStrip1.Name = "statusStrip1";
            statusStrip1.Size = new System.Drawing.Size(948, 22);
            statusStrip1.TabIndex = 2;
            statusStrip1.Text = "statusStrip1";
            // 
            // toolStripStatusLabel1
            // 
            toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            toolStripStatusLabel1.Size = new System.Drawing.Size(70, 17);
            toolStripStatusLabel1.Text = "Active filter:";
            toolStripStatusLabel1.Click += new System.EventHandler(toolStripStatusLabel1_Click_1);
            // 
            // allowDebtSalesCheckEdit
            // 
            allowDebtSalesCheckEdit.DataBindings.Add(new System.Windows.Forms.Binding("EditValue", bindingSource1, "AllowDebtSales", true));
            allowDebtSalesCheckEdit.Location = new System.Drawing.Point(24, 163);
            allowDebtSalesCheckEdit.Name = "allowDebtSalesCheckEdit";
            allowDebtSalesCheckEdit.Properties.Caption = "Schuld toestaan";
            allowDebtSalesCheckEdit.Size = new System.Drawing.Size(129, 19);
            allowDebtSalesCheckEdit.StyleController = layoutControl1;
            allowDebtSalesCheckEdit.TabIndex = 20;
            // 
            // layoutControlItem17
            // 
            layoutControlItem17.Control = allowDebtSalesCheckEdit;
            layoutControlItem17.Location = new System.Drawing.Point(0, 120);
            layoutControlItem17.Name = "layoutControlItem17";
            layoutControlItem17.Size = new System.Drawing.Size(133, 24);
            layoutControlItem17.Text = "Allow Debt Sales:";
            layoutControlItem17.TextSize = new System.Drawing.Size(0, 0);
            layoutControlItem17.TextVisible = false;
            // 
            // CustomerSearchForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(948, 568);
            this.Controls.Add(tabControl1);
            this.Controls.Add(statusStrip1);
            this.Controls.Add(baseRibbon1);
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.Name = "CustomerSearchForm";
            this.Text = "Klantenbeheer";
            this.Load += new System.EventHandler(CustomerSearchForm_Load);
            ((System.ComponentModel.ISupportInitialize)(tabControl1)).EndInit();
            tabControl1.ResumeLayout(false);
            xtraTabPageOverview.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(baseGridControl1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(bindingSource1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(gridView1)).EndInit();
            xtraTabPageCustomer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(layoutControl1)).EndInit();
            layoutControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(makeCollectSalesInvoiceCheckEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(outstandingDebtAmountSpinEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(debtLimitSpinEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(baseGridControlHistory)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(companyHistoryBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(gridView2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(phoneTextEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(emailInvoicingTextEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(emailTextEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(contactNameTextEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(vatNumberTextEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(cityTextEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(zipTextEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(address2TextEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(addressTextEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(name2TextEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(nameTextEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(Root)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlGroup1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem7)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem14)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem15)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlGroup2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem9)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem12)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem11)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem10)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem8)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem16)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlGroup3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(dxErrorProvider1)).EndInit();
            statusStrip1.ResumeLayout(false);
            statusStrip1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(allowDebtSalesCheckEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(layoutControlItem17)).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
