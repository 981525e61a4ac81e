using System.Windows.Forms;
using ExtGUILibrary.Common;
using ExtGUILibrary.Controls.Syncfusion.ExtPSTreeView;
using ExtGUILibrary.Panels.TreeViewScreenPanelSettings;

namespace ExtGUILibrary.Panels
{
    public partial class TreeViewScreenPanel
    {
        /// <summary>
        /// Creates the tree view of a tab: it fills the tab, is named after it, and finds its
        /// bitmaps (background image and node areas) in the kernel's bitmaps folder.
        /// </summary>
        /// <param name="tabSet">tab settings</param>
        /// <returns>created tree view</returns>
        private ExtPSTreeView CreateTreeView(TabSetting tabSet)
        {
            KernelGetFullAbsoluteBitmapsPath getFullAbsoluteBitmapsPath = null;
            if (null != this.kernel)
            {
                getFullAbsoluteBitmapsPath = new KernelGetFullAbsoluteBitmapsPath(this.kernel.GetFullAbsoluteBitmapsPath);
            }

            ExtPSTreeView treeView = new ExtPSTreeView(getFullAbsoluteBitmapsPath, tabSet.TreeViewBackgroundImage);
            treeView.Name = tabSet.Id;
            treeView.Dock = DockStyle.Fill;

            return treeView;
        }
    }
}
