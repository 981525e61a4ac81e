using Syncfusion.Windows.Forms.Tools;

namespace Servo4.SketchViews.CodedViews.Operate.Servo4OperateHMIControls
{
    /// <summary>
    /// Tree of the parameters offered by the Operate parameter selection dialog.
    /// </summary>
    public class PSTreeViewAdvn : TreeViewAdv
    {
    }
}
