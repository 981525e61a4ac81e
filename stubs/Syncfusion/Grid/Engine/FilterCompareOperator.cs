// Stands in for Syncfusion.Grouping's FilterCompareOperator: how a record filter condition compares a field.
namespace Syncfusion.Grouping
{
    public enum FilterCompareOperator
    {
        Equals,
        NotEquals
    }
}
