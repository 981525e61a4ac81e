// Stands in for Syncfusion's TreeViewAdv: a tree that lays out and paints its TreeNodeAdv rows itself, with cancelable (multi-)selection and expansion.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Syncfusion.Drawing;

namespace Syncfusion.Windows.Forms.Tools
{
    public class TreeViewAdv : ScrollableControl, ISupportInitialize
    {
        internal const int DefaultItemHeight = 18;
        private const int Indent = 16, ImageSize = 16, ExpanderSize = 9;
        private readonly TreeNodeAdv root;
        private readonly List<KeyValuePair<TreeNodeAdv, Rectangle>> rows = new List<KeyValuePair<TreeNodeAdv, Rectangle>>();
        private TreeNodeAdv selectedNode, activeNode;
        private int updateDepth;
        private bool layoutDirty = true;
        private Point? dragStart;
        private BorderStyle borderStyle = BorderStyle.None;

        public event TreeNodeAdvBeforeSelectEventHandler BeforeSelect;
        public event EventHandler AfterSelect;
        public event TreeViewAdvCancelableNodeEventHandler BeforeExpand;
        public event TreeViewAdvNodeEventHandler AfterExpand;
        public event TreeViewAdvCancelableNodeEventHandler BeforeCollapse;
        public event TreeViewAdvNodeEventHandler AfterCollapse;
        public event TreeNodeAdvPaintEventHandler BeforeNodePaint;
        public event ItemDragEventHandler ItemDrag;

        public TreeViewAdv()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw
                | ControlStyles.UserPaint | ControlStyles.Selectable, true);
            root = new TreeNodeAdv(this);
            SelectedNodes = new SelectedNodesCollection(this);
            AutoScroll = true;
            BackColor = SystemColors.Window;
            HelpTextControl = new Label { Visible = false };
            ToolTipControl = new Label { Visible = false };
        }

        /// <summary>The top-level nodes (children of a hidden root node).</summary>
        public TreeNodeAdvCollection Nodes
        {
            get { return root.Nodes; }
        }

        /// <summary>The selected nodes; adding or removing goes through BeforeSelect/AfterSelect like a click.</summary>
        public SelectedNodesCollection SelectedNodes { get; }

        /// <summary>The node selected last; setting it makes it the only selected node (the node already selected alone: no change, no event).</summary>
        public TreeNodeAdv SelectedNode
        {
            get { return SelectedNodes.Contains(selectedNode) ? selectedNode : (SelectedNodes.Count > 0 ? (TreeNodeAdv)SelectedNodes[0] : null); }
            set { if (value != SelectedNode || SelectedNodes.Count > 1) ChangeSelection(value == null ? new ArrayList() : new ArrayList { value }, TreeViewAdvAction.Unknown, value); }
        }

        /// <summary>The node with the keyboard focus.</summary>
        public TreeNodeAdv ActiveNode
        {
            get { return activeNode ?? SelectedNode; }
            set { activeNode = value; if (value != null) EnsureVisible(value); Invalidate(); }
        }

        public TreeSelectionMode SelectionMode { get; set; }

        public ImageList LeftImageList { get; set; }

        public ImageList RightImageList { get; set; }

        public bool FullRowSelect { get; set; }

        public BrushInfo SelectedNodeBackground { get; set; } = new BrushInfo(SystemColors.Highlight);

        public BrushInfo InactiveSelectedNodeBackground { get; set; } = new BrushInfo(SystemColors.ControlDark);

        /// <summary>When set, BeforeNodePaint is raised before each node is drawn.</summary>
        public bool OwnerDrawNodes { get; set; }

        public bool KeepDragCapturePoint { get; set; }

        public bool SuspendExpandRecalculate { get; set; }

        public Label HelpTextControl { get; }

        public Label ToolTipControl { get; }

        public StyleNamePairCollection BaseStylePairs { get; } = new StyleNamePairCollection();

        public Color BorderColor { get; set; } = SystemColors.ControlDark;

        public BorderStyle BorderStyle
        {
            get { return borderStyle; }
            set { borderStyle = value; Invalidate(); }
        }

        internal int ItemHeight
        {
            get { return Math.Max(DefaultItemHeight, Font.Height + 4); }
        }

        public void BeginUpdate()
        {
            updateDepth++;
        }

        public void EndUpdate()
        {
            if (updateDepth > 0 && --updateDepth == 0)
                OnNodesChanged();
        }

        public void BeginInit()
        {
            BeginUpdate();
        }

        public void EndInit()
        {
            EndUpdate();
        }

        /// <summary>Replaces the selection by the given nodes, as a user action would.</summary>
        public void SetSelectedNode(ArrayList newSelectedNodes, ArrayList oldSelectedNodes, TreeViewAdvAction action, bool raiseEvents, bool updateActiveNode)
        {
            TreeNodeAdv last = newSelectedNodes.Count > 0 ? (TreeNodeAdv)newSelectedNodes[newSelectedNodes.Count - 1] : null;
            ChangeSelection(new ArrayList(newSelectedNodes), action, last);
            if (updateActiveNode && last != null)
                ActiveNode = last;
        }

        /// <summary>The node whose row holds the client point, or null.</summary>
        public TreeNodeAdv GetNodeAtPoint(Point point, bool includeImages, bool fullRow)
        {
            // includeImages and fullRow are ignored here: a point at any X within a row's height,
            // even left of the node or past its text, gives that row's node, while Syncfusion's
            // TreeViewAdv uses these flags to decide whether the image area and the rest of the
            // row count as hits.
            EnsureLayout();
            Point p = new Point(point.X - AutoScrollPosition.X, point.Y - AutoScrollPosition.Y);
            foreach (KeyValuePair<TreeNodeAdv, Rectangle> row in rows)
                if (p.Y >= row.Value.Top && p.Y < row.Value.Bottom)
                    return row.Key;
            return null;
        }

        public TreeNodeAdv GetNodeAtPoint(Point point)
        {
            return GetNodeAtPoint(point, true, true);
        }

        /// <summary>Expands the node's ancestors and scrolls its row into view.</summary>
        public void EnsureVisible(TreeNodeAdv node)
        {
            for (TreeNodeAdv n = node.Parent; n != null && n != root; n = n.Parent)
                n.Expanded = true;
            EnsureLayout();
            foreach (KeyValuePair<TreeNodeAdv, Rectangle> row in rows)
            {
                if (row.Key != node)
                    continue;
                int top = -AutoScrollPosition.Y;
                if (row.Value.Top < top)
                    AutoScrollPosition = new Point(-AutoScrollPosition.X, row.Value.Top);
                else if (row.Value.Bottom > top + ClientSize.Height)
                    AutoScrollPosition = new Point(-AutoScrollPosition.X, row.Value.Bottom - ClientSize.Height);
            }
        }

        #region Selection and expansion

        internal bool ChangeSelection(ArrayList nodes, TreeViewAdvAction action, TreeNodeAdv primary)
        {
            TreeViewAdvCancelableSelectionEventArgs e = new TreeViewAdvCancelableSelectionEventArgs(nodes, action);
            BeforeSelect?.Invoke(this, e);
            if (e.Cancel)
                return false;
            SelectedNodes.Replace(nodes);
            selectedNode = primary;
            Invalidate();
            AfterSelect?.Invoke(this, EventArgs.Empty);
            return true;
        }

        internal bool OnBeforeExpandChange(TreeNodeAdv node, bool expand)
        {
            TreeViewAdvCancelableNodeEventArgs e = new TreeViewAdvCancelableNodeEventArgs(node);
            (expand ? BeforeExpand : BeforeCollapse)?.Invoke(this, e);
            return !e.Cancel;
        }

        internal void OnAfterExpandChange(TreeNodeAdv node, bool expanded)
        {
            OnNodesChanged();
            (expanded ? AfterExpand : AfterCollapse)?.Invoke(this, new TreeViewAdvNodeEventArgs(node));
        }

        internal void OnNodeRemoving(TreeNodeAdv node)
        {
            if (SelectedNodes.Contains(node))
                SelectedNodes.RemoveSilently(node);
            if (activeNode == node)
                activeNode = null;
        }

        internal void OnNodesChanged()
        {
            layoutDirty = true;
            if (updateDepth == 0)
                Invalidate();
        }

        private bool CanJoinSelection(TreeNodeAdv node)
        {
            TreeNodeAdv first = SelectedNodes.Count > 0 ? (TreeNodeAdv)SelectedNodes[0] : null;
            switch (SelectionMode)
            {
                case TreeSelectionMode.MultiSelectAll: return true;
                case TreeSelectionMode.MultiSelectSameParent: return first == null || first.Parent == node.Parent;
                case TreeSelectionMode.MultiSelectSameLevel: return first == null || first.Level == node.Level;
                default: return false;
            }
        }

        #endregion

        #region Layout and painting

        private void EnsureLayout()
        {
            if (!layoutDirty)
                return;
            layoutDirty = false;
            rows.Clear();
            int y = 0, width = 0;
            using (Graphics g = CreateGraphics())
                AddRows(g, root.Nodes, ref y, ref width);
            AutoScrollMinSize = new Size(width, y);
        }

        private void AddRows(Graphics g, TreeNodeAdvCollection nodes, ref int y, ref int width)
        {
            foreach (TreeNodeAdv node in nodes)
            {
                int h = node.Height;
                if (h > 0)
                {
                    int textWidth = TextRenderer.MeasureText(g, node.Text, node.Font ?? Font).Width;
                    int w = TextLeft(node) + textWidth + node.RightImageIndices.Length * ImageSize + 4;
                    rows.Add(new KeyValuePair<TreeNodeAdv, Rectangle>(node, new Rectangle(0, y, w, h)));
                    width = Math.Max(width, w);
                    y += h;
                }
                if (node.Expanded)
                    AddRows(g, node.Nodes, ref y, ref width);
            }
        }

        private int ExpanderLeft(TreeNodeAdv node)
        {
            return 2 + node.Level * Indent;
        }

        private int TextLeft(TreeNodeAdv node)
        {
            return ExpanderLeft(node) + Indent + node.LeftImageIndices.Length * ImageSize + 2;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            EnsureLayout();
            Graphics g = e.Graphics;
            g.TranslateTransform(AutoScrollPosition.X, AutoScrollPosition.Y);
            foreach (KeyValuePair<TreeNodeAdv, Rectangle> row in rows)
            {
                Rectangle r = row.Value;
                if (r.Bottom + AutoScrollPosition.Y < 0 || r.Top + AutoScrollPosition.Y > ClientSize.Height)
                    continue;
                PaintNode(g, row.Key, FullRowSelect ? new Rectangle(0, r.Top, Math.Max(r.Width, ClientSize.Width - AutoScrollPosition.X), r.Height) : r);
            }
            g.ResetTransform();
            if (borderStyle == BorderStyle.FixedSingle)
                ControlPaint.DrawBorder(g, ClientRectangle, BorderColor, ButtonBorderStyle.Solid);
            else if (borderStyle == BorderStyle.Fixed3D)
                ControlPaint.DrawBorder3D(g, ClientRectangle, Border3DStyle.Sunken);
        }

        private void PaintNode(Graphics g, TreeNodeAdv node, Rectangle r)
        {
            bool selected = node.IsSelected;
            bool defaultHighlight = SelectedNodeBackground.BackColor == SystemColors.Highlight;
            Color fore = node.TextColor.IsEmpty ? ForeColor : node.TextColor;
            if (selected && defaultHighlight)
                fore = SystemColors.HighlightText;
            if (OwnerDrawNodes)
            {
                TreeNodeAdvPaintEventArgs args = new TreeNodeAdvPaintEventArgs(node, g, r, selected, fore);
                BeforeNodePaint?.Invoke(this, args);
                if (args.Handled)
                    return;
                fore = args.ForeColor;
            }
            Font font = node.Font ?? Font;
            int textLeft = TextLeft(node);
            Rectangle textRect = new Rectangle(textLeft, r.Top, TextRenderer.MeasureText(g, node.Text, font).Width + 2, r.Height);
            Rectangle fill = FullRowSelect ? r : textRect;
            node.Background.Fill(g, fill);
            if (selected)
                (Focused ? SelectedNodeBackground : InactiveSelectedNodeBackground).Fill(g, fill);

            if (node.HasChildren)
            {
                Rectangle box = new Rectangle(ExpanderLeft(node) + (Indent - ExpanderSize) / 2, r.Top + (r.Height - ExpanderSize) / 2, ExpanderSize - 1, ExpanderSize - 1);
                g.FillRectangle(SystemBrushes.Window, box);
                g.DrawRectangle(SystemPens.ControlDark, box);
                int mid = box.Top + box.Height / 2, center = box.Left + box.Width / 2;
                g.DrawLine(SystemPens.ControlText, box.Left + 2, mid, box.Right - 2, mid);
                if (!node.Expanded)
                    g.DrawLine(SystemPens.ControlText, center, box.Top + 2, center, box.Bottom - 2);
            }
            DrawImages(g, LeftImageList, node.LeftImageIndices, ExpanderLeft(node) + Indent, r);
            TextRenderer.DrawText(g, node.Text, font, textRect, fore, TextFormatFlags.VerticalCenter | TextFormatFlags.Left | TextFormatFlags.NoPrefix);
            DrawImages(g, RightImageList, node.RightImageIndices, textRect.Right + 2, r);
        }

        private static void DrawImages(Graphics g, ImageList list, int[] indices, int left, Rectangle row)
        {
            if (list == null)
                return;
            for (int i = 0; i < indices.Length; i++)
            {
                int index = indices[i];
                if (index >= 0 && index < list.Images.Count)
                {
                    int size = Math.Min(ImageSize, row.Height);
                    g.DrawImage(list.Images[index], new Rectangle(left + i * ImageSize, row.Top + (row.Height - size) / 2, size, size));
                }
            }
        }

        #endregion

        #region Mouse and keyboard

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Focus();
            TreeNodeAdv node = GetNodeAtPoint(e.Location, true, true);
            if (node == null || e.Button != MouseButtons.Left)
                return;
            int x = e.X - AutoScrollPosition.X;
            if (node.HasChildren && x >= ExpanderLeft(node) && x < ExpanderLeft(node) + Indent)
            {
                node.Expanded = !node.Expanded;
                return;
            }
            if ((ModifierKeys & (Keys.Control | Keys.Shift)) != 0 && CanJoinSelection(node))
            {
                ArrayList nodes = new ArrayList(SelectedNodes);
                if (nodes.Contains(node) && (ModifierKeys & Keys.Control) != 0)
                    nodes.Remove(node);
                else if (!nodes.Contains(node))
                    nodes.Add(node);
                ChangeSelection(nodes, TreeViewAdvAction.ByMouse, node);
            }
            else if (!(SelectedNodes.Count == 1 && SelectedNodes.Contains(node)))
                ChangeSelection(new ArrayList { node }, TreeViewAdvAction.ByMouse, node);
            activeNode = node;
            dragStart = e.Location;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (dragStart.HasValue && e.Button == MouseButtons.Left && SelectedNodes.Count > 0
                && (Math.Abs(e.X - dragStart.Value.X) > SystemInformation.DragSize.Width || Math.Abs(e.Y - dragStart.Value.Y) > SystemInformation.DragSize.Height))
            {
                dragStart = null;
                ItemDrag?.Invoke(this, new ItemDragEventArgs(MouseButtons.Left, SelectedNodes.Cast<TreeNodeAdv>().ToArray()));
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            dragStart = null;
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            TreeNodeAdv node = GetNodeAtPoint(e.Location, true, true);
            if (node != null && node.HasChildren)
                node.Expanded = !node.Expanded;
            base.OnMouseDoubleClick(e);
        }

        protected override bool IsInputKey(Keys keyData)
        {
            switch (keyData & Keys.KeyCode)
            {
                case Keys.Up:
                case Keys.Down:
                case Keys.Left:
                case Keys.Right:
                    return true;
            }
            return base.IsInputKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            EnsureLayout();
            TreeNodeAdv current = ActiveNode;
            int index = rows.FindIndex(r => r.Key == current);
            TreeNodeAdv target = null;
            switch (e.KeyCode)
            {
                case Keys.Up: target = index > 0 ? rows[index - 1].Key : null; break;
                case Keys.Down: target = index + 1 < rows.Count ? rows[index + 1].Key : null; break;
                case Keys.Left:
                    if (current != null && current.Expanded && current.HasChildren) current.Expanded = false;
                    else if (current != null && current.Parent != root) target = current.Parent;
                    break;
                case Keys.Right:
                    if (current != null && current.HasChildren) current.Expanded = true;
                    break;
            }
            if (target != null && ChangeSelection(new ArrayList { target }, TreeViewAdvAction.ByKeyboard, target))
                ActiveNode = target;
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            OnNodesChanged();
        }

        #endregion

        /// <summary>The selected nodes of a TreeViewAdv; Add and Remove ask the tree, which may refuse.</summary>
        public class SelectedNodesCollection : ArrayList
        {
            private readonly TreeViewAdv tree;

            internal SelectedNodesCollection(TreeViewAdv tree)
            {
                this.tree = tree;
            }

            public override int Add(object value)
            {
                if (Contains(value))
                    return IndexOf(value);
                ArrayList nodes = new ArrayList(this) { value };
                tree.ChangeSelection(nodes, TreeViewAdvAction.Unknown, (TreeNodeAdv)value);
                return IndexOf(value);
            }

            public override void Remove(object obj)
            {
                if (!Contains(obj))
                    return;
                ArrayList nodes = new ArrayList(this);
                nodes.Remove(obj);
                tree.ChangeSelection(nodes, TreeViewAdvAction.Unknown, nodes.Count > 0 ? (TreeNodeAdv)nodes[nodes.Count - 1] : null);
            }

            public override void Clear()
            {
                if (Count > 0)
                    tree.ChangeSelection(new ArrayList(), TreeViewAdvAction.Unknown, null);
            }

            internal void Replace(ICollection nodes)
            {
                base.Clear();
                foreach (object node in nodes)
                    base.Add(node);
            }

            internal void RemoveSilently(object node)
            {
                base.Remove(node);
            }
        }
    }
}
