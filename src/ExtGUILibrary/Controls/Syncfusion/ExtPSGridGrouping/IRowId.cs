/*
 * Interface with a single read-only string property, RowId.
 */
namespace ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping
{
    public interface IRowId
    {
        #region Methods/interface

        string RowId
        {
            get;
        }

        #endregion //Methods/interface
    }
}
