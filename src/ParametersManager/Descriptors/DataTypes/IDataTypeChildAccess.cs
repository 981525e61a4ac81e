using ParametersManager.Valorizations.Attributes;

namespace ParametersManager.Descriptors.DataTypes
{
    //Interface of a data type whose values hold inner attributes
    public interface IDataTypeChildAccess
    {
        //Inner attribute knowing its identifier
        IAttribute GetInnerAttribute(string innerAttributeId);
    }
}
