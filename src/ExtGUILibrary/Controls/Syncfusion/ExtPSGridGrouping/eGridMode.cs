/*
 * Because Uninitialized is -1, default(eGridMode) is Flat, not Uninitialized.
 */
namespace ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping
{
    public enum eGridMode
    {
        Uninitialized = -1,
        Flat = 0,
        Hierarchized = 1
    }//enum eGridMode
}//namespace ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping
