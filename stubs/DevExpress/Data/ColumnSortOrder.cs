// Stand-in for DevExpress.Data: only the members this project calls.
namespace DevExpress.Data
{
    public enum ColumnSortOrder
    {
        None,
        Ascending,
        Descending
    }
}
