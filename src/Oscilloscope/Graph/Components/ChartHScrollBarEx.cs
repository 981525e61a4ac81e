/*
 * Provides a horizontal chart scroll bar. Layout puts the zoom button, when visible, at the left
 * edge at full control height, and the scroll bar fills the remaining width. ResetScrollBar pins
 * the control to the chart area's bottom, across the axis rectangle.
 */
namespace Oscilloscope.Graph.Components
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using Syncfusion.Windows.Forms.Chart.Scrolling;

    [System.ComponentModel.ToolboxItem(false)]
    public sealed class ChartHScrollBarEx : ChartScrollBar
    {
        #region Private Methods
        protected override ScrollBar CreateScrollBar()
        {
            return new HScrollBar();
        }

        protected override void OnLayout()
        {
            if (m_zoomButton.Visible)
            {
                m_zoomButton.Bounds = new Rectangle(0, 0, m_zoomButton.Width, Height);
                // The bar starts at the button's right edge and is narrowed by the button width,
                // so both span the control exactly: Width 200 with a 16-pixel button gives a
                // 184-wide bar at x 16.
                m_scrollBar.Bounds = new Rectangle(m_zoomButton.Right, 0, Width - m_zoomButton.Width, Height);
            }
            else
            {
                m_scrollBar.Bounds = ClientRectangle;
            }
        }
        #endregion

        #region Public Method

        /// <summary>
        /// Resets the scroll bar.
        /// </summary>
        /// <remarks>This method isn't used anymore and might be deleted.</remarks>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        [Obsolete("This method isn't used anymore and might be deleted.")]
        public override void ResetScrollBar()
        {
            if (Visible && ShouldPosition)
            {
                var idim = Dimension;
                var rect = ChartAxis.Rect;
                // Y is the chart area's bottom minus Dimension, so the bar's lower edge meets that
                // bottom; the axis rectangle's float X and Width are truncated to int.
                var recPos = new Rectangle((int)rect.X
                    , ChartArea.Bounds.Bottom - Dimension
                    , (int)rect.Width
                    , Dimension);
                base.SetPosition(recPos);
            }
        }
        #endregion
    }
}
