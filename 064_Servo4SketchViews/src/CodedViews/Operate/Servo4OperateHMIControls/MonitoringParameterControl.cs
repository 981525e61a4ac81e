using System;
using System.Windows.Forms;
using Servo4CommonUtils.Operate;

namespace Servo4.SketchViews.CodedViews.Operate.Servo4OperateHMIControls
{
    /// <summary>
    /// Read-only line of the Operate screen: code and label, the value in the chosen display
    /// mode (picked from the context menu of the value) and a remove button.
    /// </summary>
    public class MonitoringParameterControl : UserControl
    {
        private readonly Label labelCode = new Label { AutoSize = false, Width = 160, TextAlign = System.Drawing.ContentAlignment.MiddleLeft, Dock = DockStyle.Left };
        private readonly TextBox textValue = new TextBox { ReadOnly = true, Dock = DockStyle.Fill };
        private readonly Button buttonRemove = new Button { Text = "X", Width = 24, Dock = DockStyle.Right };
        private readonly ToolTip toolTip = new ToolTip();
        private string code;
        private string shortLabel;
        private string longLabel;

        public event EventHandler ControlRemoved;
        public event ToolStripItemClickedEventHandler DisplayModeChanged;

        public MonitoringParameterControl(string valueDataType)
        {
            ValueDataType = valueDataType;
            Height = 24;
            Width = 380;
            Controls.Add(textValue);
            Controls.Add(buttonRemove);
            Controls.Add(labelCode);
            ContextMenuControl menu = new ContextMenuControl();
            menu.ItemClicked += OnDisplayModeItemClicked;
            textValue.ContextMenuStrip = menu;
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

        public string LongLabel
        {
            get { return longLabel; }
            set { longLabel = value; toolTip.SetToolTip(labelCode, value); }
        }

        public bool RemoveButtonEnabled
        {
            get { return buttonRemove.Enabled; }
            set { buttonRemove.Enabled = value; }
        }

        public string ValueDataType { get; set; }

        public string RawValue { get; set; }

        public DisplayModes DisplayMode { get; set; }

        public string Value
        {
            get { return textValue.Text; }
            set { textValue.Text = value ?? string.Empty; }
        }

        private void UpdateLabel()
        {
            labelCode.Text = string.IsNullOrEmpty(shortLabel) ? code : code + " " + shortLabel;
        }

        /// <summary>
        /// The items of the context menu are named after the display modes.
        /// </summary>
        internal static DisplayModes DisplayModeOfItem(ToolStripItem item, DisplayModes current)
        {
            switch (item.Name)
            {
                case "UserItem": return DisplayModes.PhysicalValue;
                case "DecimalItem": return DisplayModes.Decimal;
                case "HexaDecimalItem": return DisplayModes.Hexadecimal;
                case "BinaryItem": return DisplayModes.Binary;
                default: return current;
            }
        }

        private void OnDisplayModeItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            DisplayMode = DisplayModeOfItem(e.ClickedItem, DisplayMode);
            if (DisplayModeChanged != null)
                DisplayModeChanged(this, e);
        }
    }
}
