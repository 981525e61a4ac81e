/*
 * Builds a fixed 380 by 20 header with three text labels for the columns of the binary IO lines.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Servo4.SketchViews.CodedViews.Operate.Servo4OperateHMIControls
{
    /// <summary>
    /// Column titles above the IOParameterBinaryControl lines.
    /// </summary>
    public class IOBinaryControlHeader : UserControl
    {
        public IOBinaryControlHeader()
        {
            Height = 20;
            Width = 380;
            // Docking handles the last-added control first, so "Parameter" takes the far left,
            // "Available" comes next, and "Value" fills the remaining 380 - 240 = 140 pixels.
            Controls.Add(new Label { Text = "Value", AutoSize = false, TextAlign = ContentAlignment.MiddleLeft, Dock = DockStyle.Fill });
            Controls.Add(new Label { Text = "Available", AutoSize = false, Width = 120, TextAlign = ContentAlignment.MiddleLeft, Dock = DockStyle.Left });
            Controls.Add(new Label { Text = "Parameter", AutoSize = false, Width = 120, TextAlign = ContentAlignment.MiddleLeft, Dock = DockStyle.Left });
        }
    }
}
