// Stands in for Syncfusion's TreeSelectionMode and TreeViewAdvAction: how many nodes a TreeViewAdv lets the user select, and what a selection came from.
namespace Syncfusion.Windows.Forms.Tools
{
    public enum TreeSelectionMode
    {
        Single,
        MultiSelectSameParent,
        MultiSelectSameLevel,
        MultiSelectAll
    }

    public enum TreeViewAdvAction
    {
        Unknown,
        ByMouse,
        ByKeyboard
    }
}
