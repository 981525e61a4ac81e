/*
 * Set signature from a numeric type into an enum. Only CheckArguments is overridden, so assignment
 * goes through the inherited ExecuteSet with the source's object value.
 */
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Descriptors.DataTypes.Enums;

namespace ParametersManager.Operations.Operations
{
  internal sealed class SetFromNumericToEnumOperationSignature : SetOperationSignature
  {
    #region Constructors

    internal SetFromNumericToEnumOperationSignature(IDataType firstOperandType, IDataType secundOperandType)
      : base(firstOperandType, secundOperandType)
    {
      targetType = (DataType)firstOperandType;
    }
    #endregion

    #region Overrided methods
    public override bool CheckArguments(IDataType argument1, IDataType argument2)
    {
      var result = false;
      if( argument1 != null && argument2 != null )
      {
        var argument1type = argument1 as AbstractEnumType;
        if( argument1type != null )
        {
          var type = argument1type.GetInternalType();
          // Matches when the second argument's class is the class of the enum's internal type or
          // derives from it. A null argument, or a first argument that is not an AbstractEnumType,
          // gives false.
          result = type.GetType().IsAssignableFrom( argument2.GetType() );
        }
      }

      return result;
    }
    #endregion // Overrided methods

    DataType targetType;
  }
}
