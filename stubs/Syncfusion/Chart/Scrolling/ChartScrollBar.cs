// Stands in for Syncfusion's ChartScrollBar: a scroll bar (made by CreateScrollBar) with a zoom-out button beside it, for a chart axis.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Chart.Scrolling
{
    public delegate void ChartScrollBarValueChangedEventHandler(object sender, ChartScrollBarValueChangedEventArgs args);

    public delegate void ChartScrollBarZoomButtonClickedEventHandler(object sender, ChartScrollBarZoomButtonClickedEventArgs args);

    public class ChartScrollBarValueChangedEventArgs : EventArgs
    {
        public ChartScrollBarValueChangedEventArgs(int value)
        {
            Value = value;
        }

        public int Value { get; }
    }

    public class ChartScrollBarZoomButtonClickedEventArgs : EventArgs
    {
    }

    public class ChartScrollBar : Control
    {
        private readonly ChartOrientation orientation;

        protected Button m_zoomButton;
        protected ScrollBar m_scrollBar;

        public event ChartScrollBarValueChangedEventHandler ValueChanged;
        public event ChartScrollBarZoomButtonClickedEventHandler ZoomButtonClicked;

        public ChartScrollBar() : this(ChartOrientation.Horizontal)
        {
        }

        internal ChartScrollBar(ChartOrientation orientation)
        {
            this.orientation = orientation;
            m_scrollBar = CreateScrollBar();
            m_scrollBar.ValueChanged += (s, e) => ValueChanged?.Invoke(this, new ChartScrollBarValueChangedEventArgs(m_scrollBar.Value));
            m_zoomButton = new Button { Text = "-", Size = new Size(Dimension, Dimension), FlatStyle = FlatStyle.Flat, TabStop = false };
            m_zoomButton.Click += (s, e) => ZoomButtonClicked?.Invoke(this, new ChartScrollBarZoomButtonClickedEventArgs());
            Controls.Add(m_scrollBar);
            Controls.Add(m_zoomButton);
        }

        protected virtual ScrollBar CreateScrollBar()
        {
            return orientation == ChartOrientation.Vertical ? (ScrollBar)new VScrollBar() : new HScrollBar();
        }

        public ChartAxis ChartAxis { get; set; }

        public ChartArea ChartArea { get; set; }

        /// <summary>Thickness of the bar.</summary>
        public int Dimension
        {
            get { return orientation == ChartOrientation.Vertical ? SystemInformation.VerticalScrollBarWidth : SystemInformation.HorizontalScrollBarHeight; }
        }

        /// <summary>True when the bar belongs to an axis and an area, so it can place itself along them.</summary>
        protected bool ShouldPosition
        {
            get { return ChartAxis != null && ChartArea != null; }
        }

        public int Minimum
        {
            get { return m_scrollBar.Minimum; }
            set { m_scrollBar.Minimum = value; }
        }

        public int Maximum
        {
            get { return m_scrollBar.Maximum; }
            set { m_scrollBar.Maximum = value; }
        }

        public int LargeChange
        {
            get { return m_scrollBar.LargeChange; }
            set { m_scrollBar.LargeChange = value; }
        }

        public int SmallChange
        {
            get { return m_scrollBar.SmallChange; }
            set { m_scrollBar.SmallChange = value; }
        }

        public int Value
        {
            get { return m_scrollBar.Value; }
            set { m_scrollBar.Value = Math.Max(m_scrollBar.Minimum, Math.Min(m_scrollBar.Maximum, value)); }
        }

        protected void SetPosition(Rectangle bounds)
        {
            Bounds = bounds;
        }

        public virtual void ResetScrollBar()
        {
            if (Visible && ShouldPosition)
            {
                RectangleF r = ChartAxis.Rect;
                SetPosition(orientation == ChartOrientation.Vertical
                    ? new Rectangle(ChartArea.Bounds.Left, (int)r.Y, Dimension, (int)r.Height)
                    : new Rectangle((int)r.X, ChartArea.Bounds.Bottom - Dimension, (int)r.Width, Dimension));
            }
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            if (m_scrollBar != null && m_zoomButton != null)
                OnLayout();
        }

        /// <summary>Places the zoom button and the bar in the control.</summary>
        protected virtual void OnLayout()
        {
            if (orientation == ChartOrientation.Vertical)
            {
                m_zoomButton.Bounds = new Rectangle(0, 0, Width, Width);
                m_scrollBar.Bounds = new Rectangle(0, m_zoomButton.Bottom, Width, Math.Max(0, Height - Width));
            }
            else
            {
                m_zoomButton.Bounds = new Rectangle(0, 0, Height, Height);
                m_scrollBar.Bounds = new Rectangle(m_zoomButton.Right, 0, Math.Max(0, Width - Height), Height);
            }
        }
    }
}
