// Stands in for Syncfusion's PopupCloseType: why a popup (drop-down container, tooltip) was closed.
namespace Syncfusion.Windows.Forms
{
    public enum PopupCloseType
    {
        None,
        Done,
        Canceled,
        Deactivated,
        Accept
    }
}
