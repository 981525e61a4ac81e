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
    public class IOParameterControl : UserControl
    {
        private readonly Label labelCode = new Label { AutoSize = false, Width = 120, TextAlign = ContentAlignment.MiddleLeft, Dock = DockStyle.Left };
        private readonly Label labelAssigned = new Label { AutoSize = false, TextAlign = ContentAlignment.MiddleLeft, Dock = DockStyle.Fill };
        private readonly Label labelAnalog = new Label { AutoSize = false, Width = 80, TextAlign = ContentAlignment.MiddleRight, Dock = DockStyle.Right };
        private readonly Panel lamp = new Panel { Width = 16, Dock = DockStyle.Right, BorderStyle = BorderStyle.FixedSingle };
        private readonly Button buttonRemove = new Button { Text = "X", Width = 24, Dock = DockStyle.Right };
        private string code;
        private string shortLabel;
        private bool availableStatus = true;
        private bool activatedStatus;

        public event EventHandler ControlRemoved;

        public IOParameterControl()
        {
            Height = 24;
            Width = 380;
            Controls.Add(labelAssigned);
            Controls.Add(labelAnalog);
            Controls.Add(lamp);
            Controls.Add(buttonRemove);
            Controls.Add(labelCode);
            buttonRemove.Click += (sender, e) => { if (ControlRemoved != null) ControlRemoved(this, EventArgs.Empty); };
            UpdateLamp();
        }

        public string Code
        {
            get { return code; }
            set { code = value; UpdateLabel(); }
        }

        public string ShortLabel
        {
            get { return shortLabel; }
            set { shortLabel = value; UpdateLabel(); }
        }

        public bool RemoveButtonEnabled
        {
            get { return buttonRemove.Enabled; }
            set { buttonRemove.Enabled = value; }
        }

        public string AssignedValue
        {
            get { return labelAssigned.Text; }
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

        private void UpdateLabel()
        {
            labelCode.Text = string.IsNullOrEmpty(shortLabel) ? code : code + " " + shortLabel;
        }

        private void UpdateLamp()
        {
            lamp.BackColor = !availableStatus ? Color.Gainsboro : (activatedStatus ? Color.LimeGreen : Color.White);
        }
    }
}
