/*
 * Draws a decorative frame around a device picture, with the frame art built from slices of one
 * resource bitmap. The constructor fixes the sizes, then cuts Resources.Frame into corner, edge
 * and bottom-right pieces once. OnPaint stretches those pieces to the control's current size in an
 * off-screen buffer, then copies the buffer to the screen. SetDeviceBitmap loads a file, scales it
 * to a square thumbnail and repaints. OnSizeChanged drops the buffer so the next paint rebuilds it
 * at the new size.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using DeviceDomain.DeviceView.TabsPanel.IdentificationPanel.Properties;

namespace DeviceDomain.DeviceView.TabsPanel.IdentificationPanel.Screen
{
    public partial class FrameIdentification : UserControl
    {
        /// <summary>
        /// Slices of Resources.Frame cut in PrepareBackground: Top1/Top3 and Bottom1 are corners,
        /// Top2 and Bottom2 are horizontal edges, Middle1 and Middle3 are vertical edges, and
        /// Bottom3 is the bottom-right block.
        /// </summary>
        private Bitmap imageTop1 = null;
        private Bitmap imageTop2 = null;
        private Bitmap imageTop3 = null;
        private Bitmap imageMiddle1 = null;
        private Bitmap imageMiddle3 = null;
        private Bitmap imageBottom1 = null;
        private Bitmap imageBottom2 = null;
        private Bitmap imageBottom3 = null;

        private Bitmap imagePaperFrame = null;
        private Image imageDevice = null;

        /// <summary>
        /// Pixel thickness of the border, used both when cutting the slices and when placing them.
        /// </summary>
        private int borderSize;

        /// <summary>
        /// The device thumbnail is deviceSize by deviceSize and sits at (30, 27) from the paper
        /// frame's top-left corner.
        /// </summary>
        private int devicePosX ;
        private int devicePosY ;
        private int deviceSize ;

        /// <summary>
        /// Size of the bottom-right block, which is cut at full size and never stretched.
        /// </summary>
        int paperclipWidth;
        int paperclipHeight;

        public FrameIdentification()
        {
            this.InitializeComponent();
            this.DoubleBuffered = true;
            this.borderSize = 20;

            paperclipWidth = 200;
            paperclipHeight = 70;

            devicePosX = 30;
            devicePosY = 27;
            deviceSize = 305;

            // The slices must exist before the first paint, so they are cut here, after the sizes
            // above are set.
            this.PrepareBackground();
        }

        public void SetDeviceBitmap(string filename)
        {
            Image bitmap = ImageFromFile(filename); 
            // When the file is missing, the current thumbnail stays unchanged.
            if (bitmap != null) 
            {
                this.imageDevice = this.CreateThumbnailImage(bitmap, deviceSize, deviceSize);
                this.Refresh();
            }
        }

        private void PrepareBackground()
        {
            int w = Resources.Frame.Width;
            int h = Resources.Frame.Height;
            System.Drawing.Imaging.PixelFormat pf = Properties.Resources.Frame.PixelFormat;

            this.imageTop1 = Resources.Frame.Clone(new Rectangle(0, 0, this.borderSize, this.borderSize), pf);
            // With a 100 px wide frame and a 20 px border, this slice starts at x=20 and is 59 px
            // wide.
            this.imageTop2 = Resources.Frame.Clone(new Rectangle(this.borderSize, 0, w - 1 - 2 * this.borderSize, this.borderSize), pf);
            this.imageTop3 = Resources.Frame.Clone(new Rectangle(w - this.borderSize, 0, this.borderSize, this.borderSize), pf);
            this.imageMiddle1 = Resources.Frame.Clone(new Rectangle(0, this.borderSize, this.borderSize, h - 2 * this.borderSize), pf);
            this.imageMiddle3 = Resources.Frame.Clone(new Rectangle(w - this.borderSize, this.borderSize, this.borderSize, h - 2 * this.borderSize), pf);
            this.imageBottom1 = Resources.Frame.Clone(new Rectangle(0, h - this.borderSize, this.borderSize, this.borderSize), pf);
            // The width is w-1-20-200, so the frame must be wider than 221 px. Otherwise the width
            // is zero or negative and Clone throws.
            this.imageBottom2 = Resources.Frame.Clone(new Rectangle(this.borderSize, h - this.borderSize, w - 1 - this.borderSize-paperclipWidth, this.borderSize), pf);

            // This slice is taken from the frame's bottom-right corner, so the frame must be at
            // least 200 by 70 px.
            this.imageBottom3 = Resources.Frame.Clone(new Rectangle(w - paperclipWidth, h - paperclipHeight, paperclipWidth,paperclipHeight), pf);

            this.imagePaperFrame = Resources.PaperFrame;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            //coorrection for rendering optimisation
            if (_backBuffer == null) 
            {
                // The buffer is sized to the control when it is created. OnSizeChanged clears it
                // so a new one is made after each resize.
                _backBuffer = new Bitmap(this.Width, this.Height, Properties.Resources.Frame.PixelFormat);
            }

            //endo fo correction

            Graphics g = Graphics.FromImage(_backBuffer);
            if (g != null)
            {
                g.SmoothingMode = SmoothingMode.AntiAlias;

                g.DrawImage(this.imageTop1, 0, 0);
                // Edges are stretched to the control. For the designer size of 232 px, the top
                // edge is drawn 192 px wide.
                g.DrawImage(this.imageTop2, this.borderSize, 0, this.Width - 2 * this.borderSize, this.borderSize);
                g.DrawImage(this.imageTop3, this.Width - this.borderSize, 0);
                g.DrawImage(this.imageMiddle1, 0, this.borderSize, this.borderSize, this.Height - 2 * this.borderSize);
                g.DrawImage(this.imageMiddle3, this.Width - this.borderSize, this.borderSize, this.borderSize, this.Height - 2 * this.borderSize);
                g.DrawImage(this.imageBottom1, 0, this.Height - this.borderSize);
                // The bottom edge stops before the 200 px bottom-right block. At 232 px wide it is
                // drawn only 12 px long.
                g.DrawImage(this.imageBottom2, this.borderSize, this.Height - this.borderSize, this.Width - this.borderSize-this.paperclipWidth, this.borderSize);

                g.DrawImage(this.imagePaperFrame, this.Width-this.imagePaperFrame.Width, this.Height-this.imagePaperFrame.Height);

                if (this.imageDevice != null)
                {
                    // Positioned relative to the paper frame, so the thumbnail moves with the
                    // bottom-right corner.
                    g.DrawImage(this.imageDevice, this.Width-this.imagePaperFrame.Width+this.devicePosX, this.Height-this.imagePaperFrame.Height+this.devicePosY );
                }
              // Drawn after the device image so the bottom-right block covers it.
              g.DrawImage(this.imageBottom3, this.Width-this.imageBottom3.Width, this.Height-this.imageBottom3.Height);

              g.Dispose();
               //cxoreection for rendering optimisation
                e.Graphics.DrawImage(_backBuffer, 0, 0, this.Width, this.Height);
              // end of correction
            }
        }
        /// <summary>
        /// Create a resized bitmap from an existing image.
        /// </summary>
        /// <param name="sourceImage">
        /// source image
        /// </param>
        /// <param name="maxWidth">
        /// maximum width
        /// </param>
        /// <param name="maxHeight">
        /// maximum height
        /// </param>
        /// <returns>
        /// return new resized bitmap
        /// </returns>
        private Bitmap CreateThumbnailImage(Image sourceImage, int maxWidth, int maxHeight)
        {
            Bitmap bitmap = null;

            int w, h;
            double srcHeight = sourceImage.Height;
            double srcWidth = sourceImage.Width;
            double hRatio;
            double wRatio;

            // A ratio above 1 enlarges small images. For a 610x305 source into 305x305, wRatio is
            // 0.5, and 305*0.5=152.5 is not above 305, so the width ratio is used.
            wRatio = maxWidth / srcWidth;
            hRatio = maxHeight / srcHeight;

            // The image is scaled by whichever ratio keeps both sides within bounds. For 200x400,
            // 400*1.525=610 is above 305, so hRatio 0.7625 gives w=Convert.ToInt32(152.5)=152 and
            // h=305.
            if ((sourceImage.Height * wRatio) > maxHeight)
            {
                w = Convert.ToInt32(hRatio * sourceImage.Width);
                h = Convert.ToInt32(hRatio * sourceImage.Height);
            }
            else
            {
                w = Convert.ToInt32(wRatio * sourceImage.Width);
                h = Convert.ToInt32(wRatio * sourceImage.Height);
            }

            // The canvas is always the full requested size, and the transparent margins centre the
            // image. In the 610x305 case, h=152 and the image is drawn at y=(305-152)/2=76.
            bitmap = new Bitmap(maxWidth, maxHeight);
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.Clear(Color.Transparent);

                g.DrawImage(sourceImage, (maxWidth - w) / 2
                    , (maxHeight - h) / 2, w, h);
            }
            return bitmap;
        }

        /// <summary>
        /// Load an image from a file if it exists
        /// </summary>
        /// <param name="filename">
        /// the name of file to load
        /// </param>
        /// <returns>
        /// the Image loaded, null if the file does not exist
        /// </returns>
        private Image ImageFromFile(string filename)
        {
            Image img = null;

            // Existence is checked on the name as given, while loading uses backslashes converted
            // to the platform separator.
            bool ok = File.Exists(filename);
            if (ok)
            {
                img = Image.FromFile(filename.Replace('\\', Path.DirectorySeparatorChar));
            }

            return img;
        }
        //all below is required for rendering optimisation
        Bitmap _backBuffer = null;
        /// <summary>
        /// The old buffer matches the old size, so it is disposed here and OnPaint creates a fresh
        /// one.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            if (_backBuffer != null)
            {
                _backBuffer.Dispose();
                _backBuffer = null;
            }
            base.OnSizeChanged(e);
        }
    }
}
