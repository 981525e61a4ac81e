/*
 * Sort states. None is zero, so it is the default value.
 */
namespace ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping
{
    public enum eColumnSortDirection
    {
        None,
        Ascending,
        Descending
    }
}
