/*
 * Holds the model's data type descriptors, relying entirely on the shared descriptor list
 * behavior.
 */
namespace ParametersManager.Descriptors.DataTypes
{
    class DataTypes : DescriptorsList<IDataType>
    {
        public DataTypes() : base()
        {
            
        }
    }
}
