/*
 * Search step direction: Next is zero and Previous is one.
 */
namespace ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping
{
    public enum eSearchWay
    {
        Next,
        Previous
    }
}
