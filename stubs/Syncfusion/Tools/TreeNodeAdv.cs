// Stands in for Syncfusion's TreeNodeAdv: a node of a TreeViewAdv, with its own height, font, colours and images left and right of its text.
using System.Drawing;
using Syncfusion.Drawing;

namespace Syncfusion.Windows.Forms.Tools
{
    public class TreeNodeAdv
    {
        private string text = string.Empty;
        private bool expanded;
        private int? height;
        private Font font;
        private BrushInfo background = new BrushInfo();
        private Color textColor = Color.Empty;
        private int[] leftImageIndices = new int[0], rightImageIndices = new int[0];

        public TreeNodeAdv() : this(string.Empty)
        {
        }

        public TreeNodeAdv(string text)
        {
            this.text = text ?? string.Empty;
            Nodes = new TreeNodeAdvCollection(this);
        }

        internal TreeNodeAdv(TreeViewAdv owner) : this(string.Empty)
        {
            OwnerTree = owner;
            expanded = true;
        }

        /// <summary>Set only on the hidden root node that holds a tree's top-level nodes.</summary>
        internal TreeViewAdv OwnerTree { get; }

        public object Tag { get; set; }

        public string Text
        {
            get { return text; }
            set { text = value ?? string.Empty; Changed(); }
        }

        public TreeNodeAdvCollection Nodes { get; }

        /// <summary>The parent node; top-level nodes have the tree's root node as parent.</summary>
        public TreeNodeAdv Parent { get; internal set; }

        public TreeViewAdv TreeView
        {
            get
            {
                TreeNodeAdv n = this;
                while (n.Parent != null)
                    n = n.Parent;
                return n.OwnerTree;
            }
        }

        public bool HasChildren
        {
            get { return Nodes.Count > 0; }
        }

        public TreeNodeAdv FirstNode
        {
            get { return Nodes.Count > 0 ? Nodes[0] : null; }
        }

        public int Level
        {
            get
            {
                int level = 0;
                for (TreeNodeAdv n = Parent; n != null && n.OwnerTree == null; n = n.Parent)
                    level++;
                return level;
            }
        }

        /// <summary>Expanding or collapsing asks the tree's Before handlers first, which may cancel.</summary>
        public bool Expanded
        {
            get { return expanded; }
            set
            {
                if (value == expanded)
                    return;
                TreeViewAdv tree = TreeView;
                if (tree != null && !tree.OnBeforeExpandChange(this, value))
                    return;
                expanded = value;
                if (tree != null)
                    tree.OnAfterExpandChange(this, value);
            }
        }

        public bool IsSelected
        {
            get
            {
                TreeViewAdv tree = TreeView;
                return tree != null && tree.SelectedNodes.Contains(this);
            }
        }

        /// <summary>Height of the node's row; 0 hides the node. Unset, the tree's item height.</summary>
        public int Height
        {
            get { return height ?? (TreeView != null ? TreeView.ItemHeight : TreeViewAdv.DefaultItemHeight); }
            set { height = value; Changed(); }
        }

        public Font Font
        {
            get { return font; }
            set { font = value; Changed(); }
        }

        public BrushInfo Background
        {
            get { return background; }
            set { background = value ?? new BrushInfo(); Changed(); }
        }

        public Color TextColor
        {
            get { return textColor; }
            set { textColor = value; Changed(); }
        }

        /// <summary>Indices, in the tree's LeftImageList, of the images drawn before the text.</summary>
        public int[] LeftImageIndices
        {
            get { return leftImageIndices; }
            set { leftImageIndices = value ?? new int[0]; Changed(); }
        }

        public int[] RightImageIndices
        {
            get { return rightImageIndices; }
            set { rightImageIndices = value ?? new int[0]; Changed(); }
        }

        public void ResetLeftImageIndices()
        {
            LeftImageIndices = new int[0];
        }

        public void ResetRightImageIndices()
        {
            RightImageIndices = new int[0];
        }

        internal void OnStructureChanged()
        {
            Changed();
        }

        private void Changed()
        {
            TreeView?.OnNodesChanged();
        }

        public override string ToString()
        {
            return text;
        }
    }
}
