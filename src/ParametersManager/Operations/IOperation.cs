using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Valorizations.Attributes;

namespace ParametersManager.Operations
{
    //Interface of an operation over attributes
    public interface IOperation
    {
        //Type of the attribute returned by the operation
        IDataType ReturnType { get; }

        //Execute the operation on its operands and return the result attribute
        IAttribute Execute(params IAttribute[] operands);
    }
}
