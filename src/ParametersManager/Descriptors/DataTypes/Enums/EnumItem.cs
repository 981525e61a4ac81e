/*
 * Pairs a string label attribute with a value attribute as one enumeration entry: GetLabel reads
 * the label back as text, and GetValue returns the value attribute itself.
 */
using ParametersManager.Valorizations.Attributes;

namespace ParametersManager.Descriptors.DataTypes.Enums
{
    internal class EnumItem
    {
        readonly StringAttribute label;
        readonly IAttribute value;

        public EnumItem( StringAttribute labelAtt, IAttribute valueAtt)
        {
            label = labelAtt;
            value = valueAtt;
        }

        public string GetLabel()
        {
            return label.AsString();
        }
        
        public IAttribute GetValue()
        {
            return value;
        }
    }
}
