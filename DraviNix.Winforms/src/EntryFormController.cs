/*
 * Runs an entry form through three states (viewing, creating and modifying), and in each state
 * enables or disables the editors bound to a record. Toolbar buttons and function keys are routed
 * to actions such as create, modify, save, cancel, delete, navigate, print and export, and the
 * hosting form does the data work in handlers for this controller's events. Most actions check the
 * current state first, then ask an optional Before event (such as Saving) that can veto by
 * returning false, then raise the action event. After that they switch control states here and in
 * every associated detail controller. Editors are registered with AddControl, and Initialise is
 * then called once, after the form, grid, toolbar and event subscribers are set. An optional
 * reservation, made through the static ReserveEntity and ReleaseReservation events, is requested
 * before modifying and released again on save, cancel or a confirmed close.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraTab;
using System.IO;

namespace DraviNix.Winforms
{
    /// <summary>
    /// One instance serves one form. The five control lists, CurrentFormState and the toolbar are
    /// its shared state, and every action method reads or changes them.
    /// </summary>
    public class EntryFormController
    {
        #region Public things

        /// <summary>
        /// Handlers of the Before events (Creating, Saving, Deleting and so on) return false to
        /// stop the action. When there is no subscriber, the action goes ahead.
        /// </summary>
        public delegate bool BeforeActionDelegate ();
        /// <summary>
        /// SaveItem calls this just before Save. A result with IsSucces false shows its
        /// ErrorMessage under MessageBoxCaption and keeps the form in its editing state.
        /// </summary>
        public delegate FormActionResult ValidatingDelegate ();

        /// <summary>
        /// Viewing is the resting state. Creating and Modifying are entered only from Viewing, and
        /// they return to Viewing through a successful save or through CancelItem.
        /// </summary>
        public enum FormStates
        {
            Viewing,
            Creating,
            Modifying
        }

        /// <summary>
        /// Chooses the list AddControl files a control into. The list decides when the control is
        /// enabled: CreateAndModify in both edit states, CreateOnly and ModifyOnly in one of them,
        /// ViewOnly only while viewing, NeverEnabled never.
        /// </summary>
        public enum EditStates
        {
            CreateAndModify,
            CreateOnly,
            ModifyOnly,
            ViewOnly,
            NeverEnabled
        }

        /// <summary>
        /// Passed to Navigate when a subscriber takes over navigation instead of the grid or
        /// binding source.
        /// </summary>
        public enum NavigationDirection
        {
            First,
            Previous,
            Next,
            Last
        }

        /// <summary>
        /// When this is null, no reservation is requested or released. When it is set, ModifyItem
        /// reserves EntityName/EntityId for this span, provided a ReserveEntity subscriber exists.
        /// </summary>
        public TimeSpan? ReservationTimeSpan { get; set; }
        public string EntityName { get; set; }
        public string EntityId { get; set; }
        /// <summary>
        /// The returned tuple's Item1 tells whether the reservation was granted. When it is false,
        /// Item2 and Item3 are shown to the user as the current holder and the time the reservation
        /// ends.
        /// </summary>
        public delegate Tuple<bool, string, DateTime> ReserveEntityDelegate(string EntityName, string EntityId, TimeSpan timeSpan);
        /// <summary>
        /// Static, so one subscriber serves every controller in the process. Each controller passes
        /// its own EntityName and EntityId.
        /// </summary>
        public static event ReserveEntityDelegate ReserveEntity;
        public delegate void ReleaseReservationDelegate(string EntityName, string EntityId);
        public static event ReleaseReservationDelegate ReleaseReservation;

        public Controls.TabControl RelatedTabControl { get; set; }
        public XtraTabPage RelatedTabPageForDetail { get; set; }
        public GridView RelatedGridView { get; set; }
        /// <summary>
        /// Holds the grid's filter while the detail page is shown, so the filter can be put back
        /// when the user returns to another page.
        /// </summary>
        string savedGridViewFilter;

        /// <summary>
        /// Detail controllers that follow this form's state: they get ChangeControlState on every
        /// transition, EndEdit on save, and a chance to claim SetError columns.
        /// </summary>
        public List<EntryDetailFormController> AssociatedDetailControllers { get; set; }
        public IToolBar AssociatedToolBar { get; set; }
        /// <summary>
        /// Change this only through CurrentFormState, so the toolbar and FormStateChanged
        /// subscribers stay in step.
        /// </summary>
        private FormStates _currentFormState;
        public Control ControlWithFocusOnCreate { get; set; }
        public Control ControlWithFocusOnModify { get; set; }

        public Form ParentForm { get; set; }

        public BindingSource SelectedBindingSource { get; set; }

        /// <summary>
        /// The lists start empty rather than null, so AddControl can append to them before
        /// Initialise runs. Report preview asks for a report file by default.
        /// </summary>
        public EntryFormController()
        {
            AssociatedDetailControllers = new List<EntryDetailFormController>();
            _controlsModifyOnly = new List<Control>();
            _controlsCreateOnly = new List<Control>();
            _controlsCreateAndModify = new List<Control>();
            _controlsViewOnly = new List<Control>();
            _controlsNeverEnabled = new List<Control>();
            PreviewUserReportRequiresReportName = true;
        }

        //Events for record creating
        public event BeforeActionDelegate Creating;
        /// <summary>
        /// Each action has a pair of events: the BeforeActionDelegate event can veto, and this
        /// ActionEvent does the work. The same pattern holds for Modify, Cancel, Delete, Import,
        /// Print and Export.
        /// </summary>
        public event ActionEvent Create;

        //Events for record modification
        public event BeforeActionDelegate Modifying;
        public event ActionEvent Modify;

        //Events for record saving
        public event BeforeActionDelegate Saving;
        /// <summary>
        /// SaveItem does nothing at all when Save has no subscriber, so a form without a Save
        /// handler can never leave an edit state by saving.
        /// </summary>
        public event ActionResultEvent Save;

        //Events for record canceling
        public event BeforeActionDelegate Canceling;
        public event ActionEvent Cancel;

        //Events for record deleting
        public event BeforeActionDelegate Deleting;
        public event ActionEvent Delete;

        //Events for record navigating
        public event BeforeActionDelegate Navigating;
        public delegate void NavigateDelegate(NavigationDirection dir);
        /// <summary>
        /// When subscribed, this replaces the default movement through RelatedGridView or
        /// SelectedBindingSource in all four Navigate methods.
        /// </summary>
        public event NavigateDelegate Navigate;

        //Events for record validatinging
        public event ValidatingDelegate Validating;

        //Events for record importing
        public event BeforeActionDelegate Importing;
        public event ActionEvent Import;

        /// <summary>
        /// True only while viewing. Both edit states count as writable.
        /// </summary>
        public bool IsEntityCurrentlyReadOnly
        {
            get { return CurrentFormState == FormStates.Viewing; }
        }

        /// <summary>
        /// Target of Ctrl+F5, which adds a detail row. Nothing happens when this is null or the
        /// form is viewing.
        /// </summary>
        public EntryDetailFormController ActiveEntryDetailController { get; set; }

        public event ActionEvent FormStateChanged;

        /// <summary>
        /// The setter writes the toolbar's state and then raises FormStateChanged on every
        /// assignment, even when the value does not change. Action methods assign it after
        /// switching the controls, so subscribers already see the new enabled states.
        /// </summary>
        public FormStates CurrentFormState
        {
            get { return _currentFormState; }
            set
            {

                _currentFormState = value;
                if (AssociatedToolBar != null)
                {
                    AssociatedToolBar.CurrentFormState = _currentFormState;
                }

                FormStateChanged?.Invoke();
            }
        }

        /// <summary>
        /// Asked once per control before its Enabled flag changes. Returning false leaves that one
        /// control as it is, while the rest of the list is still switched.
        /// </summary>
        public event ControlStateChangingDelegate ControlStateChanging;

        private List<Control> _controlsCreateAndModify;
        /// <summary>
        /// Replacing a list initialises its controls and disables them at once, which matches the
        /// Viewing state. The ViewOnly setter below enables its controls instead.
        /// </summary>
        public List<Control> ControlsCreateAndModify
        {
            get
            {
                return _controlsCreateAndModify;
            }
            set
            {
                _controlsCreateAndModify = value;
                InitialiseControls(_controlsCreateAndModify);
                ChangeControlState(_controlsCreateAndModify, false);
            }
        }

        private List<Control> _controlsCreateOnly;
        public List<Control> ControlsCreateOnly
        {
            get
            {
                return _controlsCreateOnly;
            }
            set
            {
                _controlsCreateOnly = value;
                InitialiseControls(_controlsCreateOnly);
                ChangeControlState(_controlsCreateOnly, false);
            }
        }

        private List<Control> _controlsModifyOnly;
        public List<Control> ControlsModifyOnly
        {
            get
            {
                return _controlsModifyOnly;
            }
            set
            {
                _controlsModifyOnly = value;
                InitialiseControls(_controlsModifyOnly);
                ChangeControlState(_controlsModifyOnly, false);
            }
        }

        private List<Control> _controlsViewOnly;
        /// <summary>
        /// View-only controls are the reverse of the edit lists: enabled while viewing and disabled
        /// during creating and modifying.
        /// </summary>
        public List<Control> ControlsViewOnly
        {
            get
            {
                return _controlsViewOnly;
            }
            set
            {
                _controlsViewOnly = value;
                InitialiseControls(_controlsViewOnly);
                ChangeControlState(_controlsViewOnly, true);
            }
        }

        private List<Control> _controlsNeverEnabled;
        public List<Control> ControlsNeverEnabled
        {
            get
            {
                return _controlsNeverEnabled;
            }
            set
            {
                _controlsNeverEnabled = value;
                InitialiseControls(_controlsNeverEnabled);
                ChangeControlState(_controlsNeverEnabled, false);
            }
        }

        /// <summary>
        /// A null list is ignored, which is why the list setters accept null.
        /// </summary>
        private void InitialiseControls(List<Control> ControlsToInitiliaze)
        {
            if (ControlsToInitiliaze == null)
                return;

            foreach (Control c in ControlsToInitiliaze)
            {
                Formatting.InitializeControl(c);
            }
        }

        /// <summary>
        /// Performs all initialization stuff like hooking up events and so on.
        /// </summary>
        public void Initialise()
        {
            // The overview grid is made read-only and searchable by typing. Records are edited
            // only through the bound editors on the detail page.
            if (RelatedGridView != null)
            {
                RelatedGridView.OptionsBehavior.Editable = false;
                RelatedGridView.OptionsBehavior.AllowAddRows = DefaultBoolean.False;
                RelatedGridView.OptionsBehavior.AllowIncrementalSearch = true;
                RelatedGridView.OptionsDetail.EnableMasterViewMode = false;

                if (RelatedTabControl != null)
                    RelatedTabControl.SelectedPageChanging += new TabPageChangingEventHandler(RelatedTabControl_SelectedPageChanging);

                RelatedGridView.DoubleClick += new EventHandler(RelatedGridView_DoubleClick);
                // The layout key is the form name and grid name joined by an underscore, the same
                // key ParentForm_FormClosing saves under. This line, and the ParentForm lines
                // below, need ParentForm to be set before Initialise.
                Common.RestoreGridLayout(RelatedGridView, ParentForm.Name + "_" + RelatedGridView.Name);
            }

            //Hier alle control eigen initialisaties plaatsen
            foreach (EntryDetailFormController edfc in AssociatedDetailControllers)
            {
                edfc.Initialise();
            }

            InitialiseControls(_controlsCreateAndModify);
            InitialiseControls(_controlsCreateOnly);
            InitialiseControls(_controlsModifyOnly);
            InitialiseControls(_controlsNeverEnabled);

            // Puts every list into its Viewing state, since the form starts in Viewing.
            ChangeControlState(ControlsCreateAndModify, false);
            ChangeControlState(ControlsCreateOnly, false);
            ChangeControlState(ControlsModifyOnly, false);
            ChangeControlState(ControlsViewOnly, true);
            ChangeControlState(ControlsNeverEnabled, false);

            // KeyPreview lets the form see function keys before the focused editor does, so
            // shortcuts work from any control.
            ParentForm.KeyPreview = true;
            ParentForm.KeyDown += new KeyEventHandler(ParentForm_KeyDown);
            ParentForm.FormClosing += new FormClosingEventHandler(ParentForm_FormClosing);

            if (AssociatedToolBar != null)
            {
                AssociatedToolBar.New += new ActionEvent(AssociatedToolBar_New);
                AssociatedToolBar.Modify += new ActionEvent(AssociatedToolBar_Modify);
                AssociatedToolBar.Save += new ActionEvent(AssociatedToolBar_Save);
                AssociatedToolBar.Delete += new ActionEvent(AssociatedToolBar_Delete);
                AssociatedToolBar.Cancel += new ActionEvent(AssociatedToolBar_Cancel);
                AssociatedToolBar.RefreshEvent += new ActionEvent(AssociatedToolBar_Refresh);
                AssociatedToolBar.Print += new ActionEvent(AssociatedToolBar_Print);
                AssociatedToolBar.Preview += new ActionEvent(AssociatedToolBar_Preview);
                AssociatedToolBar.PreviewUserReport += new ActionEvent(AssociatedToolBar_PreviewUserReport);
                AssociatedToolBar.MoveFirst += new ActionEvent(AssociatedToolBar_MoveFirst);
                AssociatedToolBar.MovePrevious += new ActionEvent(AssociatedToolBar_MovePrevious);
                AssociatedToolBar.MoveNext += new ActionEvent(AssociatedToolBar_MoveNext);
                AssociatedToolBar.MoveLast += new ActionEvent(AssociatedToolBar_MoveLast);
                AssociatedToolBar.Search += new SearchEvent(AssociatedToolBar_Search);
                AssociatedToolBar.Export += new ActionEvent(AssociatedToolBar_Export);

                // These buttons are shown only if PreviewUserReport and Refresh have subscribers
                // at the time Initialise runs. Handlers added later do not bring the buttons back.
                AssociatedToolBar.ShowButton(ToolBarButtonTypes.PreviewUserReport, PreviewUserReport != null);
                AssociatedToolBar.ShowButton(ToolBarButtonTypes.Refresh, Refresh != null);
                AssociatedToolBar.LoadView += new ViewDelegate(AssociatedToolBar_LoadView);
                AssociatedToolBar.SaveView += new ViewDelegate(AssociatedToolBar_SaveView);

                // Saved and loaded views only make sense with a grid, so their buttons follow
                // RelatedGridView.
                AssociatedToolBar.ViewButtonsVisible = RelatedGridView != null;
            }
        }

        /// <summary>
        /// Writes the grid layout to a file named from the LocalPath result, the form name,
        /// "SavedView" and the view id. For example, view 3 on form OrderForm ends in
        /// "OrderFormSavedView3".
        /// </summary>
        private void AssociatedToolBar_SaveView(int ViewId)
        {
            if (RelatedGridView != null)
            {
                RelatedGridView.SaveLayoutToXml(DraviNix.BL.Settings.LocalPath("c:\\DraviNix\\Layouts\\") + this.ParentForm.Name + "SavedView" + ViewId);
            }
        }

        /// <summary>
        /// Builds the same file name as the save handler. A view that was never saved is skipped
        /// instead of raising an error.
        /// </summary>
        private void AssociatedToolBar_LoadView(int ViewId)
        {
            if (RelatedGridView != null)
            {
                string fn = DraviNix.BL.Settings.LocalPath("c:\\DraviNix\\Layouts\\") + this.ParentForm.Name + "SavedView" + ViewId;
                if (File.Exists(fn))
                    RelatedGridView.RestoreLayoutFromXml(fn);
            }
        }

        private void RelatedGridView_ColumnFilterChanged(object sender, EventArgs e)
        {

        }

        private void AssociatedToolBar_Export()
        {
            ExportItems();
        }

        /// <summary>
        /// Closing during an edit asks for confirmation. Cancel keeps the form open. OK drops the
        /// unsaved edits and releases any reservation.
        /// </summary>
        private void ParentForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (CurrentFormState != FormStates.Viewing)
            {
                if (MessageBox.Show("Afsluiten zonder bewaren ?", "Opgepast", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.Cancel)
                    e.Cancel = true;
                else
                { 
                    if (ReservationTimeSpan != null)
                        ReleaseReservation?.Invoke(EntityName,EntityId);
                }
            }

            // The grid layout is saved only when the close goes ahead, including a close that
            // starts in Viewing.
            if (!e.Cancel)
            {
                if (RelatedGridView != null)
                    Common.SaveGridLayout(RelatedGridView, ParentForm.Name + "_" + RelatedGridView.Name);
            }
        }

        private void AssociatedToolBar_Search(string SearchText)
        {
            FindItem(SearchText);
        }

        private void AssociatedToolBar_Preview()
        {
            PrintPreviewItem();
        }

        private void AssociatedToolBar_PreviewUserReport()
        {
            PreviewUserReportItem();
        }

        private void AssociatedToolBar_Print()
        {
            PrintItem();
        }

        private void AssociatedToolBar_Refresh()
        {
            RefreshItem();
        }

        private void AssociatedToolBar_Cancel()
        {
            CancelItem();
        }

        private void AssociatedToolBar_Delete()
        {
            DeleteItem();
        }

        private void AssociatedToolBar_Save()
        {
            SaveItem();
        }

        private void AssociatedToolBar_MoveLast()
        {
            NavigateLast();
        }

        private void AssociatedToolBar_MoveNext()
        {
            NavigateNext();
        }

        private void AssociatedToolBar_MovePrevious()
        {
            NavigatePrevious();
        }

        private void AssociatedToolBar_MoveFirst()
        {
            NavigateFirst();
        }

        private void AssociatedToolBar_Modify()
        {
            ModifyItem();
        }

        private void AssociatedToolBar_New()
        {
            CreateItem();
        }

        /// <summary>
        /// Maps function keys to the same actions as the toolbar, so every state check in those
        /// methods applies here too.
        /// </summary>
        private void ParentForm_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Escape:
                    { CancelItem(); break; }
                case Keys.F2:
                    { RefreshItem(); break; }
                case Keys.F4:
                    { DeleteItem(); break; }
                case Keys.F5:
                    {
                        // Plain F5 creates a master record. Ctrl+F5 adds a detail row only while
                        // already creating or modifying. F5 is marked handled in both cases.
                        if (e.Modifiers == Keys.None)
                            CreateItem();
                        if (e.Modifiers == Keys.Control)
                        {
                            if (CurrentFormState != FormStates.Viewing)
                                if (ActiveEntryDetailController != null)
                                    ActiveEntryDetailController.CreateDetailItem();
                        }
                        e.Handled = true;
                        break;
                    }
                case Keys.F11:
                    {
                        break;
                    }
                case Keys.F6:
                    { 
                        ModifyItem();
                        break;
                    }
                case Keys.F9:
                    {
                        if (AssociatedToolBar != null)
                            AssociatedToolBar.FocusFindString();
                        break;
                    }
                case Keys.F12:
                    { SaveItem(); break; }
                // Ctrl+Alt+J opens a JSON editor for the current record, but only if its type has
                // a property named JSONData and the form is editing. The property is read and
                // written through reflection.
                case Keys.J:
                    {
                        if (e.Alt && e.Control)
                            if (CurrentFormState != FormStates.Viewing)
                            {
                                object CurrentEntityObject = SelectedBindingSource.Current;
                                if (CurrentEntityObject != null)
                                {
                                    var prop = CurrentEntityObject.GetType().GetProperty("JSONData");
                                    if (prop != null)
                                    {
                                        var f = new Forms.EditJSONForm();
                                        // A null JSONData opens as an empty string. Its text is
                                        // written back only when the dialog returns OK.
                                        f.JsonData = prop.GetValue(CurrentEntityObject)?.ToString() ?? "";
                                        DialogResult r = f.ShowDialog();
                                        if (r == DialogResult.OK)
                                        {
                                            prop.SetValue(CurrentEntityObject, f.JsonData);
                                        }
                                    }
                                }
                            }
                        break;
                    }
                case Keys.F3:
                    { 
                        break;
                    }
                case Keys.F7:
                    { 
                        break;
                    }
                case Keys.F8:
                    { 
                        break;
                    }
                case Keys.F10:
                    { 
                        break;
                    }
            }
        }

        /// <summary>
        /// Binds a control to FieldName on SelectedBindingSource, files it by EditState, and can
        /// apply a mask. An empty or null FieldName skips binding, so unbound controls can still
        /// follow the edit states.
        /// </summary>
        public void AddControl(Control c,
            string FieldName,
            EditStates EditState = EditStates.CreateAndModify,
            string Mask = null,
            bool ClearExistingBindings = true)
        {
            if (!string.IsNullOrEmpty(FieldName))
            {
                // Check boxes bind their Checked property. Every other control binds EditValue.
                // Formatting is turned on for all bindings. An empty editor stores null, as .NET
                // does for DBNull; Mono would try to store DBNull itself.
                if (c is Controls.CheckBox)
                {
                    if (ClearExistingBindings)
                        c.DataBindings.Clear();
                    c.DataBindings.Add("Checked", SelectedBindingSource, FieldName, true);
                }
                else
                {
                    if (ClearExistingBindings)
                        c.DataBindings.Clear();
                    c.DataBindings.Add("EditValue", SelectedBindingSource, FieldName, true).Parse += (sender, e) => { if (e.Value == DBNull.Value) e.Value = null; };
                }
                // The field name stored in Tag is what SetError matches column names against.
                c.Tag = FieldName;

            }

            // Each call appends, so adding the same control twice puts it in the list twice.
            switch (EditState)
            {
                case EditStates.CreateAndModify:
                    _controlsCreateAndModify.Add(c);
                    break;
                case EditStates.CreateOnly:
                    _controlsCreateOnly.Add(c);
                    break;
                case EditStates.ModifyOnly:
                    _controlsModifyOnly.Add(c);
                    break;
                case EditStates.ViewOnly:
                    _controlsViewOnly.Add(c);
                    break;
                case EditStates.NeverEnabled:
                    _controlsNeverEnabled.Add(c);
                    break;
            }

            // A masked control is right-aligned (HorzAlignment.Far) in addition to getting its
            // display format.
            if (Mask != null)
            {
                Formatting.ApplyFormat(c, Mask, HorzAlignment.Far);
            }
        }

        #endregion

        #region Related GridView

        /// <summary>
        /// A double click on a grid row opens the detail page for that row.
        /// </summary>
        private void RelatedGridView_DoubleClick(object sender, EventArgs e)
        {
            if (RelatedTabControl != null)
            {
                RelatedTabControl.SelectedTabPage = RelatedTabPageForDetail;
            }
        }

        /// <summary>
        /// Pages cannot change during an edit, and the detail page cannot open when the grid has no
        /// rows.
        /// </summary>
        private void RelatedTabControl_SelectedPageChanging(object sender, TabPageChangingEventArgs e)
        {
            //Norm = FormState.Viewing
            if (CurrentFormState != FormStates.Viewing)
                e.Cancel = true;

            //Controle dat alleen door naar de Detailpagina kan als er records zijn
            else if (e.Page == RelatedTabPageForDetail && RelatedGridView.RowCount == 0)
                e.Cancel = true;

            // Entering the detail page saves and clears the grid filter. Leaving it puts the saved
            // filter back. For example, a filter "[Status] = 'Open'" is set aside on entry and
            // restored on exit.
            if (!e.Cancel)
                if (e.Page == RelatedTabPageForDetail)
                {
                    savedGridViewFilter = RelatedGridView.ActiveFilterString;
                    RelatedGridView.ActiveFilterString = "";
                }
                else
                    RelatedGridView.ActiveFilterString = savedGridViewFilter;
        }

        #endregion

        #region Handlers
        /// <summary>
        /// Runs only from Viewing and when Creating does not veto. The Create handler runs while
        /// the controls are still disabled, before the create-state controls are enabled.
        /// </summary>
        public void CreateItem()
        {
            if (CurrentFormState == FormStates.Viewing)
            {
                if (Creating == null || Creating())
                {

                    // The filter is cleared before Create runs, so the grid shows all rows while
                    // the new record is added.
                    if (RelatedGridView != null)
                        RelatedGridView.ActiveFilter.Clear();

                    if (Create != null)
                        Create();

                    ChangeControlState(_controlsCreateAndModify, true);
                    ChangeControlState(_controlsCreateOnly, true);
                    ChangeControlState(_controlsViewOnly, false);

                    // Detail grids are made non-editable during create before each detail
                    // controller switches its own controls to the Creating state.
                    foreach (EntryDetailFormController edfc in AssociatedDetailControllers)
                    {
                        if (edfc.RelatedGridView != null)
                            edfc.RelatedGridView.OptionsBehavior.Editable = false;
                        edfc.ChangeControlState(FormStates.Creating);
                    }

                    if (RelatedTabControl != null && RelatedTabPageForDetail != null && RelatedTabControl.SelectedTabPage != RelatedTabPageForDetail)
                        RelatedTabControl.SelectedTabPage = RelatedTabPageForDetail;

                    // Set after the controls and tab are switched, so FormStateChanged subscribers
                    // see the form ready for input.
                    CurrentFormState = FormStates.Creating;

                    RefreshAssociatedStateBox();

                    if (ControlWithFocusOnCreate != null)
                        ControlWithFocusOnCreate.Focus();
                }
            }
        }

        /// <summary>
        /// Runs only from Viewing and when Modifying does not veto. It may reserve the entity, then
        /// enables CreateAndModify and ModifyOnly controls.
        /// </summary>
        public void ModifyItem()
        {
            if (CurrentFormState == FormStates.Viewing)
            {
                if (Modifying == null || Modifying())
                {
                    // A refused reservation shows who holds the record and returns before any tab,
                    // control or state change, leaving the form in Viewing.
                    if (ReservationTimeSpan != null && ReserveEntity != null)
                    {
                        var r = ReserveEntity(EntityName, EntityId, ReservationTimeSpan.Value);
                        if (!r.Item1)
                        {
                            MessageBox.Show($"Gebruikt door {r.Item2}\r\nReservatie vervalt op {r.Item3}","Dit item is in gebruik. Wijzigen is niet mogelijk.");
                            return;
                        }
                    }

                    // Switches to the detail page first. The tab-changing handler allows this
                    // because the state is still Viewing at this point.
                    if (RelatedTabControl != null && RelatedTabPageForDetail != null && RelatedTabControl.SelectedTabPage != RelatedTabPageForDetail)
                        RelatedTabControl.SelectedTabPage = RelatedTabPageForDetail;

                    if (Modify != null)
                        Modify();

                    ChangeControlState(_controlsCreateAndModify, true);
                    ChangeControlState(_controlsModifyOnly, true);
                    ChangeControlState(_controlsViewOnly, false);

                    foreach (EntryDetailFormController edfc in AssociatedDetailControllers)
                    {
                        edfc.ChangeControlState(FormStates.Modifying);
                    }

                    // Focus goes to ControlWithFocusOnModify, falling back to
                    // ControlWithFocusOnCreate when that is not set.
                    if (ControlWithFocusOnModify != null)
                        ControlWithFocusOnModify.Focus();
                    else
                    if (ControlWithFocusOnCreate != null)
                        ControlWithFocusOnCreate.Focus();

                    CurrentFormState = FormStates.Modifying;

                    RefreshAssociatedStateBox();
                }
            }
        }

        /// <summary>
        /// The Canceling result gates only the reservation release and the Cancel event. Controls,
        /// detail controllers and state return to Viewing after any cancel made during an edit.
        /// </summary>
        public void CancelItem()
        {
            if (CurrentFormState != FormStates.Viewing)
            {
                // The state is captured before the reset, so only a cancelled create goes back to
                // the first tab page.
                FormStates oldFormState = CurrentFormState;
                if (Canceling == null || Canceling())
                {
                    if (ReservationTimeSpan != null)
                        ReleaseReservation?.Invoke(EntityName, EntityId);

                    if (Cancel != null)
                        Cancel();
                }

                ResetFieldStates();

                foreach (EntryDetailFormController edfc in AssociatedDetailControllers)
                {
                    edfc.ChangeControlState(FormStates.Viewing);
                }

                CurrentFormState = FormStates.Viewing;
                if (oldFormState == FormStates.Creating)
                    if (RelatedTabControl != null)
                    {
                        RelatedTabControl.SelectedTabPage = RelatedTabControl.TabPages[0];
                    }

                RefreshAssociatedStateBox();
                // Clears error marks that a failed save or SetError left on the editors.
                if (ErrorProvider != null)
                    ErrorProvider.ClearErrors();
            }
        }

        /// <summary>
        /// Restores the Viewing pattern. NeverEnabled controls are left alone because they are
        /// never enabled.
        /// </summary>
        private void ResetFieldStates()
        {
            ChangeControlState(_controlsCreateAndModify, false);
            ChangeControlState(_controlsCreateOnly, false);
            ChangeControlState(_controlsModifyOnly, false);
            ChangeControlState(_controlsViewOnly, true);
        }

        /// <summary>
        /// Runs only during an edit and only when Save has a subscriber. The order is flush edits,
        /// clear errors, Saving, Validating, Save, and then the switch back to Viewing on success.
        /// </summary>
        public void SaveItem()
        {
            if (Save == null)
                return;
            if (CurrentFormState != FormStates.Viewing)
            {
                // EndEdit and CloseEditor push any pending edits from the editors into the bound
                // objects. Validating and Save then see the values currently typed on screen.
                // Mono's EndEdit does not pull the values from the editors, so the enabled
                // editors write them first.
                foreach (Control c in ControlsCreateAndModify.Concat(ControlsCreateOnly).Concat(ControlsModifyOnly).Where(x => x.Enabled))
                    foreach (Binding b in c.DataBindings)
                        b.WriteValue();
                // Master edits are committed first. Then each detail grid closes its active cell
                // editor and its binding source commits, so detail rows are current too.
                SelectedBindingSource.EndEdit();
                foreach (EntryDetailFormController edfc in AssociatedDetailControllers)
                {
                    if (edfc.RelatedGridView != null)
                        edfc.RelatedGridView.CloseEditor();
                    edfc.SelectedBindingSource.EndEdit();
                }

                // Old error marks are cleared before the Saving handler and validation run, so
                // only new SetError calls show.
                if (ErrorProvider != null) 
                    ErrorProvider.ClearErrors();

                if (Saving == null || Saving())
                {
                    if (Validating != null)
                    {
                        FormActionResult r = Validating();
                        if (!r.IsSucces)
                        {
                            MessageBox.Show(r.ErrorMessage, r.MessageBoxCaption);
                            return;
                        }

                    }

                    // On success the reservation is released and everything returns to Viewing. On
                    // failure the message is shown and the form stays in its edit state with the
                    // edits kept.
                    FormActionResult e = Save();
                    if (e.IsSucces)
                    {
                        if (ReservationTimeSpan != null)
                            ReleaseReservation?.Invoke(EntityName, EntityId);

                        ResetFieldStates();

                        foreach (EntryDetailFormController edfc in AssociatedDetailControllers)
                        {
                            edfc.ChangeControlState(FormStates.Viewing);
                        }

                        CurrentFormState = FormStates.Viewing;
                    }
                    else
                    {
                        //Show error
                        MessageBox.Show(e.ErrorMessage);
                    }
                }

                RefreshAssociatedStateBox();
            }
        }

        /// <summary>
        /// Needs a current record and the Viewing state. The confirmation box defaults to its
        /// second button (Cancel), so Enter does not delete.
        /// </summary>
        public void DeleteItem()
        {
            if (CurrentFormState == FormStates.Viewing)
            {
                if (SelectedBindingSource != null && SelectedBindingSource.Current != null)
                { 
                    if (Deleting == null || Deleting())
                    {
                        DialogResult r = MessageBox.Show("Ok to delete ?", "Attention",
                            MessageBoxButtons.OKCancel, MessageBoxIcon.Stop, MessageBoxDefaultButton.Button2);
                        if (r == DialogResult.OK)
                        {
                            if (Delete != null)
                                Delete();
                        }

                        // The first tab page is selected once Deleting allows it, whether or not
                        // the user confirmed the delete.
                        if (RelatedTabControl != null)
                        {
                            RelatedTabControl.SelectedTabPage = RelatedTabControl.TabPages[0];
                        }
                    }

                    RefreshAssociatedStateBox();
                }
            }
        }

        /// <summary>
        /// Printing is allowed only while viewing. Printing may veto, and Print does the work.
        /// </summary>
        public void PrintItem()
        {
            if (CurrentFormState == FormStates.Viewing)
            {
                if (Printing == null || Printing())
                {
                    if (Print != null)
                        Print();
                }

                RefreshAssociatedStateBox();
            }
        }

        /// <summary>
        /// Without a PrintPreview handler, the grid's own ribbon print preview is shown. Nothing
        /// happens when there is no grid either.
        /// </summary>
        public void PrintPreviewItem()
        {
            if (CurrentFormState == FormStates.Viewing)
            {
                if (PrintPreviewing == null || PrintPreviewing())
                {
                    if (PrintPreview != null)
                        PrintPreview();
                    else
                        RelatedGridView?.ShowRibbonPrintPreview();
                }
                RefreshAssociatedStateBox();
            }
        }

        /// <summary>
        /// When true, PreviewUserReportItem first asks for a .repx file and passes its path. When
        /// false, it passes null.
        /// </summary>
        public bool PreviewUserReportRequiresReportName { get; set; }

        /// <summary>
        /// Cancelling the file dialog returns before the state box is refreshed. An exception from
        /// the report handler is shown in a message box instead of propagating.
        /// </summary>
        public void PreviewUserReportItem()
        {
            if (CurrentFormState == FormStates.Viewing)
            {
                if (PreviewingUserReport == null || PreviewingUserReport())
                {
                    if (PreviewUserReport != null)
                    {
                        string ReportName = null;
                        if (PreviewUserReportRequiresReportName)
                        {
                            var dlg = new OpenFileDialog() { Filter = "Rapporten|*.repx" };
                            DialogResult r = dlg.ShowDialog();
                            if (!(r == DialogResult.OK))
                            {
                                return;
                            }
                            ReportName = dlg.FileName;
                        }

                        try
                        {
                            PreviewUserReport(ReportName);
                        }
                        catch (Exception e)
                        {
                            MessageBox.Show("Fout bericht: " + e.Message, "Er is een fout opgetreden bij het maken van het rapport");
                        }
                    }
                }
                RefreshAssociatedStateBox();
            }
        }

        private void RefreshAssociatedStateBox()
        {
        }

        public delegate void QuickFindDelegate(string SearchString);
        public event QuickFindDelegate QuickFind;

        /// <summary>
        /// Looks for the first edit control whose Tag equals ColumnName and marks it on
        /// ErrorProvider. When there is none, each detail controller is tried in turn. Returns true
        /// once a control was found.
        /// </summary>
        public bool SetError(string ColumnName, string ErrorMessage)
        {
            bool error = false;
            foreach (Control c in ControlsCreateAndModify.Concat(ControlsCreateOnly).Concat(ControlsModifyOnly))
            {
                if ((string)c.Tag == ColumnName)
                {
                    ErrorProvider.SetError(c, ErrorMessage);
                    error = true;
                    break;
                }
            }
            if (!error)
            {
                foreach (EntryDetailFormController edfc in AssociatedDetailControllers)
                {
                    error = edfc.SetError(ColumnName, ErrorMessage, this.ErrorProvider);
                    if (error) break;
                }
            }
            return error;

        }

        /// <summary>
        /// Errors with no column name, or whose column matches no control, are gathered into one
        /// message box. For example, ("Name","Required") and ("","Check totals") mark the Name
        /// editor and show only "Check totals".
        /// </summary>
        public void SetError(List<Tuple<string, string>> Errors)
        {

            //set error message for columns show in Entryform
            //for others section show simple messagebox
            StringBuilder sbp = new StringBuilder();
            foreach (Tuple<string, string> t in Errors)
            {
                if (string.IsNullOrEmpty(t.Item1) || !SetError(t.Item1, t.Item2))
                {
                    sbp.AppendLine(t.Item2);
                }
            }
            if (sbp.Length > 0)
            {
                MessageBox.Show(sbp.ToString());
            }
        }

        //Event for sub business rules
        public delegate void PreviewUserReportDelegate(string ReportName);

        public event BeforeActionDelegate Printing;
        public event ActionEvent Print;

        public event BeforeActionDelegate PrintPreviewing;
        public event ActionEvent PrintPreview;

        public event BeforeActionDelegate PreviewingUserReport;
        public event PreviewUserReportDelegate PreviewUserReport;

        public event ActionEvent Refresh;
        public event ActionEvent RefreshUnConditionally;

        public DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider ErrorProvider { get; set; }
        #endregion

        #region Session Handlers

        /// <summary>
        /// A null list is ignored. Each control is switched unless ControlStateChanging returns
        /// false for it.
        /// </summary>
        private void ChangeControlState(List<Control> Controls, bool NewState)
        {
            if (Controls == null) return;

            foreach (Control c in Controls)
            {
                if (ControlStateChanging == null || ControlStateChanging(c, NewState))
                    c.Enabled = NewState;
            }
        }

        /// <summary>
        /// Allowed only while viewing and when Navigating does not veto. A Navigate subscriber
        /// takes over; otherwise the grid moves, or without a grid the binding source moves.
        /// </summary>
        public void NavigateFirst()
        {
            if (this.CurrentFormState != FormStates.Viewing)
                return;

            if (Navigating != null)
                if (!Navigating())
                    return;

            if (Navigate != null)
            {
                Navigate(NavigationDirection.First);
            }
            else
            {
                if (RelatedGridView != null)
                //if in parent form
                    RelatedGridView.MoveFirst();
                else
                    if (SelectedBindingSource != null)
                    //in detailform
                    SelectedBindingSource.MoveFirst();
            }
        }

        /// <summary>
        /// Same gates and fallbacks as NavigateFirst, moving one row back.
        /// </summary>
        public void NavigatePrevious()
        {
            if (this.CurrentFormState != FormStates.Viewing)
                return;

            if (Navigating != null)
                if (!Navigating())
                    return;

            if (Navigate != null)
            {
                Navigate(NavigationDirection.Previous);
            }
            else
            {
                if (RelatedGridView != null)
                //if in parent form
                    RelatedGridView.MovePrev();
                else
                    if (SelectedBindingSource != null)
                    //in detailform
                    SelectedBindingSource.MovePrevious();
            }
        }

        /// <summary>
        /// Same gates and fallbacks as NavigateFirst, moving to the final row.
        /// </summary>
        public void NavigateLast()
        {
            if (this.CurrentFormState != FormStates.Viewing)
                return;

            if (Navigating != null)
                if (!Navigating())
                    return;

            if (Navigate != null)
            {
                Navigate(NavigationDirection.Last);
            }
            else
            {
                if (RelatedGridView != null)
                //if in parent form
                    RelatedGridView.MoveLast();
                else
                    if (SelectedBindingSource != null)
                    //in detailform
                    SelectedBindingSource.MoveLast();
            }
        }

        /// <summary>
        /// Same gates and fallbacks as NavigateFirst, moving one row forward.
        /// </summary>
        public void NavigateNext()
        {
            if (this.CurrentFormState != FormStates.Viewing)
                return;
            if (Navigating != null)
                if (!Navigating())
                    return;

            if (Navigate != null)
            {
                Navigate(NavigationDirection.Next);
            }
            else
            {
                if (RelatedGridView != null)
                //if in parent form
                    RelatedGridView.MoveNext();
                else
                    if (SelectedBindingSource != null)
                    //in detailform
                    SelectedBindingSource.MoveNext();
            }
        }

        /// <summary>
        /// The signature matches a bar item's ItemClick, so it can be wired to a button directly.
        /// The sender and arguments are not used.
        /// </summary>
        public void ImportItems(object sender, ItemClickEventArgs e)
        {
            if (this.CurrentFormState != FormStates.Viewing)
                return;

            if (Importing != null)
                if (!Importing())
                    return;

            if (Import != null)
                Import();
        }

        /// <summary>
        /// RefreshUnConditionally runs in every state and before the state check. Refresh runs only
        /// while viewing.
        /// </summary>
        public void RefreshItem()
        {
            if (RefreshUnConditionally != null)
                RefreshUnConditionally();

            if (this.CurrentFormState != FormStates.Viewing)
                return;


            if (Refresh != null)
                Refresh();
        }

        /// <summary>
        /// Hands the toolbar's search text to QuickFind, and only while viewing.
        /// </summary>
        public void FindItem(string SearchString)
        {
            if (this.CurrentFormState != FormStates.Viewing)
                return;

            if (QuickFind != null)
                QuickFind(SearchString);
        }

        /// <summary>
        /// Only while viewing, and Exporting may veto before Export runs.
        /// </summary>
        public void ExportItems()
        {
            if (this.CurrentFormState != FormStates.Viewing)
                return;

            if (Exporting != null)
                if (!Exporting())
                    return;

            if (Export != null)
                Export();
        }
        public event BeforeActionDelegate Exporting;
        public event ActionEvent Export;

        #endregion

    }
}
