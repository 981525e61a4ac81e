// Stands in for Syncfusion's PopupControlContainer: a panel whose controls pop up in a drop-down below a point, with cancelable open and close.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms
{
    public class PopupControlContainer : Panel
    {
        private readonly ToolStripDropDown dropDown = new ToolStripDropDown();
        private PopupCloseType closeType = PopupCloseType.Deactivated;
        private bool disposing;

        public event CancelEventHandler BeforePopup;
        public event CancelEventHandler BeforeCloseUp;
        public event PopupClosedEventHandler CloseUp;

        public PopupControlContainer()
        {
            BorderStyle = BorderStyle.FixedSingle;
            dropDown.Padding = Padding.Empty;
            ToolStripControlHost host = new ToolStripControlHost(this) { Margin = Padding.Empty, Padding = Padding.Empty, AutoSize = false };
            // Disposed with the drop-down; left to the finalizer, Mono would dispose this panel off the UI thread.
            GC.SuppressFinalize(host);
            dropDown.Items.Add(host);
            dropDown.Closing += DropDown_Closing;
            dropDown.Closed += DropDown_Closed;
        }

        public bool IsShowing
        {
            get { return dropDown.Visible; }
        }

        /// <summary>Opens the container at a screen location, unless a BeforePopup handler cancels.</summary>
        public void ShowPopup(Point location)
        {
            CancelEventArgs e = new CancelEventArgs();
            BeforePopup?.Invoke(this, e);
            if (e.Cancel)
                return;
            dropDown.Items[0].Size = Size;
            closeType = PopupCloseType.Deactivated;
            dropDown.Show(location);
        }

        public void HidePopup(PopupCloseType popupCloseType)
        {
            if (!dropDown.Visible)
                return;
            closeType = popupCloseType;
            dropDown.Close(ToolStripDropDownCloseReason.CloseCalled);
        }

        private void DropDown_Closing(object sender, ToolStripDropDownClosingEventArgs e)
        {
            CancelEventArgs args = new CancelEventArgs();
            BeforeCloseUp?.Invoke(this, args);
            e.Cancel = args.Cancel;
        }

        private void DropDown_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            CloseUp?.Invoke(this, new PopupClosedEventArgs(closeType));
        }

        protected override void Dispose(bool disposing)
        {
            // The drop-down disposes its hosted panel, which is this one: dispose it once only.
            if (disposing && !this.disposing)
            {
                this.disposing = true;
                dropDown.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
