// Stands in for Syncfusion's ToolStripEx: a ToolStrip that can show its Text as a caption strip above or below its items.
using System.Drawing;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Tools
{
    public class ToolStripEx : ToolStrip
    {
        private const int CaptionHeight = 16;
        private bool showCaption = true;
        private CaptionStyle captionStyle = CaptionStyle.Bottom;

        public enum ColorScheme
        {
            Blue,
            Silver,
            Black
        }

        public ColorScheme OfficeColorScheme { get; set; }

        public LauncherStyle LauncherStyle { get; set; }

        public bool ShowLauncher { get; set; }

        public bool Office12Mode { get; set; }

        public Image Image { get; set; }

        public CaptionAlignment CaptionAlignment { get; set; }

        public CaptionTextStyle CaptionTextStyle { get; set; }

        public bool ShowCaption
        {
            get { return showCaption; }
            set { showCaption = value; UpdateCaptionPadding(); }
        }

        public CaptionStyle CaptionStyle
        {
            get { return captionStyle; }
            set { captionStyle = value; UpdateCaptionPadding(); }
        }

        private void UpdateCaptionPadding()
        {
            Padding = !showCaption ? Padding.Empty
                : captionStyle == CaptionStyle.Top ? new Padding(0, CaptionHeight, 0, 0) : new Padding(0, 0, 0, CaptionHeight);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (!showCaption || string.IsNullOrEmpty(Text))
                return;
            Rectangle r = captionStyle == CaptionStyle.Top
                ? new Rectangle(0, 0, Width, CaptionHeight)
                : new Rectangle(0, Height - CaptionHeight, Width, CaptionHeight);
            TextFormatFlags flags = TextFormatFlags.VerticalCenter
                | (CaptionAlignment == CaptionAlignment.Far ? TextFormatFlags.Right
                : CaptionAlignment == CaptionAlignment.Center ? TextFormatFlags.HorizontalCenter : TextFormatFlags.Left);
            if (CaptionTextStyle == CaptionTextStyle.Shadow)
            {
                Rectangle shadow = r;
                shadow.Offset(1, 1);
                TextRenderer.DrawText(e.Graphics, Text, Font, shadow, SystemColors.ControlLight, flags);
            }
            TextRenderer.DrawText(e.Graphics, Text, Font, r, ForeColor, flags);
        }
    }
}
