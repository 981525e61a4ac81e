// Stands in for Syncfusion's TreeNodeAdvCollection: the child nodes of a node (an ArrayList, as callers cast it); adding a node makes it a child.
using System.Collections;

namespace Syncfusion.Windows.Forms.Tools
{
    public class TreeNodeAdvCollection : ArrayList
    {
        private readonly TreeNodeAdv owner;

        internal TreeNodeAdvCollection(TreeNodeAdv owner)
        {
            this.owner = owner;
        }

        public new TreeNodeAdv this[int index]
        {
            get { return (TreeNodeAdv)base[index]; }
        }

        public int Add(TreeNodeAdv node)
        {
            return Add((object)node);
        }

        public override int Add(object value)
        {
            TreeNodeAdv node = (TreeNodeAdv)value;
            node.Parent?.Nodes.Remove(node);
            node.Parent = owner;
            int index = base.Add(node);
            owner.OnStructureChanged();
            return index;
        }

        public override void Insert(int index, object value)
        {
            TreeNodeAdv node = (TreeNodeAdv)value;
            node.Parent?.Nodes.Remove(node);
            node.Parent = owner;
            base.Insert(index, node);
            owner.OnStructureChanged();
        }

        public override void Remove(object obj)
        {
            int index = IndexOf(obj);
            if (index >= 0)
                RemoveAt(index);
        }

        public override void RemoveAt(int index)
        {
            TreeNodeAdv node = this[index];
            owner.TreeView?.OnNodeRemoving(node);
            base.RemoveAt(index);
            node.Parent = null;
            owner.OnStructureChanged();
        }

        public override void Clear()
        {
            for (int i = Count - 1; i >= 0; i--)
                RemoveAt(i);
        }
    }
}
