// Stands in for the event arguments and handlers of Syncfusion's TreeViewAdv: selection, expand/collapse and node painting.
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;

namespace Syncfusion.Windows.Forms.Tools
{
    public delegate void TreeNodeAdvBeforeSelectEventHandler(object sender, TreeViewAdvCancelableSelectionEventArgs args);

    public delegate void TreeViewAdvNodeEventHandler(object sender, TreeViewAdvNodeEventArgs e);

    public delegate void TreeViewAdvCancelableNodeEventHandler(object sender, TreeViewAdvCancelableNodeEventArgs e);

    public delegate void TreeNodeAdvPaintEventHandler(object sender, TreeNodeAdvPaintEventArgs e);

    /// <summary>The nodes a selection change would leave selected.</summary>
    public class TreeViewAdvSelectionEventArgs : EventArgs
    {
        public TreeViewAdvSelectionEventArgs(ArrayList selectedNodes, TreeViewAdvAction action)
        {
            SelectedNodes = selectedNodes;
            Action = action;
        }

        public ArrayList SelectedNodes { get; }

        public TreeViewAdvAction Action { get; }
    }

    public class TreeViewAdvCancelableSelectionEventArgs : TreeViewAdvSelectionEventArgs
    {
        public TreeViewAdvCancelableSelectionEventArgs(ArrayList selectedNodes, TreeViewAdvAction action) : base(selectedNodes, action)
        {
        }

        public bool Cancel { get; set; }
    }

    public class TreeViewAdvNodeEventArgs : EventArgs
    {
        public TreeViewAdvNodeEventArgs(TreeNodeAdv node)
        {
            Node = node;
        }

        public TreeNodeAdv Node { get; }
    }

    public class TreeViewAdvCancelableNodeEventArgs : CancelEventArgs
    {
        public TreeViewAdvCancelableNodeEventArgs(TreeNodeAdv node)
        {
            Node = node;
        }

        public TreeNodeAdv Node { get; }
    }

    /// <summary>Raised before a node is drawn: a handler may change ForeColor, or set Handled to draw nothing.</summary>
    public class TreeNodeAdvPaintEventArgs : EventArgs
    {
        public TreeNodeAdvPaintEventArgs(TreeNodeAdv node, Graphics graphics, Rectangle bounds, bool selected, Color foreColor)
        {
            Node = node;
            Graphics = graphics;
            Bounds = bounds;
            Selected = selected;
            ForeColor = foreColor;
        }

        public TreeNodeAdv Node { get; }

        public Graphics Graphics { get; }

        public Rectangle Bounds { get; }

        public bool Selected { get; }

        public Color ForeColor { get; set; }

        public bool Handled { get; set; }
    }
}
