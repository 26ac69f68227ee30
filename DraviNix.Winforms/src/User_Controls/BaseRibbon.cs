/*
 * Builds a toolbar of captioned groups: InitializeComponent creates the fixed items and groups,
 * and each item's click raises the matching event through a null-conditional call, so an event
 * with no handler does nothing. The constructor must call InitializeComponent before setting
 * CurrentFormState, because the state setter reads the item fields that InitializeComponent fills.
 * Groups added later through AddGroup register their definitions in addedItems, so every later
 * change of CurrentFormState also reaches their items. The search text is passed to Search from
 * three places: typing when incremental search is on, Enter, and the search button.
 */
using DevExpress.XtraBars;
using DraviNix.Winforms.Helpers;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace DraviNix.Winforms.User_Controls
{
    /// <summary>
    /// The toolbar of an entry form: fixed groups for the record actions, navigation, search,
    /// printing, export and saved views, and the groups a form adds with AddGroup. Each group is a
    /// captioned box holding a strip of bar items; a click raises the matching IToolBar event.
    /// </summary>
    public class BaseRibbon : UserControl, IToolBar
    {
        /// <summary>
        /// Raised without arguments by the matching item's click.
        /// </summary>
        public event ActionEvent MoveFirst;
        public event ActionEvent MovePrevious;
        public event ActionEvent MoveNext;
        public event ActionEvent MoveLast;

        public event ActionEvent New;
        public event ActionEvent Modify;
        public event ActionEvent Cancel;
        public event ActionEvent Save;
        public event ActionEvent Delete;

        public event ActionEvent RefreshEvent;
        public event ActionEvent Print;
        public event ActionEvent Preview;
        public event ActionEvent PreviewUserReport;
        /// <summary>
        /// Receives the current text of the search box, which may be empty.
        /// </summary>
        public event SearchEvent Search;
        public event ActionEvent Export;

        /// <summary>
        /// LoadView and SaveView receive the view number, 1 to numberOfViews.
        /// </summary>
        public event ViewDelegate LoadView;
        public event ViewDelegate SaveView;

        /// <summary>
        /// InitializeComponent creates one load button and one save menu entry per view; with 3 the
        /// ids are 1, 2 and 3.
        /// </summary>
        private const int numberOfViews = 3;

        /// <summary>
        /// Holds every group box, the fixed ones and those from AddGroup, in the order they were
        /// added.
        /// </summary>
        private FlowLayoutPanel flowLayoutPanelGroups;
        private GroupBox groupCRUD;
        private GroupBox groupNavigation;
        private GroupBox groupSearch;
        private GroupBox groupPrint;
        private GroupBox groupImportExport;
        private GroupBox groupViews;
        private GroupBox groupHelp;

        private BarButtonItem barButtonItemNew;
        private BarButtonItem barButtonItemModify;
        private BarButtonItem barButtonItemSave;
        private BarButtonItem barButtonItemCancel;
        private BarButtonItem barButtonItemDelete;
        private BarButtonItem barButtonItemRefresh;
        private BarButtonItem barButtonItemFirst;
        private BarButtonItem barButtonItemPrevious;
        private BarButtonItem barButtonItemNext;
        private BarButtonItem barButtonItemLast;
        private ToolStripTextBox toolStripTextBoxSearch;
        private BarButtonItem barButtonItemSearch;
        private BarButtonItem barButtonItemPrint;
        private BarButtonItem barButtonItemPreview;
        private BarButtonItem barButtonItemPreviewUserReport;
        private BarButtonItem barButtonItemExport;
        private ToolStripDropDownButton toolStripDropDownButtonSaveView;
        /// <summary>
        /// Index 0 holds the button for view 1, index 1 for view 2, and so on.
        /// </summary>
        private List<BarButtonItem> barButtonItemsLoadView;
        private BarButtonItem barButtonItemHelp;

        // The added groups in the order AddGroup created them, and the definitions of their items.
        private List<GroupBox> addedGroups = new List<GroupBox>();
        private List<BarItemDefinition> addedItems = new List<BarItemDefinition>();

        /// <summary>
        /// Set to Viewing by the constructor before any caller can read it.
        /// </summary>
        private EntryFormController.FormStates _currentFormState;
        /// <summary>
        /// These flags start true because InitializeComponent leaves those groups visible; each
        /// setter updates the flag and the group together.
        /// </summary>
        private bool _crudGroupVisible = true;
        private bool _navigationGroupVisible = true;
        private bool _printPreviewVisible = true;
        private bool _importExportVisible = true;
        private bool _viewButtonsVisible = true;
        /// <summary>
        /// Null at first, which matches the help group being hidden by InitializeComponent.
        /// </summary>
        private string _helpUrl;

        private System.ComponentModel.IContainer components = null;

        public BaseRibbon()
        {
            InitializeComponent();
            // Must come after InitializeComponent: the setter enumerates the item fields and
            // barButtonItemsLoadView, which are null before it runs.
            this.CurrentFormState = EntryFormController.FormStates.Viewing;
        }

        /// <summary>
        /// When true every change of the search text raises Search; otherwise only Enter or the
        /// search button does.
        /// </summary>
        public bool AllowIncrementalSearch { get; set; }

        /// <summary>
        /// While creating or modifying only Save, Cancel and the added items allowed in that state
        /// can be used; the controller ignores the other actions then.
        /// </summary>
        public EntryFormController.FormStates CurrentFormState
        {
            get { return _currentFormState; }
            set
            {
                _currentFormState = value;
                // Every state other than Viewing disables the listed items; Save, Cancel and Help
                // are not in the list, so this setter never changes whether they are enabled.
                bool viewing = value == EntryFormController.FormStates.Viewing;

                foreach (ToolStripItem item in new ToolStripItem[] { barButtonItemNew, barButtonItemModify, barButtonItemDelete, barButtonItemRefresh,
                    barButtonItemFirst, barButtonItemPrevious, barButtonItemNext, barButtonItemLast, toolStripTextBoxSearch, barButtonItemSearch,
                    barButtonItemPrint, barButtonItemPreview, barButtonItemPreviewUserReport, barButtonItemExport, toolStripDropDownButtonSaveView })
                {
                    item.Enabled = viewing;
                }
                foreach (var item in barButtonItemsLoadView)
                {
                    item.Enabled = viewing;
                }

                // Added items follow their own EnabledFormState and DisabledFormState rather than
                // the viewing flag.
                foreach (var definition in addedItems)
                {
                    ApplyFormState(definition);
                }
            }
        }

        public bool CRUDGroupVisible
        {
            get { return _crudGroupVisible; }
            // The getter returns the flag, not groupCRUD.Visible, which WinForms reports as false
            // while the ribbon itself is not shown.
            set { _crudGroupVisible = value; groupCRUD.Visible = value; }
        }

        public bool NavigationGroupVisible
        {
            get { return _navigationGroupVisible; }
            set { _navigationGroupVisible = value; groupNavigation.Visible = value; }
        }

        public bool PrintPreviewVisible
        {
            get { return _printPreviewVisible; }
            set { _printPreviewVisible = value; groupPrint.Visible = value; }
        }

        public bool ImportExportVisible
        {
            get { return _importExportVisible; }
            set { _importExportVisible = value; groupImportExport.Visible = value; }
        }

        public bool ViewButtonsVisible
        {
            get { return _viewButtonsVisible; }
            set { _viewButtonsVisible = value; groupViews.Visible = value; }
        }

        public BarItemVisibility NewButtonVisible
        {
            // Works on the single item; hiding it leaves its group box and the group flags
            // unchanged.
            get { return barButtonItemNew.Visibility; }
            set { barButtonItemNew.Visibility = value; }
        }

        public BarItemVisibility EditButtonVisible
        {
            get { return barButtonItemModify.Visibility; }
            set { barButtonItemModify.Visibility = value; }
        }

        public BarItemVisibility SaveButtonVisible
        {
            get { return barButtonItemSave.Visibility; }
            set { barButtonItemSave.Visibility = value; }
        }

        public BarItemVisibility CancelButtonVisible
        {
            get { return barButtonItemCancel.Visibility; }
            set { barButtonItemCancel.Visibility = value; }
        }

        public BarItemVisibility DeleteButtonVisible
        {
            get { return barButtonItemDelete.Visibility; }
            set { barButtonItemDelete.Visibility = value; }
        }

        public BarItemVisibility RefreshButtonVisible
        {
            get { return barButtonItemRefresh.Visibility; }
            set { barButtonItemRefresh.Visibility = value; }
        }

        public BarItemVisibility PreviewUserReportVisible
        {
            get { return barButtonItemPreviewUserReport.Visibility; }
            set { barButtonItemPreviewUserReport.Visibility = value; }
        }

        /// <summary>
        /// The help button is only shown when a URL is set; it opens the URL.
        /// </summary>
        public string HelpUrl
        {
            get { return _helpUrl; }
            // Null and empty both hide the group; any other string shows it.
            set { _helpUrl = value; groupHelp.Visible = !string.IsNullOrEmpty(value); }
        }

        public void FocusFindString()
        {
            toolStripTextBoxSearch.Focus();
            // Selecting the old text lets the next keystrokes replace it.
            toolStripTextBoxSearch.SelectAll();
        }

        public void ShowButton(ToolBarButtonTypes toolBarButtonTypes, bool Show = true)
        {
            // Search is two items, so the box and the button are shown or hidden together; the
            // text box uses Visible because it is a plain ToolStripItem.
            if (toolBarButtonTypes == ToolBarButtonTypes.Search)
            {
                toolStripTextBoxSearch.Visible = Show;
                barButtonItemSearch.Visibility = Show ? BarItemVisibility.Always : BarItemVisibility.Never;
                return;
            }

            BarButtonItem item = null;
            switch (toolBarButtonTypes)
            {
                case ToolBarButtonTypes.First: item = barButtonItemFirst; break;
                case ToolBarButtonTypes.Previous: item = barButtonItemPrevious; break;
                case ToolBarButtonTypes.Next: item = barButtonItemNext; break;
                case ToolBarButtonTypes.Last: item = barButtonItemLast; break;
                case ToolBarButtonTypes.New: item = barButtonItemNew; break;
                case ToolBarButtonTypes.Modify: item = barButtonItemModify; break;
                case ToolBarButtonTypes.Cancel: item = barButtonItemCancel; break;
                case ToolBarButtonTypes.Save: item = barButtonItemSave; break;
                case ToolBarButtonTypes.Delete: item = barButtonItemDelete; break;
                case ToolBarButtonTypes.Refresh: item = barButtonItemRefresh; break;
                case ToolBarButtonTypes.Preview: item = barButtonItemPreview; break;
                case ToolBarButtonTypes.PreviewUserReport: item = barButtonItemPreviewUserReport; break;
                case ToolBarButtonTypes.Export: item = barButtonItemExport; break;
            }
            // Show defaults to true; false sets Never.
            item.Visibility = Show ? BarItemVisibility.Always : BarItemVisibility.Never;
        }

        /// <summary>
        /// Adds a group after the existing ones, with one item per definition; the created item is
        /// stored back in the definition. Returns the number of the group.
        /// </summary>
        public int AddGroup(string Caption, List<BarItemDefinition> Items)
        {
            var toolStripItems = new List<ToolStripItem>();
            foreach (var definition in Items)
            {
                var item = CreateBarItem(definition);
                // Registering the definition lets later CurrentFormState changes reach the item;
                // the next call sets its initial enabled state from the current state.
                addedItems.Add(definition);
                ApplyFormState(definition);
                toolStripItems.Add(item);
            }

            addedGroups.Add(AddGroupBox(Caption, toolStripItems.ToArray()));
            // The number counts only added groups: the first AddGroup returns 0 and the second
            // returns 1, whatever fixed groups exist.
            return addedGroups.Count - 1;
        }

        /// <summary>
        /// The item a definition describes, also stored back in the definition.
        /// </summary>
        public static BarItem CreateBarItem(BarItemDefinition definition)
        {
            BarItem item;
            // A ToggleSwitch definition gets a BarToggleSwitchItem; every other type gets a
            // BarButtonItem, and the other item field of the definition is left unchanged.
            if (definition.BarItemType == BarItemDefinition.BarItemTypes.ToggleSwitch)
                item = definition.BarToggleSwitchItem = new BarToggleSwitchItem();
            else
                item = definition.BarButtonItem = new BarButtonItem();

            item.Caption = definition.Caption;
            item.Hint = definition.ToolTip;
            // A null icon name leaves the item without an image, and a null Action leaves it
            // without a click handler.
            if (definition.IconName != null)
                item.Image = IconHelper.GetDevexpressIcon(definition.IconName);
            if (definition.Action != null)
                item.ItemClick += definition.Action;
            return item;
        }

        /// <summary>
        /// An item with an EnabledFormState is only enabled in that state; one with a
        /// DisabledFormState is disabled in that state.
        /// </summary>
        private void ApplyFormState(BarItemDefinition definition)
        {
            // The button item is checked first, so if a definition holds both items, only the
            // button item is updated; with neither set, nothing changes.
            BarItem item = (BarItem)definition.BarButtonItem ?? definition.BarToggleSwitchItem;
            if (item != null)
                item.Enabled = (definition.EnabledFormState == null || definition.EnabledFormState == _currentFormState)
                    && definition.DisabledFormState != _currentFormState;
        }

        private GroupBox AddGroupBox(string Caption, ToolStripItem[] Items)
        {
            // The strip sits at a fixed offset below the group caption; with CanOverflow off and
            // AutoSize on, it grows to show every item instead of using an overflow menu, and the
            // auto-sizing group box grows around it.
            var toolStrip = new ToolStrip
            {
                Dock = DockStyle.None,
                Location = new Point(3, 16),
                GripStyle = ToolStripGripStyle.Hidden,
                CanOverflow = false,
                AutoSize = true
            };
            toolStrip.Items.AddRange(Items);

            var groupBox = new GroupBox
            {
                Text = Caption,
                AutoSize = true,
                AutoSizeMode = AutoSizeMode.GrowAndShrink
            };
            groupBox.Controls.Add(toolStrip);
            // Because the panel does not wrap its contents, groups form one row in the order
            // added, and AutoScroll adds a scrollbar when that row is wider than the ribbon.
            flowLayoutPanelGroups.Controls.Add(groupBox);
            return groupBox;
        }

        private BarButtonItem NewItem(string Name, string Caption, string IconName, ItemClickEventHandler Click)
        {
            var item = new BarButtonItem
            {
                Name = Name,
                Caption = Caption,
                Image = IconHelper.GetDevexpressIcon(IconName),
                DisplayStyle = ToolStripItemDisplayStyle.ImageAndText,
                TextImageRelation = TextImageRelation.ImageAboveText
            };
            item.ItemClick += Click;
            return item;
        }

        private void toolStripTextBoxSearch_TextChanged(object sender, EventArgs e)
        {
            // With incremental search off, typing raises nothing; only Enter or the search button
            // passes the text on.
            if (AllowIncrementalSearch)
                Search?.Invoke(toolStripTextBoxSearch.Text);
        }

        private void toolStripTextBoxSearch_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                Search?.Invoke(toolStripTextBoxSearch.Text);
                // Marking the key handled keeps the Enter from being processed further by the text
                // box.
                e.Handled = true;
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Only the designer container is disposed here; the groups and strips are child
            // controls and are disposed through base.Dispose.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Items are created before the groups because AddGroupBox places existing items. The view
        /// loop copies viewId into id so each lambda captures its own number instead of the loop
        /// variable's final value. The help group starts hidden until HelpUrl is set.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.flowLayoutPanelGroups = new FlowLayoutPanel();
            this.SuspendLayout();
            // 
            // flowLayoutPanelGroups
            // 
            this.flowLayoutPanelGroups.Dock = DockStyle.Fill;
            this.flowLayoutPanelGroups.Name = "flowLayoutPanelGroups";
            this.flowLayoutPanelGroups.WrapContents = false;
            this.flowLayoutPanelGroups.AutoScroll = true;
            // 
            // items
            // 
            this.barButtonItemNew = NewItem("barButtonItemNew", "Nieuw", "New", (s, e) => New?.Invoke());
            this.barButtonItemModify = NewItem("barButtonItemModify", "Wijzigen", "Edit", (s, e) => Modify?.Invoke());
            this.barButtonItemSave = NewItem("barButtonItemSave", "Bewaren", "Save", (s, e) => Save?.Invoke());
            this.barButtonItemCancel = NewItem("barButtonItemCancel", "Annuleren", "Cancel", (s, e) => Cancel?.Invoke());
            this.barButtonItemDelete = NewItem("barButtonItemDelete", "Verwijderen", "Delete", (s, e) => Delete?.Invoke());
            this.barButtonItemRefresh = NewItem("barButtonItemRefresh", "Vernieuwen", "Refresh", (s, e) => RefreshEvent?.Invoke());
            this.barButtonItemFirst = NewItem("barButtonItemFirst", "Eerste", "First", (s, e) => MoveFirst?.Invoke());
            this.barButtonItemPrevious = NewItem("barButtonItemPrevious", "Vorige", "Previous", (s, e) => MovePrevious?.Invoke());
            this.barButtonItemNext = NewItem("barButtonItemNext", "Volgende", "Next", (s, e) => MoveNext?.Invoke());
            this.barButtonItemLast = NewItem("barButtonItemLast", "Laatste", "Last", (s, e) => MoveLast?.Invoke());
            this.barButtonItemSearch = NewItem("barButtonItemSearch", "Zoeken", "Find", (s, e) => Search?.Invoke(toolStripTextBoxSearch.Text));
            this.barButtonItemPrint = NewItem("barButtonItemPrint", "Afdrukken", "Print", (s, e) => Print?.Invoke());
            this.barButtonItemPreview = NewItem("barButtonItemPreview", "Afdrukvoorbeeld", "Preview", (s, e) => Preview?.Invoke());
            this.barButtonItemPreviewUserReport = NewItem("barButtonItemPreviewUserReport", "Rapport", "Report", (s, e) => PreviewUserReport?.Invoke());
            this.barButtonItemExport = NewItem("barButtonItemExport", "Exporteren", "Export", (s, e) => Export?.Invoke());
            this.barButtonItemHelp = NewItem("barButtonItemHelp", "Help", "Help", (s, e) => Process.Start(HelpUrl));
            // 
            // toolStripTextBoxSearch
            // 
            this.toolStripTextBoxSearch = new ToolStripTextBox();
            this.toolStripTextBoxSearch.Name = "toolStripTextBoxSearch";
            this.toolStripTextBoxSearch.Size = new Size(150, 23);
            this.toolStripTextBoxSearch.TextChanged += new EventHandler(this.toolStripTextBoxSearch_TextChanged);
            this.toolStripTextBoxSearch.KeyDown += new KeyEventHandler(this.toolStripTextBoxSearch_KeyDown);
            // 
            // views: one button per view loads it, the drop down saves the current layout as one
            // 
            this.barButtonItemsLoadView = new List<BarButtonItem>();
            this.toolStripDropDownButtonSaveView = new ToolStripDropDownButton();
            this.toolStripDropDownButtonSaveView.Name = "toolStripDropDownButtonSaveView";
            this.toolStripDropDownButtonSaveView.Text = "Bewaar";
            for (int viewId = 1; viewId <= numberOfViews; viewId++)
            {
                int id = viewId;
                this.barButtonItemsLoadView.Add(NewItem("barButtonItemLoadView" + id, "Weergave " + id, "View", (s, e) => LoadView?.Invoke(id)));
                var saveItem = new ToolStripMenuItem("Weergave " + id) { Name = "toolStripMenuItemSaveView" + id };
                saveItem.Click += (s, e) => SaveView?.Invoke(id);
                this.toolStripDropDownButtonSaveView.DropDownItems.Add(saveItem);
            }
            var viewItems = new List<ToolStripItem>(this.barButtonItemsLoadView);
            viewItems.Add(this.toolStripDropDownButtonSaveView);
            // 
            // BaseRibbon
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.flowLayoutPanelGroups);
            this.Name = "BaseRibbon";
            this.Size = new Size(948, 99);
            // 
            // groups
            // 
            this.groupCRUD = AddGroupBox("Bewerken", new ToolStripItem[] { barButtonItemNew, barButtonItemModify, barButtonItemSave,
                barButtonItemCancel, barButtonItemDelete, barButtonItemRefresh });
            this.groupNavigation = AddGroupBox("Navigatie", new ToolStripItem[] { barButtonItemFirst, barButtonItemPrevious, barButtonItemNext, barButtonItemLast });
            this.groupSearch = AddGroupBox("Zoeken", new ToolStripItem[] { toolStripTextBoxSearch, barButtonItemSearch });
            this.groupPrint = AddGroupBox("Afdrukken", new ToolStripItem[] { barButtonItemPrint, barButtonItemPreview, barButtonItemPreviewUserReport });
            this.groupImportExport = AddGroupBox("Export", new ToolStripItem[] { barButtonItemExport });
            this.groupViews = AddGroupBox("Weergaven", viewItems.ToArray());
            this.groupHelp = AddGroupBox("Help", new ToolStripItem[] { barButtonItemHelp });
            this.groupHelp.Visible = false;
            this.ResumeLayout(false);
        }
    }
}
