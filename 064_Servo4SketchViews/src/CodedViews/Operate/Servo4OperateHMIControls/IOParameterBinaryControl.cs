using System;
using System.Drawing;
using System.Windows.Forms;

namespace Servo4.SketchViews.CodedViews.Operate.Servo4OperateHMIControls
{
    /// <summary>
    /// Binary IO word line of the Operate screen, under the IOBinaryControlHeader: the word, its
    /// availability mask and its value, and a remove button.
    /// </summary>
    public class IOParameterBinaryControl : UserControl
    {
        private readonly Label labelCode = new Label { AutoSize = false, Width = 120, TextAlign = ContentAlignment.MiddleLeft, Dock = DockStyle.Left };
        private readonly Label labelAvailable = new Label { AutoSize = false, Width = 120, TextAlign = ContentAlignment.MiddleLeft, Dock = DockStyle.Left };
        private readonly Label labelValue = new Label { AutoSize = false, TextAlign = ContentAlignment.MiddleLeft, Dock = DockStyle.Fill };
        private readonly Button buttonRemove = new Button { Text = "X", Width = 24, Dock = DockStyle.Right };
        private string code;
        private string shortLabel;

        public event EventHandler ControlRemoved;

        public IOParameterBinaryControl()
        {
            Height = 24;
            Width = 380;
            Controls.Add(labelValue);
            Controls.Add(buttonRemove);
            Controls.Add(labelAvailable);
            Controls.Add(labelCode);
            buttonRemove.Click += (sender, e) => { if (ControlRemoved != null) ControlRemoved(this, EventArgs.Empty); };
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

        public string Avaialable
        {
            get { return labelAvailable.Text; }
            set { labelAvailable.Text = value ?? string.Empty; }
        }

        public string Value
        {
            get { return labelValue.Text; }
            set { labelValue.Text = value ?? string.Empty; }
        }

        private void UpdateLabel()
        {
            labelCode.Text = string.IsNullOrEmpty(shortLabel) ? code : code + " " + shortLabel;
        }
    }
}
