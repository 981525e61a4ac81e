/*
 * A TabControl subclass that keeps an Alt-key flag from keyboard input and has its own drawing
 * routines. DrawControl paints a visual-style pane around the page area and then calls DrawTab for
 * each tab in index order. DrawTab sizes each tab by its index, raises the selected one, places an
 * optional image and centres the text, showing mnemonic underlines only while the flag set by
 * OnKeyDown is true. UpdateItemSize sets the tab width from the widest image-plus-text across all
 * pages.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.ComponentModel;

using System.Windows.Forms.VisualStyles;

namespace DeviceView.TabsPanel
{
    public class ExtTabControl : TabControl
    {
        private IContainer components;
        /// <summary>
        /// OnKeyDown sets this when the last key down was Alt and clears it on any other key.
        /// DrawTab reads it to choose whether hotkey prefixes are shown.
        /// </summary>
        private bool altKeyPressed = false;
        /// <summary> 
        /// Освободить все используемые ресурсы.
        /// </summary>
        /// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
        protected override void Dispose(bool disposing)
        {
            // components is created in InitializeComponent, so it is released here only on an
            // explicit Dispose call, not from a finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Код, автоматически созданный конструктором компонентов

        /// <summary> 
        /// Требуемый метод для поддержки конструктора — не изменяйте 
        /// содержимое этого метода с помощью редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        #endregion
        public ExtTabControl()
        {
            InitializeComponent();
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
        }
        /// <summary>
        /// Measures each page as image width plus text width, using the paint event's Graphics, and
        /// keeps the maximum. Only the width of ItemSize changes; its height is kept. Example: a
        /// 16-pixel image with text measuring 60.4 gives 76, which wins over a page totalling 50.
        /// </summary>
        private void UpdateItemSize(PaintEventArgs e)
        {
            int menuImageWidth = 0;
            int menuTextWidth = 0;
            int menuMaxWidth = 0;
            int menuItemWidth;
            Graphics g = this.CreateGraphics();

            // Loop through each menu image to find the largest.
            foreach (TabPage page in this.TabPages)
            {
                if (this.ImageList.Images.ContainsKey(page.ImageKey) == true)
                {
                    menuImageWidth = ImageList.Images[page.ImageKey].Width;
                }

                // Convert.ToInt32 rounds the float width to the nearest integer, with halves going
                // to even, so 60.5 becomes 60.
                menuTextWidth = Convert.ToInt32(e.Graphics.MeasureString(page.Text,
                    page.Font).Width);

                // Add the image size to the text size.
                menuItemWidth = menuImageWidth + menuTextWidth;
                if (menuItemWidth > menuMaxWidth)
                {
                    menuMaxWidth = menuItemWidth;
                }
            }
            // Set this size to the largest width of the image plus the text length.
            this.ItemSize = new System.Drawing.Size(menuMaxWidth, this.ItemSize.Height);
        }
        #region Drawing Routines
        internal void DrawControl(Graphics g)
        {
            // Nothing is drawn while the control is hidden.
            if (!Visible)
                return;

            VisualStyleRenderer renderer;
            renderer = new VisualStyleRenderer(VisualStyleElement.Tab.Pane.Normal);
            Rectangle r = this.ClientRectangle;

            // The pane starts from the page display area, shifted down one pixel and widened by
            // one.
            r = this.DisplayRectangle;
            r.Y = r.Y + 1;
            r.Width = r.Width + 1;

            int borderWidth = SystemInformation.Border3DSize.Width;
            // Grows the pane by the 3D border size on every side. With a 2-pixel border,
            // (4,26,101,50) becomes (2,24,105,54).
            r.Inflate(borderWidth, borderWidth);

            renderer.DrawBackground(g, r);

            // Tabs are drawn after the pane so they paint over its top edge.
            for (int i = 0; i < this.TabCount; i++)
            {
                DrawTab(g, this.TabPages[i], i);
            }
        }

        internal void DrawTab(Graphics g, TabPage tabPage, int nIndex)
        {
            Rectangle recBounds = this.GetTabRect(nIndex);
            RectangleF tabTextArea = this.GetTabRect(nIndex);
            // The first tab's box is 200 pixels wide and later boxes are 400, while the text area
            // is 200 pixels wide for every tab, whatever width GetTabRect reported.
            if (nIndex == 0)
            {
                recBounds.Width = 200;
                tabTextArea.Width = 200;
            }
            else
            {
                recBounds.Width = 400;
                tabTextArea.Width = 200;
            }

            bool bSelected = this.SelectedIndex == nIndex;

            VisualStyleRenderer renderer;

            renderer = new VisualStyleRenderer(VisualStyleElement.Tab.Pane.Normal);
            renderer = new VisualStyleRenderer(VisualStyleElement.Tab.TabItem.Pressed);
            // The selected tab is drawn 10 pixels taller in the pressed style. The others move
            // down one pixel in the normal style, so the selected tab stands out.
            if (bSelected)
            {
                recBounds.Height = recBounds.Height + 10;
                renderer = new VisualStyleRenderer(VisualStyleElement.Tab.TabItem.Pressed);
                renderer.DrawBackground(g, recBounds);
                renderer.DrawEdge(g, recBounds, Edges.Diagonal, EdgeStyle.Sunken, EdgeEffects.Flat);
            }
            else
            {
                recBounds.Y = recBounds.Y + 1;
                renderer = new VisualStyleRenderer(VisualStyleElement.Tab.TabItem.Normal);
                renderer.DrawBackground(g, recBounds);
                renderer.DrawEdge(g, recBounds, Edges.Diagonal, EdgeStyle.Sunken, EdgeEffects.Flat);
            }

            // Draw the image
            if(tabPage.ImageIndex>=0&&ImageList != null && ImageList.Images[tabPage.ImageIndex] != null)
            {
                // The image sits 8 pixels in from the tab's left edge. The text area then starts
                // after the image plus 2 pixels and shrinks by the same amount. Example: a
                // 16-pixel image moves the text 26 pixels right, leaving 174 of its 200 pixels.
                int iImagePadding = 8;
                int iTextPadding = 2;
                Image img = ImageList.Images[tabPage.ImageIndex];
                Rectangle recImage = new Rectangle(recBounds.X + iImagePadding, recBounds.Y + 1, img.Width, img.Height);
                float fTotalWidth = iImagePadding + img.Width + iTextPadding;
                // Centres the image vertically. A 30-pixel-high tab with a 16-pixel image adds 7
                // to the image top.
                recImage.Y += (recBounds.Height - img.Height) / 2;
                tabTextArea.X += fTotalWidth;
                tabTextArea.Width -= fTotalWidth;
                g.DrawImage(img, recImage);
            }
            // Center text
            StringFormat stringFormat = new StringFormat();
            stringFormat.Alignment = StringAlignment.Center;
            stringFormat.LineAlignment = StringAlignment.Center;

            // Show underlines the character after an ampersand in the tab text. Hide drops the
            // ampersand without underlining.
            if (altKeyPressed)
            {
                stringFormat.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Show;
            }
            else
            {
                stringFormat.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Hide;
            }
            // Text uses the page's foreground colour but the control's font.
            Brush foreBrush = new SolidBrush(tabPage.ForeColor);
            // Draw string
            g.DrawString(tabPage.Text, this.Font, foreBrush, tabTextArea, stringFormat);
        }
        #endregion
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            // Keys.Menu is the Alt key. Any other key down clears the flag, so underlines appear
            // only while Alt was the most recent key pressed.
            if (e.KeyCode == Keys.Menu)
            {
                altKeyPressed = true;
            }
            else
            {
                altKeyPressed = false;
            }
            // Re-applies the control styles after the flag changes.
            UpdateStyles();
        }
    }
}
