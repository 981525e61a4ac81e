// Stands in for Syncfusion's CaptionAlignment, CaptionStyle and CaptionTextStyle: where and how a ToolStripEx draws its caption.
namespace Syncfusion.Windows.Forms.Tools
{
    public enum CaptionAlignment
    {
        Near,
        Center,
        Far
    }

    public enum CaptionStyle
    {
        Top,
        Bottom
    }

    public enum CaptionTextStyle
    {
        Plain,
        Shadow
    }
}
