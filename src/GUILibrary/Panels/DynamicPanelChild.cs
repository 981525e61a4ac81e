/*
 * A movable box that has a caption bar at the top and a content panel filling the rest. The
 * caption label carries the title and its font. Pressing on the label records the press point, and
 * dragging with the left button moves the whole child by the mouse's offset from that point. The
 * close button asks the parent DynamicPanel to close this child, and does nothing when the parent
 * is any other control.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace GUILibrary.Panels
{
    /// <summary>
    /// Instrument of a DynamicPanel: a caption bar (pnTop) with its title and close button, that
    /// also drags the child, above the content area (pnContainer).
    /// </summary>
    public class DynamicPanelChild : UserControl
    {
        protected Panel pnTop;
        protected Panel pnContainer;
        protected Button btnClose;
        private readonly Label lblCaption;
        /// <summary>
        /// The point where the mouse was pressed, in the caption label's own coordinates;
        /// OnCaptionMouseMove reads it.
        /// </summary>
        private Point dragStart;

        public DynamicPanelChild()
        {
            // The Fill controls are added before the edge-docked ones because WinForms docks from
            // the last-added control backwards. The top bar and the close button therefore take
            // their edges first, and the Fill control gets the space that is left.
            pnContainer = new Panel { Dock = DockStyle.Fill, Name = "pnContainer" };
            pnTop = new Panel { Dock = DockStyle.Top, Height = 24, Name = "pnTop", BackColor = SystemColors.ActiveCaption };
            btnClose = new Button { Text = "X", FlatStyle = FlatStyle.Flat, Size = new Size(24, 24), Dock = DockStyle.Right, Name = "btnClose" };
            lblCaption = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleLeft, ForeColor = SystemColors.ActiveCaptionText };
            pnTop.Controls.Add(lblCaption);
            pnTop.Controls.Add(btnClose);
            Controls.Add(pnContainer);
            Controls.Add(pnTop);
            BorderStyle = BorderStyle.FixedSingle;

            btnClose.Click += OnCloseClick;
            // Only the label takes drag events, so presses on the close button or on the content
            // never move the child.
            lblCaption.MouseDown += OnCaptionMouseDown;
            lblCaption.MouseMove += OnCaptionMouseMove;
        }

        /// <summary>
        /// Title shown in the caption bar
        /// </summary>
        public string CaptionTitle
        {
            get { return lblCaption.Text; }
            set { lblCaption.Text = value; }
        }

        public Font CaptionTitleFont
        {
            get { return lblCaption.Font; }
            set { lblCaption.Font = value; }
        }

        private void OnCloseClick(object sender, EventArgs e)
        {
            // CloseChild is called only when the direct parent is a DynamicPanel; on any other
            // parent the click is ignored.
            DynamicPanel owner = Parent as DynamicPanel;
            if (owner != null)
                owner.CloseChild(this);
        }

        private void OnCaptionMouseDown(object sender, MouseEventArgs e)
        {
            dragStart = e.Location;
        }

        private void OnCaptionMouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
                Location = new Point(Left + e.X - dragStart.X, Top + e.Y - dragStart.Y);
        }
    }
}
