// Stand-in for DevExpress Data (not served by any registry): the enums grid summaries and sorting use.
namespace DevExpress.Data
{
    public enum SummaryItemType { Sum }

    public enum ColumnSortOrder { Ascending = 1, Descending }
}
