namespace ParametersManager.Descriptors.Properties
{
    //Interface of a list of property descriptors
    public interface IPropertyDescriptors
    {
    }
}
