// Stand-in for DevExpress XtraGrid (not served by any registry): the grid view. It shows the rows of
// its GridControl's data source in the declared columns, filtered by ActiveFilterString (which the
// auto-filter row edits) and sorted by SortInfo, with a footer row for the column summaries. A row
// handle is the row's place among the visible rows; the focused row is the data source's position.
using DevExpress.Data;
using DevExpress.Data.Filtering;
using DevExpress.Data.Linq;
using DevExpress.Utils;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Forms;

namespace DevExpress.XtraGrid.Views.Grid
{
    public class GridView : BaseView, ISupportInitialize
    {
        GridControl grid;
        BindingSource source;
        List<int> rows = new List<int>();
        string filterString = "";
        Func<object, bool> filter;
        Type filterType;
        readonly Dictionary<GridColumn, string> filterTexts = new Dictionary<GridColumn, string>();
        int initCount;
        bool syncing;
        System.Drawing.Font footerFont;

        public GridView()
        {
            Columns = new GridColumnCollection(this);
            ActiveFilter = new ViewFilter(this);
        }

        public GridColumnCollection Columns { get; }
        public List<GridColumnSortInfo> SortInfo { get; } = new List<GridColumnSortInfo>();
        public int DetailHeight { get; set; }
        public GridOptionsBehavior OptionsBehavior { get; } = new GridOptionsBehavior();
        public GridOptionsDetail OptionsDetail { get; } = new GridOptionsDetail();
        public GridOptionsView OptionsView { get; } = new GridOptionsView();
        public ViewFilter ActiveFilter { get; }
        public event EventHandler DoubleClick;

        public override GridControl GridControl
        {
            get => grid;
            set
            {
                if (grid == value) return;
                grid = value;
                if (grid.MainView != this) grid.MainView = this;
                grid.CellValueNeeded += (s, e) => e.Value = CellText(e.RowIndex, e.ColumnIndex);
                grid.CellValuePushed += Grid_CellValuePushed;
                grid.CellBeginEdit += (s, e) => e.Cancel = !IsFilterRow(e.RowIndex) && !(OptionsBehavior.Editable && Handle(e.RowIndex) < rows.Count && !Column(e.ColumnIndex).OptionsColumn.ReadOnly);
                grid.CellFormatting += Grid_CellFormatting;
                grid.CurrentCellChanged += Grid_CurrentCellChanged;
                grid.ColumnHeaderMouseClick += Grid_ColumnHeaderMouseClick;
                grid.CellClick += (s, e) => { if (e.RowIndex >= 0 && Handle(e.RowIndex) >= 0 && Handle(e.RowIndex) < rows.Count) Focus(Handle(e.RowIndex)); };
                // Raised only for double-clicks on data rows. The DevExpress view raises
                // DoubleClick for a double-click anywhere in it, headers and empty space included.
                grid.CellDoubleClick += (s, e) => { if (e.RowIndex >= 0 && Handle(e.RowIndex) >= 0 && Handle(e.RowIndex) < rows.Count) DoubleClick?.Invoke(this, EventArgs.Empty); };
                grid.HandleCreated += (s, e) => grid.BeginInvoke((Action)SyncFocusedRow);
                LayoutColumns();
                Bind();
            }
        }

        void ISupportInitialize.BeginInit() => initCount++;

        void ISupportInitialize.EndInit()
        {
            if (--initCount > 0) return;
            LayoutColumns();
            Bind();
        }

        int Offset => OptionsView.ShowAutoFilterRow ? 1 : 0;
        int Handle(int rowIndex) => rowIndex - Offset;
        bool IsFilterRow(int rowIndex) => OptionsView.ShowAutoFilterRow && rowIndex == 0;
        bool IsFooterRow(int rowIndex) => OptionsView.ShowFooter && rowIndex == Offset + rows.Count;
        GridColumn Column(int columnIndex) => (GridColumn)grid.Columns[columnIndex].Tag;

        /// <summary>
        /// Follows the grid control's data source; anything but a BindingSource gets one of its
        /// own.
        /// </summary>
        internal void Bind()
        {
            if (initCount > 0 || grid == null) return;
            if (source != null)
            {
                source.ListChanged -= Source_ListChanged;
                source.PositionChanged -= Source_PositionChanged;
            }
            var data = grid.DataSource;
            source = data == null ? null : data as BindingSource ?? new BindingSource(data, "");
            if (source != null)
            {
                source.ListChanged += Source_ListChanged;
                source.PositionChanged += Source_PositionChanged;
            }
            RefreshRows();
        }

        internal void LayoutColumns()
        {
            if (initCount > 0 || grid == null) return;
            grid.Columns.Clear();
            foreach (var column in Columns.Where(c => c.Visible).OrderBy(c => c.VisibleIndex < 0 ? int.MaxValue : c.VisibleIndex))
            {
                var gridColumn = new DataGridViewTextBoxColumn
                {
                    Name = column.Name,
                    HeaderText = column.Caption ?? column.FieldName,
                    SortMode = DataGridViewColumnSortMode.Programmatic,
                    MinimumWidth = Math.Max(2, column.MinWidth),
                    Tag = column,
                };
                if (column.Width > 0) gridColumn.Width = Math.Max(column.Width, gridColumn.MinimumWidth);
                var alignment = column.AppearanceCell.TextOptions.HAlignment;
                if (alignment != 0) gridColumn.DefaultCellStyle.Alignment = alignment == HorzAlignment.Far ? DataGridViewContentAlignment.MiddleRight : DataGridViewContentAlignment.MiddleCenter;
                grid.Columns.Add(gridColumn);
            }
            grid.AutoSizeColumnsMode = OptionsView.ColumnAutoWidth ? DataGridViewAutoSizeColumnsMode.Fill : DataGridViewAutoSizeColumnsMode.None;
            RefreshRows();
        }

        /// <summary>
        /// Works out which list rows show, in what order, and sizes the grid to them.
        /// </summary>
        void RefreshRows()
        {
            var list = source?.List;
            var visible = new List<int>();
            if (list != null)
            {
                if (list.Count > 0) CompileFilter();
                for (int i = 0; i < list.Count; i++)
                    if (Matches(list[i])) visible.Add(i);
                IOrderedEnumerable<int> sorted = null;
                foreach (var sort in SortInfo)
                {
                    Func<int, object> key = i => Value(list[i], sort.Column.FieldName);
                    bool descending = sort.SortOrder == ColumnSortOrder.Descending;
                    sorted = sorted == null
                        ? (descending ? visible.OrderByDescending(key, Comparer<object>.Default) : visible.OrderBy(key, Comparer<object>.Default))
                        : (descending ? sorted.ThenByDescending(key, Comparer<object>.Default) : sorted.ThenBy(key, Comparer<object>.Default));
                }
                if (sorted != null) visible = sorted.ToList();
            }
            rows = visible;
            if (grid == null || initCount > 0) return;
            foreach (DataGridViewColumn column in grid.Columns)
            {
                var sort = SortInfo.FirstOrDefault(s => s.Column == column.Tag);
                column.HeaderCell.SortGlyphDirection = sort == null ? SortOrder.None : sort.SortOrder == ColumnSortOrder.Descending ? SortOrder.Descending : SortOrder.Ascending;
            }
            // The footer is one more row after the data, so it scrolls away with a long list. The
            // DevExpress footer stays fixed below the rows.
            grid.RowCount = grid.Columns.Count == 0 ? 0 : Offset + rows.Count + (OptionsView.ShowFooter ? 1 : 0);
            if (Offset == 1 && grid.RowCount > 0) grid.Rows[0].Frozen = true;
            grid.Invalidate();
            SyncFocusedRow();
        }

        bool Matches(object item)
        {
            if (filter == null) return true;
            try { return filter(item); }
            catch (NullReferenceException) { return false; }
        }

        void CompileFilter()
        {
            var itemType = ListBindingHelper.GetListItemType(source);
            if (filterType == itemType && (filter != null || filterString == "")) return;
            filterType = itemType;
            var criteria = CriteriaOperator.Parse(filterString);
            if (ReferenceEquals(criteria, null)) { filter = null; return; }
            var row = Expression.Parameter(typeof(object), "row");
            var converter = new CriteriaToEFExpressionConverter { IgnoreCase = true };
            filter = Expression.Lambda<Func<object, bool>>(converter.Predicate(Expression.Convert(row, itemType), criteria), row).Compile();
        }

        /// <summary>
        /// Reads a field, following a dotted path; a property that fails to read counts as empty.
        /// </summary>
        internal static object Value(object item, string fieldName)
        {
            object value = item;
            foreach (var name in (fieldName ?? "").Split('.'))
            {
                if (value == null) return null;
                var property = TypeDescriptor.GetProperties(value).Find(name, true);
                if (property == null) return null;
                try { value = property.GetValue(value); }
                catch (Exception) { return null; }
            }
            return value;
        }

        string CellText(int rowIndex, int columnIndex)
        {
            var column = Column(columnIndex);
            if (IsFilterRow(rowIndex)) return filterTexts.TryGetValue(column, out string text) ? text : "";
            if (IsFooterRow(rowIndex)) return SummaryText(column);
            int handle = Handle(rowIndex);
            if (handle < 0 || handle >= rows.Count) return "";
            return column.DisplayFormat.Format(Value(source.List[rows[handle]], column.FieldName));
        }

        /// <summary>
        /// Every summary here is a sum, whatever its SummaryType says. DevExpress also counts,
        /// averages and finds minimum and maximum values.
        /// </summary>
        internal string SummaryText(GridColumn column)
        {
            if (column.Summary.Count == 0) return "";
            var item = column.Summary[0];
            decimal sum = 0;
            foreach (int i in rows)
            {
                var value = Value(source.List[i], item.FieldName ?? column.FieldName);
                if (value != null) sum += Convert.ToDecimal(value, CultureInfo.CurrentCulture);
            }
            return string.IsNullOrEmpty(item.DisplayFormat) ? sum.ToString(CultureInfo.CurrentCulture) : string.Format(CultureInfo.CurrentCulture, item.DisplayFormat, sum);
        }

        internal IEnumerable<GridColumn> VisibleColumns => grid == null ? Enumerable.Empty<GridColumn>() : grid.Columns.Cast<DataGridViewColumn>().OrderBy(c => c.DisplayIndex).Select(c => (GridColumn)c.Tag);

        internal string RowText(int handle, GridColumn column) => column.DisplayFormat.Format(Value(GetRow(handle), column.FieldName));

        void Grid_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if (IsFilterRow(e.RowIndex)) e.CellStyle.BackColor = System.Drawing.SystemColors.Info;
            if (IsFooterRow(e.RowIndex))
            {
                e.CellStyle.BackColor = System.Drawing.SystemColors.Control;
                e.CellStyle.Font = footerFont ?? (footerFont = new System.Drawing.Font(grid.Font, System.Drawing.FontStyle.Bold));
            }
        }

        void Grid_CellValuePushed(object sender, DataGridViewCellValueEventArgs e)
        {
            var column = Column(e.ColumnIndex);
            var text = Convert.ToString(e.Value, CultureInfo.CurrentCulture);
            if (IsFilterRow(e.RowIndex))
            {
                filterTexts[column] = text;
                // Deferred: the grid may not change its rows while it commits an edit.
                grid.BeginInvoke((Action)(() => ActiveFilterString = FilterRowCriteria()));
                return;
            }
            int handle = Handle(e.RowIndex);
            if (handle < 0 || handle >= rows.Count) return;
            var item = source.List[rows[handle]];
            var path = column.FieldName.Split('.');
            var owner = path.Length == 1 ? item : Value(item, string.Join(".", path.Take(path.Length - 1)));
            var property = owner == null ? null : TypeDescriptor.GetProperties(owner).Find(path.Last(), true);
            if (property == null || property.IsReadOnly) return;
            object value = string.IsNullOrEmpty(text) ? null : property.Converter.ConvertFromString(null, CultureInfo.CurrentCulture, text);
            property.SetValue(owner, value);
            source.ResetItem(rows[handle]);
        }

        /// <summary>
        /// A text column matches rows containing the typed text; another column matches rows
        /// equal to the typed value.
        /// </summary>
        string FilterRowCriteria()
        {
            var itemType = ListBindingHelper.GetListItemType(source);
            var parts = new List<CriteriaOperator>();
            foreach (var pair in filterTexts.Where(p => !string.IsNullOrEmpty(p.Value)))
            {
                var property = new OperandProperty(pair.Key.FieldName);
                var type = CriteriaToEFExpressionConverter.Property(Expression.Parameter(itemType), pair.Key.FieldName).Type;
                type = Nullable.GetUnderlyingType(type) ?? type;
                if (type == typeof(string))
                {
                    parts.Add(new FunctionOperator("Contains", new List<CriteriaOperator> { property, new OperandValue(pair.Value) }));
                    continue;
                }
                try
                {
                    var value = TypeDescriptor.GetConverter(type).ConvertFromString(null, CultureInfo.CurrentCulture, pair.Value);
                    parts.Add(new BinaryOperator(property, new OperandValue(value), "="));
                }
                catch (Exception) { }
            }
            return parts.Count == 0 ? "" : parts.Count == 1 ? parts[0].ToString() : new GroupOperator(true, parts).ToString();
        }

        /// <summary>
        /// Each click keeps only this column's sort and ignores Shift. DevExpress adds the column
        /// to the existing sort when Shift is held.
        /// </summary>
        void Grid_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            var column = Column(e.ColumnIndex);
            var current = SortInfo.FirstOrDefault(s => s.Column == column);
            var order = current != null && current.SortOrder == ColumnSortOrder.Ascending ? ColumnSortOrder.Descending : ColumnSortOrder.Ascending;
            SortInfo.Clear();
            SortInfo.Add(new GridColumnSortInfo(column, order));
            RefreshRows();
        }

        void Grid_CurrentCellChanged(object sender, EventArgs e)
        {
            // Only the user moves the focus through the grid; otherwise the grid follows the source.
            if (syncing || !grid.ContainsFocus || grid.CurrentCell == null || source == null) return;
            int handle = Handle(grid.CurrentCell.RowIndex);
            if (handle < 0 || handle >= rows.Count) return;
            syncing = true;
            source.Position = rows[handle];
            syncing = false;
        }

        void Source_PositionChanged(object sender, EventArgs e) => SyncFocusedRow();

        void Source_ListChanged(object sender, ListChangedEventArgs e)
        {
            if (e.ListChangedType == ListChangedType.ItemChanged && grid != null)
            {
                grid.Invalidate();
                return;
            }
            RefreshRows();
        }

        void SyncFocusedRow()
        {
            if (syncing || grid == null || !grid.IsHandleCreated || source == null || grid.Columns.Count == 0) return;
            int handle = FocusedHandle;
            if (handle < 0) return;
            syncing = true;
            try
            {
                var column = grid.CurrentCell?.ColumnIndex ?? grid.Columns.Cast<DataGridViewColumn>().First(c => c.Visible).Index;
                grid.CurrentCell = grid[column, handle + Offset];
            }
            catch (InvalidOperationException) { }
            finally { syncing = false; }
        }

        int FocusedHandle => source == null ? -1 : rows.IndexOf(source.Position);

        void Focus(int handle)
        {
            if (handle >= 0 && handle < rows.Count) source.Position = rows[handle];
        }

        /// <summary>
        /// Both counts are the visible data rows because there is no grouping here. In DevExpress,
        /// RowCount also counts group rows.
        /// </summary>
        public int RowCount => rows.Count;
        public int DataRowCount => rows.Count;
        public int GetVisibleRowHandle(int rowVisibleIndex) => rowVisibleIndex;
        public object GetRow(int rowHandle) => rowHandle >= 0 && rowHandle < rows.Count ? source.List[rows[rowHandle]] : null;

        public void MoveFirst() => Focus(0);
        public void MovePrev() => Focus(Math.Max(0, FocusedHandle - 1));
        public void MoveNext() => Focus(FocusedHandle + 1);
        public void MoveLast() => Focus(rows.Count - 1);

        public void CloseEditor() => grid?.EndEdit();

        /// <summary>
        /// Rereads the data source, for changes to a list that raises no events of its own.
        /// </summary>
        public void RefreshData()
        {
            if (source != null) source.ResetBindings(false);
            else RefreshRows();
        }

        /// <summary>
        /// Setting it fills the auto-filter row from the criteria where they are simple
        /// Contains or equality tests per column.
        /// </summary>
        public string ActiveFilterString
        {
            get => filterString;
            set
            {
                var criteria = CriteriaOperator.Parse(value);
                filterString = ReferenceEquals(criteria, null) ? "" : criteria.ToString();
                filter = null;
                filterType = null;
                filterTexts.Clear();
                var parts = criteria is GroupOperator g && g.IsAnd ? g.Operands : new List<CriteriaOperator> { criteria };
                foreach (var part in parts)
                {
                    var test = part is FunctionOperator f && f.Name == "Contains" && f.Operands.Count == 2 ? f.Operands
                        : part is BinaryOperator b && b.Kind == "=" ? new List<CriteriaOperator> { b.Left, b.Right } : null;
                    if (test?[0] is OperandProperty p && test[1] is OperandValue v)
                    {
                        var column = Columns.FirstOrDefault(c => c.FieldName == p.PropertyName);
                        if (column != null) filterTexts[column] = Convert.ToString(v.Value, CultureInfo.CurrentCulture);
                    }
                }
                RefreshRows();
            }
        }

        public void SaveLayoutToXml(string xmlFile)
        {
            if (grid != null)
                foreach (DataGridViewColumn column in grid.Columns) ((GridColumn)column.Tag).Capture(column);
            Layout.GridLayoutXml.Save(this, xmlFile);
        }

        public void RestoreLayoutFromXml(string xmlFile)
        {
            Layout.GridLayoutXml.Restore(this, xmlFile);
            LayoutColumns();
        }

        public void ShowRibbonPrintPreview()
        {
            new XtraPrinting.Preview.PrintPreviewRibbonFormExBase(Name, () => XtraPrintingLinks.GridPrintLink.Lines(this)).Show();
        }
    }

    public class GridOptionsBehavior
    {
        public bool Editable { get; set; } = true;
        /// <summary>
        /// AllowAddRows and AllowIncrementalSearch are only stored, so typing starts no search
        /// here. DevExpress searches the focused column as the user types when
        /// AllowIncrementalSearch is on.
        /// </summary>
        public DefaultBoolean AllowAddRows { get; set; }
        public bool AllowIncrementalSearch { get; set; }
    }

    public class GridOptionsDetail
    {
        public bool EnableMasterViewMode { get; set; } = true;
    }

    public class GridOptionsView
    {
        public bool ColumnAutoWidth { get; set; } = true;
        public bool ShowFooter { get; set; }
        /// <summary>
        /// ShowGroupPanel and ShowDetailButtons are only stored, and the grid here has no group
        /// panel, grouping or detail views. DevExpress shows the group panel by default.
        /// </summary>
        public bool ShowGroupPanel { get; set; } = true;
        public bool ShowAutoFilterRow { get; set; }
        public bool ShowDetailButtons { get; set; } = true;
    }

    public class ViewFilter
    {
        readonly GridView view;
        internal ViewFilter(GridView view) { this.view = view; }
        public void Clear() => view.ActiveFilterString = "";
    }
}
