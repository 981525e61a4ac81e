/*
 * Builds the scope chart's toolbar. The constructor adds one button per tool, and each button's
 * Name and tooltip are its tool name. Clicking a button raises ToolClicked with the tool name and
 * the button's Checked state. The name-based Enable and Check methods let callers set a button's
 * state from the chart's tool events.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Oscilloscope.Graph.Components;
using ScopePanel.Properties;

namespace ScopePanel.CommonControls
{
    /// <summary>
    /// The chart toolbar of the scope: one button per chart tool, named as the chart names its
    /// tools in its enable and check events. A click reports the tool and its checked state.
    /// </summary>
    public class Tools : ToolStrip
    {
        /// <summary>
        /// The empty default handler lets the click handler raise the event without a null check.
        /// </summary>
        public event EventHandler<ToolCheckedEventArgs> ToolClicked = delegate { };

        public Tools()
        {
            GripStyle = ToolStripGripStyle.Hidden;
            Add("ZoomIn", Resources.zoom_in, false);
            Add("ZoomOut", Resources.zoom_out, false);
            // Only ZoomArea, Pan, Cursor, Legend and SwitchFft toggle their checked state on
            // click. The other buttons are one-shot actions.
            Add("ZoomArea", Resources.zoom_area, true);
            Add("Pan", Resources.pan, true);
            Add("AutoScale", Resources.AutoScale, false);
            Add("Cursor", Resources.cursors, true);
            Add("Legend", Resources.legend, true);
            Add("SwitchFft", Resources.Frequency, true);
            Add("CopyTrace", Resources.copy_trace, false);
            Add("DeleteAllTrace", Resources.DeleteAllTrace, false);
        }

        public bool CursorEnabled
        {
            get { return Items["Cursor"].Enabled; }
            set { Items["Cursor"].Enabled = value; }
        }

        public bool SwitchFftChecked
        {
            get { return ((ToolStripButton)Items["SwitchFft"]).Checked; }
            set { ((ToolStripButton)Items["SwitchFft"]).Checked = value; }
        }

        public void Enable(string toolName, bool enabled)
        {
            // Looking up a name no button has returns null, so that call changes nothing.
            ToolStripItem item = Items[toolName];
            if (item != null)
            {
                item.Enabled = enabled;
            }
        }

        public void Check(string toolName, bool isChecked)
        {
            ToolStripButton button = Items[toolName] as ToolStripButton;
            if (button != null)
            {
                button.Checked = isChecked;
            }
        }

        private void Add(string toolName, Image image, bool checkOnClick)
        {
            ToolStripButton button = new ToolStripButton(image) { Name = toolName, ToolTipText = toolName, CheckOnClick = checkOnClick };
            // CheckOnClick toggles Checked before Click is raised, so the event carries the new
            // state.
            button.Click += delegate { ToolClicked(this, new ToolCheckedEventArgs(toolName, button.Checked)); };
            Items.Add(button);
        }
    }
}
