/*
 * Event data holding a tool's name and its checked state, both set only by the constructor.
 */
namespace Oscilloscope.Graph.Components
{
    using System;

    public class ToolCheckedEventArgs : EventArgs
    {
        public string Name { get; private set; }

        public bool Checked { get; private set; }

        public ToolCheckedEventArgs(string name, bool isChecked)
        {
            Name = name;
            Checked = isChecked;
        }
    }
}
