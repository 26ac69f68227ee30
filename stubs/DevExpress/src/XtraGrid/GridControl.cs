// Stand-in for DevExpress XtraGrid (not served by any registry): the grid control, a DataGridView in
// virtual mode whose rows, columns and focused row are run by its MainView (a GridView).
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using System.Collections.Generic;
using System.Windows.Forms;

namespace DevExpress.XtraGrid
{
    public class GridControl : DataGridView
    {
        object dataSource;
        BaseView mainView;

        public GridControl()
        {
            VirtualMode = true;
            AutoGenerateColumns = false;
            AllowUserToAddRows = false;
            AllowUserToDeleteRows = false;
            SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            MultiSelect = false;
            RowHeadersVisible = false;
            BackgroundColor = System.Drawing.SystemColors.Window;
        }

        /// <summary>
        /// A bare control that is never added to the grid, so no navigator shows. The DevExpress
        /// embedded navigator is a button bar under the grid.
        /// </summary>
        public Control EmbeddedNavigator { get; } = new Control();
        public List<BaseView> ViewCollection { get; } = new List<BaseView>();

        public BaseView MainView
        {
            get => mainView;
            set
            {
                mainView = value;
                if (value != null && value.GridControl != this) value.GridControl = this;
            }
        }

        /// <summary>
        /// A BindingSource, or any list; the grid follows and sets the list's current position.
        /// </summary>
        public new object DataSource
        {
            get => dataSource;
            set
            {
                dataSource = value;
                (mainView as GridView)?.Bind();
            }
        }
    }

    public class GridSummaryItem
    {
        internal SummaryItemType SummaryType { get; set; }
        internal string FieldName { get; set; }
        public string DisplayFormat { get; set; }
    }

    public class GridColumnSummaryItem : GridSummaryItem
    {
        public GridColumnSummaryItem(SummaryItemType summaryType, string fieldName, string displayFormat)
        {
            SummaryType = summaryType;
            FieldName = fieldName;
            DisplayFormat = displayFormat;
        }
    }
}

namespace DevExpress.XtraGrid.Columns
{
    /// <summary>
    /// Changes to what the grid shows (visibility, order, width, caption) lay out the view again.
    /// </summary>
    public class GridColumn
    {
        internal GridView View;
        string caption, fieldName;
        int minWidth, width, visibleIndex = -1;
        bool visible;

        public string Name { get; set; }
        public string Caption { get => caption; set { caption = value; View?.LayoutColumns(); } }
        public string FieldName { get => fieldName; set { fieldName = value; View?.LayoutColumns(); } }
        public int MinWidth { get => minWidth; set { minWidth = value; View?.LayoutColumns(); } }
        public int Width { get => width; set { width = value; View?.LayoutColumns(); } }
        /// <summary>
        /// Visible and VisibleIndex are independent here: setting an index does not show the
        /// column, and hiding the column keeps its index. In DevExpress a column is visible exactly
        /// when its VisibleIndex is not negative.
        /// </summary>
        public int VisibleIndex { get => visibleIndex; set { visibleIndex = value; View?.LayoutColumns(); } }
        public bool Visible { get => visible; set { visible = value; View?.LayoutColumns(); } }

        public FormatInfo DisplayFormat { get; } = new FormatInfo();
        public List<GridSummaryItem> Summary { get; } = new List<GridSummaryItem>();
        /// <summary>
        /// Reads the first Summary entry, so it throws when the list is empty. A DevExpress column
        /// always has a SummaryItem.
        /// </summary>
        public GridColumnSummaryItem SummaryItem => (GridColumnSummaryItem)Summary[0];
        public OptionsColumn OptionsColumn { get; } = new OptionsColumn();
        public AppearanceObject AppearanceCell { get; } = new AppearanceObject();

        /// <summary>
        /// Takes over the width and place the user gave the column in the grid.
        /// </summary>
        internal void Capture(DataGridViewColumn column)
        {
            width = column.Width;
            visibleIndex = column.DisplayIndex;
        }

        internal void Restore(bool visible, int visibleIndex, int width)
        {
            this.visible = visible;
            this.visibleIndex = visibleIndex;
            this.width = width;
        }
    }

    public class OptionsColumn
    {
        public bool ReadOnly { get; set; }
    }

    public class GridColumnCollection : System.Collections.ObjectModel.Collection<GridColumn>
    {
        readonly GridView view;
        internal GridColumnCollection(GridView view) { this.view = view; }

        public void AddRange(GridColumn[] columns)
        {
            foreach (var column in columns) Add(column);
        }

        protected override void InsertItem(int index, GridColumn item)
        {
            base.InsertItem(index, item);
            item.View = view;
            view.LayoutColumns();
        }
    }

    public class GridColumnSortInfo
    {
        public GridColumnSortInfo(GridColumn column, ColumnSortOrder sortOrder)
        {
            Column = column;
            SortOrder = sortOrder;
        }

        internal GridColumn Column { get; }
        internal ColumnSortOrder SortOrder { get; }
    }
}

namespace DevExpress.XtraGrid.Views.Base
{
    public abstract class BaseView : System.ComponentModel.Component
    {
        public string Name { get; set; }
        public abstract GridControl GridControl { get; set; }
    }
}
