/*
 * Holds a label, a value and an optional background colour string, set only by the constructors;
 * the two-argument form leaves BackgroundColor null.
 */
namespace RENLAVO.SysDev.System
{
    public class TopologyDescriptor
    {
        public TopologyDescriptor(string label, string value)
        {
            Label = label;
            Value = value;
            BackgroundColor = null;
        }
        public TopologyDescriptor(string label, string value, string bkgColor)
            : this(label, value)
        {
            BackgroundColor = bkgColor;
        }

        public string Label { get; private set; }
        public string Value { get; private set; }
        public string BackgroundColor { get; private set; }
    }
}
