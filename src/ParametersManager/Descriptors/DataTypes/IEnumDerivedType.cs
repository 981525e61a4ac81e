namespace ParametersManager.Descriptors.DataTypes
{
    //Marker of the data types built on an enumeration (enum and mixed types)
    public interface IEnumDerivedType
    {
    }
}
