/*
 * Provides a vertical chart scroll bar. Layout puts the zoom button, when visible, at the top at
 * full control width, and the scroll bar fills the remaining height. ResetScrollBar pins the
 * control to the chart area's right edge, along the axis rectangle's vertical extent.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Oscilloscope.Graph.Components
{
    [System.ComponentModel.ToolboxItem(false)]
    public class ChartVScrollBarEx : Syncfusion.Windows.Forms.Chart.Scrolling.ChartScrollBar
    {
        #region Private Methods

        protected override ScrollBar CreateScrollBar()
        {
            return new VScrollBar();
        }

        protected override void OnLayout()
        {
            if (m_zoomButton.Visible)
            {
                m_zoomButton.Bounds = new Rectangle(0, 0, Width, m_zoomButton.Height);
                // The bar starts at the button's bottom and is shortened by the button height, so
                // both fill the control: Height 300 with a 16-pixel button gives a 284-tall bar at
                // y 16.
                m_scrollBar.Bounds = new Rectangle(0, m_zoomButton.Bottom, Width, Height - m_zoomButton.Height);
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
                // X is the chart area's right edge minus Dimension, so the bar's right side meets
                // that edge; the axis rectangle's float Top and Height are truncated to int.
                Rectangle recPos = new Rectangle(ChartArea.Bounds.Right - Dimension
                    , (int)rect.Top
                    , Dimension
                    , (int)rect.Height);
                base.SetPosition(recPos);

            }
        }
        #endregion
    }
}
