using System;
using System.Drawing;
using System.Windows.Forms;

namespace Servo4.SketchViews.CodedViews.Operate.Servo4OperateHMIControls
{
    /// <summary>
    /// Binary IO word line of the Operate screen, under the IOBinaryControlHeader: the word, its
    /// availability mask and its value, and a remove button.
    /// </summary>
    public class IOParameterBinaryControl : OperateLineControl
    {
        private readonly Label labelAvailable = new Label { AutoSize = false, Width = 120, TextAlign = ContentAlignment.MiddleLeft, Dock = DockStyle.Left };
        private readonly Label labelValue = new Label { AutoSize = false, TextAlign = ContentAlignment.MiddleLeft, Dock = DockStyle.Fill };

        public IOParameterBinaryControl()
            : base(120)
        {
            Controls.Add(labelValue);
            Controls.Add(buttonRemove);
            Controls.Add(labelAvailable);
            Controls.Add(labelCode);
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
    }
}
