// Stands in for Syncfusion's TabControlAdv: a TabControl that draws its tabs in the active and inactive tab colours.
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Tools
{
    public class TabControlAdv : TabControl, ISupportInitialize
    {
        private TabSizeMode sizeMode = TabSizeMode.Normal;
        private Color activeTabColor = SystemColors.ControlLightLight;
        private Color inactiveTabColor = SystemColors.Control;

        public TabControlAdv()
        {
            DrawMode = TabDrawMode.OwnerDrawFixed;
        }

        public new TabPageAdv SelectedTab
        {
            // The selected index may outlive the pages: a control with no page there has no selected tab.
            get { return SelectedIndex < TabPages.Count ? base.SelectedTab as TabPageAdv : null; }
            set { base.SelectedTab = value; }
        }

        public new TabSizeMode SizeMode
        {
            get { return sizeMode; }
            set
            {
                sizeMode = value;
                base.SizeMode = value == TabSizeMode.FillToRight ? System.Windows.Forms.TabSizeMode.FillToRight
                    : value == TabSizeMode.Fixed ? System.Windows.Forms.TabSizeMode.Fixed : System.Windows.Forms.TabSizeMode.Normal;
            }
        }

        public Color ActiveTabColor
        {
            get { return activeTabColor; }
            set { activeTabColor = value; Invalidate(); }
        }

        public Color InactiveTabColor
        {
            get { return inactiveTabColor; }
            set { inactiveTabColor = value; Invalidate(); }
        }

        public Color TabPanelBackColor { get; set; }

        public BorderStyle BorderStyle { get; set; }

        public Color FixedSingleBorderColor { get; set; }

        public bool ThemesEnabled { get; set; }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            if (e.Index < 0 || e.Index >= TabPages.Count)
                return;
            bool active = e.Index == SelectedIndex;
            Color color = active ? activeTabColor : inactiveTabColor;
            using (Brush brush = new SolidBrush(color.A == 0 ? SystemColors.Control : color))
                e.Graphics.FillRectangle(brush, e.Bounds);
            TextRenderer.DrawText(e.Graphics, TabPages[e.Index].Text, Font, e.Bounds, ForeColor,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
            base.OnDrawItem(e);
        }

        public void BeginInit()
        {
            SuspendLayout();
        }

        public void EndInit()
        {
            ResumeLayout(true);
        }
    }
}
