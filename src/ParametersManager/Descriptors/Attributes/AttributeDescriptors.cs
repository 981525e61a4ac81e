/*
 * Specializes DescriptorsList for extended attribute descriptors and adds no members of its own.
 */
namespace ParametersManager.Descriptors.Attributes
{
    internal sealed class AttributeDescriptors : DescriptorsList<IExtendedAttributeDescriptor>
    {
        public AttributeDescriptors()
            : base()
        { }
    }
}
