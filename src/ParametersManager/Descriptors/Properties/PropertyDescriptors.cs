namespace ParametersManager.Descriptors.Properties
{
    /// <summary>
    /// General description of all the properties linked to the parameters of the model.
    /// </summary>
    internal sealed class PropertyDescriptors : DescriptorsList<IAttributeDescriptor>, IPropertyDescriptors
    {
    }
}
