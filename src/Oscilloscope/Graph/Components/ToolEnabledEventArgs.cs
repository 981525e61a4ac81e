/*
 * Event data holding a tool's name and its enabled state, both set only by the constructor.
 */
namespace Oscilloscope.Graph.Components
{
    using System;

    public class ToolEnabledEventArgs : EventArgs
    {
        public string Name { get; private set; }

        public bool Enabled { get; private set; }

        public ToolEnabledEventArgs(string name, bool enabled)
        {
            Name = name;
            Enabled = enabled;
        }
    }
}
