using System;
using System.Drawing;
using System.Windows.Forms;

namespace Servo4.SketchViews.CodedViews.Operate.Servo4OperateHMIControls
{
    /// <summary>
    /// A line of the Operate screen: the code with its short label and a remove button; the derived
    /// lines add their own controls and dock all of them.
    /// </summary>
    public class OperateLineControl : UserControl
    {
        protected readonly Label labelCode;
        protected readonly Button buttonRemove = new Button { Text = "X", Width = 24, Dock = DockStyle.Right };
        private string code;
        private string shortLabel;

        public event EventHandler ControlRemoved;

        protected OperateLineControl(int codeWidth)
        {
            labelCode = new Label { AutoSize = false, Width = codeWidth, TextAlign = ContentAlignment.MiddleLeft, Dock = DockStyle.Left };
            Height = 24;
            Width = 380;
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

        private void UpdateLabel()
        {
            labelCode.Text = string.IsNullOrEmpty(shortLabel) ? code : code + " " + shortLabel;
        }
    }
}
