/*
 * One Operate line that shows an IO terminal's assigned function, an optional analog reading and a
 * state lamp, with the code label and remove button inherited from OperateLineControl. Callers
 * push state in through the properties, and availability and activation together pick the lamp
 * colour.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Servo4CommonUtils.Operate;

namespace Servo4.SketchViews.CodedViews.Operate.Servo4OperateHMIControls
{
    /// <summary>
    /// IO terminal line of the Operate screen: terminal, assigned function, a lamp lit while the
    /// terminal is active (grey when unavailable), the analog value if any, and a remove button.
    /// </summary>
    public class IOParameterControl : OperateLineControl
    {
        private readonly Label labelAssigned = new Label { AutoSize = false, TextAlign = ContentAlignment.MiddleLeft, Dock = DockStyle.Fill };
        private readonly Label labelAnalog = new Label { AutoSize = false, Width = 80, TextAlign = ContentAlignment.MiddleRight, Dock = DockStyle.Right };
        private readonly Panel lamp = new Panel { Width = 16, Dock = DockStyle.Right, BorderStyle = BorderStyle.FixedSingle };
        private bool availableStatus = true;
        private bool activatedStatus;

        public IOParameterControl()
            : base(120)
        {
            // Docking handles later-added controls first, so the lamp is placed at the right edge
            // with the analog label to its left, and the assigned label, added first, fills what
            // remains.
            Controls.Add(labelAssigned);
            Controls.Add(labelAnalog);
            Controls.Add(lamp);
            Controls.Add(buttonRemove);
            Controls.Add(labelCode);
            // Starts white, meaning available but not active.
            UpdateLamp();
        }

        public string AssignedValue
        {
            get { return labelAssigned.Text; }
            // A null value is shown as empty text.
            set { labelAssigned.Text = value ?? string.Empty; }
        }

        public IoControlType ControlType { get; set; }

        public bool AvailableStatus
        {
            get { return availableStatus; }
            set { availableStatus = value; UpdateLamp(); }
        }

        public bool ActivatedStatus
        {
            get { return activatedStatus; }
            set { activatedStatus = value; UpdateLamp(); }
        }

        public string AnalogValue
        {
            get { return labelAnalog.Text; }
            set { labelAnalog.Text = value ?? string.Empty; }
        }

        private void UpdateLamp()
        {
            // Unavailable wins over active: grey whenever unavailable, otherwise green when active
            // and white when not.
            lamp.BackColor = !availableStatus ? Color.Gainsboro : (activatedStatus ? Color.LimeGreen : Color.White);
        }
    }
}
