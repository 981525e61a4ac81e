/*
 * Describes the ConvertToInt32 operation from the internal Int32 enum type to Int32 and supplies
 * its operation object.
 */
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Valorizations.Attributes;

namespace ParametersManager.Operations.Conversions.FromEnum
{
  internal sealed class FromEnumToInt32 : ConvertToNumericOperationSignature
  {
    const string OPERATION_NAME = "ConvertToInt32";

    public FromEnumToInt32()
      : base(InternalEnumInt32Type._Type, Int32TypeFactory._Int32Type, OPERATION_NAME)
    {}

    #region Overrided methods

    public override Operation NewOperation()
    {
      return new ConvertToInt32();
    }

    public override System.IConvertible Convert(IAttribute sourceOperand)
    {
      // Returns the attribute's object value cast to IConvertible; a value that does not implement
      // it raises InvalidCastException.
      return (System.IConvertible)sourceOperand.AsObject();
    }

    #endregion // Overrided methods
  }
}
