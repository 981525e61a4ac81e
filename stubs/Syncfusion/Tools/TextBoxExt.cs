// Stands in for Syncfusion's TextBoxExt: a TextBox that shows OverflowIndicatorToolTipText as a tooltip while its text is wider than the box.
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Tools
{
    public class TextBoxExt : TextBox
    {
        private readonly ToolTip overflowTip = new ToolTip();

        public string OverflowIndicatorToolTipText { get; set; }

        protected override void OnTextChanged(System.EventArgs e)
        {
            base.OnTextChanged(e);
            bool overflows = TextRenderer.MeasureText(Text, Font).Width > ClientSize.Width;
            overflowTip.SetToolTip(this, overflows ? (OverflowIndicatorToolTipText ?? Text) : null);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                overflowTip.Dispose();
            base.Dispose(disposing);
        }
    }
}
