using System.Windows.Forms;

using GroupHierarchyTools.Tools; 

namespace GroupHierarchyTools.Screen 
{
    /// <summary> 
    /// this class provide a node data that is synchronized with a tree view node. 
    /// </summary> 
    public class HierarchyTreeViewNodeData : HierarchyNodeDataBase 
    {
        #region Attributes 
        /// <summary> the node of the tree view on which this hierarchy is synchronized. </summary> 
        private readonly TreeNode treeViewNode; 
        #endregion Attributes 

        #region constructors 
        /// <summary> 
        /// the constructor of the class. 
        /// </summary> 
        /// <param name="myNodeType"> type of the node. </param> 
        /// <param name="myTreeNode"> the tree node to update. </param> 
        public HierarchyTreeViewNodeData(HierarchyNodeType myNodeType, TreeNode myTreeNode) : base(myNodeType) {
            // The tree node is required: Tag is set without a null check, so a null node throws
            // here.
            treeViewNode = myTreeNode; 
            // Tag links the WinForms node back to its data; the check handler and the save and
            // destroy methods rely on it.
            treeViewNode.Tag = this; 
        }
        #endregion constructors 

        #region properties 
        /// <summary> 
        /// this property give access to the associed tree node. 
        /// </summary> 
        public TreeNode TreeViewNode { 
            get { return treeViewNode; } 
        }
        #endregion properties 

        #region methods 
        /// <summary>
        /// Keeps the WinForms tree shaped like the data tree; children of other data types are not
        /// added to the view.
        /// </summary>
        protected override void ChildAdded(IHierarchyNodeData child) {
            if (child is HierarchyTreeViewNodeData) {
                TreeNode childTreeNode = ((HierarchyTreeViewNodeData)child).treeViewNode;
                if (treeViewNode != null && childTreeNode != null) {
                    // update the tree node
                    treeViewNode.Nodes.Add(childTreeNode);
                }
            }
        }
        
        protected override void ChildRemoved(IHierarchyNodeData child) {
            if (child is HierarchyTreeViewNodeData) {
                TreeNode childTreeNode = ((HierarchyTreeViewNodeData)child).treeViewNode;
                if (treeViewNode != null && childTreeNode != null) {
                    // update the tree node
                    treeViewNode.Nodes.Remove(childTreeNode);
                }
            }
        }

        /// <summary>
        /// Writes Checked only when it differs, which limits AfterCheck events and so feedback
        /// loops with the check handler.
        /// </summary>
        protected override void SelectedStateChanged(IHierarchyNodeData changeSourceElement) {
            if (treeViewNode != null) {
                if (treeViewNode.Checked != IsSelected) {
                    treeViewNode.Checked = IsSelected;
                }
            }
        }
        #endregion methods 
    }
}
