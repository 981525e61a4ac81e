/*
 * A read-only line of the Operate screen that shows a parameter value in a text box with a tooltip
 * of the long label on the code, and a right-click menu on the value for choosing the display
 * mode. A menu click stores the chosen mode in DisplayMode and raises DisplayModeChanged. The
 * control itself never reformats Value: whoever handles the event has to set Value again from
 * RawValue.
 */
using System;
using System.Windows.Forms;
using Servo4CommonUtils.Operate;

namespace Servo4.SketchViews.CodedViews.Operate.Servo4OperateHMIControls
{
    /// <summary>
    /// Read-only line of the Operate screen: code and label, the value in the chosen display
    /// mode (picked from the context menu of the value) and a remove button.
    /// </summary>
    public class MonitoringParameterControl : OperateLineControl
    {
        private readonly TextBox textValue = new TextBox { ReadOnly = true, Dock = DockStyle.Fill };
        private readonly ToolTip toolTip = new ToolTip();
        private string longLabel;

        public event ToolStripItemClickedEventHandler DisplayModeChanged;

        public MonitoringParameterControl(string valueDataType)
            : base(160)
        {
            ValueDataType = valueDataType;
            // textValue is added first so that, docked with Fill, it takes the space left once the
            // code label and remove button have docked.
            Controls.Add(textValue);
            Controls.Add(buttonRemove);
            Controls.Add(labelCode);
            ContextMenuControl menu = new ContextMenuControl();
            menu.ItemClicked += OnDisplayModeItemClicked;
            textValue.ContextMenuStrip = menu;
        }

        public string LongLabel
        {
            get { return longLabel; }
            // The tooltip is attached to the code label, not to the value box.
            set { longLabel = value; toolTip.SetToolTip(labelCode, value); }
        }

        public string ValueDataType { get; set; }

        public string RawValue { get; set; }

        public DisplayModes DisplayMode { get; set; }

        public string Value
        {
            get { return textValue.Text; }
            set { textValue.Text = value ?? string.Empty; }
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
                // Any item whose name is not one of the four, for example a separator, leaves the
                // current mode unchanged.
                default: return current;
            }
        }

        private void OnDisplayModeItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            // The mode is updated before the event is raised, so handlers already read the new
            // DisplayMode; they get the menu's own event args, including ClickedItem.
            DisplayMode = DisplayModeOfItem(e.ClickedItem, DisplayMode);
            if (DisplayModeChanged != null)
                DisplayModeChanged(this, e);
        }
    }
}
