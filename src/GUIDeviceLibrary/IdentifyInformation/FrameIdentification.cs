/*
 * A user control that draws a resizable framed panel with a paper sheet and an optional device
 * picture in its lower right. The constructor sets the pixel sizes and then slices the Frame
 * resource into corner, edge and paperclip pieces. OnPaint stretches those pieces into a back
 * buffer the size of the control and copies the buffer to the screen. SetDeviceBitmap loads an
 * image file, fits it into a square thumbnail, replaces the previous one and repaints. Resizing
 * drops the back buffer, so the next paint rebuilds it at the new size.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.IO;

namespace GUIDeviceLibrary.IdentifyInformation
{
    /// <summary>
    /// Description of FrameIdentification.
    /// </summary>
    public class FrameIdentification : UserControl
    {
#region Components
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Slices of the Frame resource, cut once by PrepareBackground: corners are drawn at their
        /// own size, while edge strips are stretched to the control's current size.
        /// </summary>
        private Bitmap imageTop1 = null;
        private Bitmap imageTop2 = null;
        private Bitmap imageTop3 = null;
        private Bitmap imageMiddle1 = null;
        private Bitmap imageMiddle3 = null;
        private Bitmap imageBottom1 = null;
        private Bitmap imageBottom2 = null;
        private Bitmap imageBottom3 = null;
        private Bitmap imageBottom4 = null;
        /// <summary>
        /// PaperFrame resource fitted into a paperSize square.
        /// </summary>
        private Bitmap imagePaperFrame = null;
        /// <summary>
        /// Current device thumbnail, null until SetDeviceBitmap loads a file; this control disposes
        /// it when it is replaced.
        /// </summary>
        private Image imageDevice = null;

        /// <summary>
        /// Side in pixels of each corner square and thickness of each edge strip, used both to cut
        /// the source and to draw.
        /// </summary>
        private int borderSize;
        /// <summary>
        /// Offsets of the thumbnail from the paper's nominal origin: with the paper drawn 10 px in
        /// from that origin, 10 and 13 put the thumbnail 20 px right of and 23 px below the paper's
        /// top-left corner.
        /// </summary>
        private int devicePosX;
        private int devicePosY;
        private int deviceSize;

        /// <summary>
        /// Size of the paperclip region taken from the bottom-right of the Frame resource.
        /// </summary>
        private int paperclipWidth;
        private int paperclipHeight;
        private int paperSize;

#endregion

#region Constructors
    
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose( bool disposing )
        {
            if( disposing && (components != null) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.Name = "FrameIdentification";
            this.Size = new System.Drawing.Size(232, 203);
            this.ResumeLayout(false);
        }
        
        
        /// <summary>
        /// Default Constructor
        /// </summary>
        public FrameIdentification()
        {
            InitializeComponent();
            // Works with the manual back buffer in OnPaint to avoid flicker while repainting.
            DoubleBuffered = true;
            this.borderSize = 20;
            this.paperclipWidth = 200;
            this.paperclipHeight = 70;
            this.devicePosX = 10;
            this.devicePosY = 13;
            this.deviceSize = 130;
            this.paperSize = 180;
            // Must run after the size fields above are set, because every slice rectangle and the
            // paper size are computed from them.
            PrepareBackground();
        }
        #endregion
        #region Public Methods
        /// <summary>
        /// A missing file leaves the current picture unchanged; a file that exists but is not a
        /// valid image makes Image.FromFile throw.
        /// </summary>
        public void SetDeviceBitmap(string filename)
        {           
            Image originalImage = ImageFromFile(filename);
            if (originalImage != null)
            {
                // The old thumbnail stays assigned until the new one is built, so a paint never
                // sees a disposed image.
                Image oldDevice = imageDevice;
                imageDevice = CreateThumbnailImage(originalImage, deviceSize, deviceSize);
                // The full-size image is only needed to draw the thumbnail, and disposing it also
                // releases the file that Image.FromFile keeps open.
                originalImage.Dispose();
                if (oldDevice != null)
                {
                    oldDevice.Dispose();
                }
                Refresh();
            }
        }
        #endregion
        #region Private Methods

        /// <summary>
        /// Cuts the slices from a Frame image of width W and height H. With borderSize 20, the top
        /// edge runs from x 20 for W-41 px. The bottom edge is W-221 px wide. The paperclip piece
        /// is 37×70 at (W-200, H-70). The Frame resource must be large enough for every rectangle,
        /// or Clone throws.
        /// </summary>
        private void PrepareBackground()
        {
            int width = GUIDeviceLibrary.Properties.Resources.Frame.Width;
            int height = GUIDeviceLibrary.Properties.Resources.Frame.Height;

            System.Drawing.Imaging.PixelFormat pixelFormat = GUIDeviceLibrary.Properties.Resources.Frame.PixelFormat;

            imageTop1 = GUIDeviceLibrary.Properties.Resources.Frame.Clone(new Rectangle(0, 0, borderSize, borderSize), pixelFormat);
            imageTop2 = GUIDeviceLibrary.Properties.Resources.Frame.Clone(new Rectangle(borderSize, 0, width-1-2*borderSize, borderSize), pixelFormat);
            imageTop3 = GUIDeviceLibrary.Properties.Resources.Frame.Clone(new Rectangle(width-borderSize, 0, borderSize, borderSize), pixelFormat);
            
            imageMiddle1 = GUIDeviceLibrary.Properties.Resources.Frame.Clone(new Rectangle(0, borderSize, borderSize, height-2*borderSize), pixelFormat);
            imageMiddle3 = GUIDeviceLibrary.Properties.Resources.Frame.Clone(new Rectangle(width-borderSize, borderSize, borderSize, height-2*borderSize), pixelFormat);

            imageBottom1 = GUIDeviceLibrary.Properties.Resources.Frame.Clone(new Rectangle(0, height-borderSize, borderSize, borderSize), pixelFormat);
            imageBottom2 = GUIDeviceLibrary.Properties.Resources.Frame.Clone(new Rectangle(borderSize, height-borderSize, width-1-borderSize-paperclipWidth, borderSize), pixelFormat);
            imageBottom3 = GUIDeviceLibrary.Properties.Resources.Frame.Clone(new Rectangle(width-paperclipWidth, height-paperclipHeight, 37, paperclipHeight), pixelFormat);
            imageBottom4 = GUIDeviceLibrary.Properties.Resources.Frame.Clone(new Rectangle(width-borderSize, height-borderSize, borderSize, borderSize), pixelFormat);
            
            // Fitted into a 180×180 transparent square, so imagePaperFrame.Width and Height are
            // always paperSize.
            imagePaperFrame = CreateThumbnailImage(GUIDeviceLibrary.Properties.Resources.PaperFrame, paperSize, paperSize);
        }

        /// <summary>
        /// Offscreen image the size of the control; it is built on the first paint and dropped on
        /// every resize.
        /// </summary>
        private Bitmap _backBuffer;

        /// <summary>
        /// The drawing order matters. The border and paper come first, then the device picture,
        /// then the paperclip slice and the bottom strip beside it, so that the clip overlaps the
        /// paper. At 232×203 the bottom strip covers x 20–112, the clip 112–149, the second strip
        /// 149–212 and the corner 212–232. The paper sits at (42, 13) and the device at (62, 36).
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            if (_backBuffer == null)
                _backBuffer = new Bitmap(Width, Height,
                        GUIDeviceLibrary.Properties.Resources.Frame.PixelFormat);

            Graphics g = Graphics.FromImage(_backBuffer);
            if (g != null)
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                g.DrawImage(imageTop1, 0, 0);
                g.DrawImage(imageTop2, borderSize, 0, Width - 2 * borderSize, borderSize);
                g.DrawImage(imageTop3, Width - borderSize, 0);

                g.DrawImage(imageMiddle1, 0, borderSize, borderSize, Height - 2 * borderSize);
                g.DrawImage(imageMiddle3, Width - borderSize, borderSize, borderSize, Height - 2 * borderSize);

                g.DrawImage(imageBottom1, 0, Height - borderSize);
                g.DrawImage(imageBottom2, borderSize, Height - borderSize, Width - borderSize-120, borderSize);

                g.DrawImage(imagePaperFrame, Width - imagePaperFrame.Width - 10, Height - imagePaperFrame.Height - 10);
                if (imageDevice != null)
                {
                    g.DrawImage(imageDevice, Width - imagePaperFrame.Width + devicePosX, Height - imagePaperFrame.Height + devicePosY);
                }
                g.DrawImage(imageBottom3, Width - borderSize - 100, Height - imageBottom3.Height, 37, paperclipHeight);
                g.DrawImage(imageBottom2, Width - borderSize - 100 + 37, Height - borderSize, 63, borderSize);

                g.DrawImage(imageBottom4, Width - borderSize, Height - borderSize);
                // The buffer's Graphics is released before the buffer is copied to the screen.
                g.Dispose();
                e.Graphics.DrawImage(this._backBuffer, 0, 0, Width, Height);             
            }
        }

        // Mark that the back buffer needs redrawing after a resize
        protected override void OnSizeChanged(EventArgs e)
        {
            if (_backBuffer != null)
            {
                // Disposing frees the old bitmap's memory at once; leaving the field null makes
                // OnPaint allocate one at the new size.
                _backBuffer.Dispose();
                _backBuffer = null;
            }
            base.OnSizeChanged(e);
        }

        /// <summary>
        /// Scales by whichever ratio keeps both sides within the box, then centres the result on a
        /// transparent bitmap of exactly maxWidth×maxHeight. Small images are enlarged. For
        /// example, 400×200 into 130×130 gives 130×65 drawn at (0, 32). A 100×300 image gives
        /// 43×130 at (43, 0). The caller owns the returned bitmap.
        /// </summary>
        private Bitmap CreateThumbnailImage(Image sourceImage, int maxWidth, int maxHeight)
        {
            Bitmap newThumbnail = null;
            int newWidth = 0;
            int newHeight = 0;
            double ratioWidth;
            double ratioHeight;

            double sourceHeight = sourceImage.Height;
            double sourceWidth = sourceImage.Width;

            ratioWidth = maxWidth / sourceWidth;
            ratioHeight = maxHeight / sourceHeight;

            if (sourceImage.Height * ratioWidth > maxHeight)
            {
                newWidth = System.Convert.ToInt32(ratioHeight * sourceImage.Width);
                newHeight = System.Convert.ToInt32(ratioHeight * sourceImage.Height);
            }
            else
            {
                newWidth = System.Convert.ToInt32(ratioWidth * sourceImage.Width);
                newHeight = System.Convert.ToInt32(ratioWidth * sourceImage.Height);
            }
            newThumbnail = new Bitmap(maxWidth, maxHeight);
            using (Graphics g = Graphics.FromImage(newThumbnail))
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                g.Clear(Color.Transparent);
                // Both offsets use integer division, so an odd leftover margin loses its half
                // pixel (65/2 gives 32).
                g.DrawImage(sourceImage, System.Convert.ToInt32((maxWidth - newWidth) / 2), System.Convert.ToInt32(maxHeight - newHeight) / 2, newWidth, newHeight);
            }
            return newThumbnail;
        }

        /// <summary>
        /// Returns null when the file does not exist, including for a null or empty name; otherwise
        /// the caller owns the returned image.
        /// </summary>
        private Image ImageFromFile(string filename)
        {
            Image image = null;
            if (File.Exists(filename))
            {
                image = Image.FromFile(filename);
            }
            return image;
        }
        #endregion
    }
}
