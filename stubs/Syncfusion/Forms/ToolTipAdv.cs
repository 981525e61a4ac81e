// Stands in for Syncfusion's ToolTipAdv: a small popup showing its Text at a screen point over its BrushInfo, until hidden.
using System;
using System.Drawing;
using System.Windows.Forms;
using Syncfusion.Drawing;

namespace Syncfusion.Windows.Forms
{
    public class ToolTipAdv : System.ComponentModel.Component
    {
        private readonly Control owner;
        private readonly ToolStripDropDown popup = new ToolStripDropDown { AutoClose = false, Padding = Padding.Empty };
        private readonly Label label = new Label { AutoSize = true, Padding = new Padding(3) };

        public ToolTipAdv(Control owner)
        {
            this.owner = owner;
            label.Paint += (s, e) => ControlPaint.DrawBorder(e.Graphics, label.ClientRectangle, BorderStyle == BorderStyle.None ? Color.Transparent : ForeColor, ButtonBorderStyle.Solid);
            ToolStripControlHost host = new ToolStripControlHost(label) { Margin = Padding.Empty, Padding = Padding.Empty };
            // Disposed with the popup; left to the finalizer, Mono would dispose the label off the UI thread.
            GC.SuppressFinalize(host);
            popup.Items.Add(host);
        }

        public BrushInfo BackgroundColor { get; set; } = new BrushInfo(SystemColors.Info);

        public Color ForeColor { get; set; } = SystemColors.InfoText;

        public BorderStyle BorderStyle { get; set; } = BorderStyle.FixedSingle;

        public string Text { get; set; } = string.Empty;

        /// <summary>Shows the text with its top-left corner at the screen point.</summary>
        public void ShowPopup(Point screenLocation)
        {
            label.Font = owner.Font;
            label.Text = Text;
            label.ForeColor = ForeColor;
            label.BackColor = BackgroundColor.BackColor;
            popup.Show(screenLocation);
        }

        public void HidePopup()
        {
            HidePopup(PopupCloseType.Done);
        }

        public void HidePopup(PopupCloseType closeType)
        {
            if (popup.Visible)
                popup.Close(ToolStripDropDownCloseReason.CloseCalled);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                popup.Dispose();
            base.Dispose(disposing);
        }
    }
}
