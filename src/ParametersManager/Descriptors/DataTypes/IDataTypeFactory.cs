namespace ParametersManager.Descriptors.DataTypes
{
    //Interface of a factory of data types
    public interface IDataTypeFactory : IIdentifiable
    {
        //Instanciates a data type known by this factory
        IDataType InstantiateDataType(string dataTypeId);
    }
}
