// Stands in for Syncfusion's TabSizeMode: how a TabControlAdv sizes its tabs.
namespace Syncfusion.Windows.Forms.Tools
{
    public enum TabSizeMode
    {
        Normal,
        Fixed,
        FillToRight
    }
}
