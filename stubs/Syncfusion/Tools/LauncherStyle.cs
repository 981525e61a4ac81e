// Stands in for Syncfusion's LauncherStyle: the look of a ToolStripEx's launcher button, kept only.
namespace Syncfusion.Windows.Forms.Tools
{
    public enum LauncherStyle
    {
        Office12,
        VS2005,
        Metro
    }
}
