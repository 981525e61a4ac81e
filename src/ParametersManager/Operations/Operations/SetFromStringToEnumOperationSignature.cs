/*
 * Set signature that parses a string into an enum attribute. The second operand must be a
 * StringType descriptor, and the first one must be supported by the target type.
 */
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Valorizations.Attributes;

namespace ParametersManager.Operations.Operations
{
  internal sealed class SetFromStringToEnumOperationSignature : SetOperationSignature
  {
    #region Constructors

    internal SetFromStringToEnumOperationSignature( DataType targetType )
      : base(targetType, StringTypeFactory._StringType)
    {
      this.targetType = targetType;
    }
    #endregion

    #region Overrided methods
    public override bool CheckArguments(IDataType argument1, IDataType argument2)
    {
      bool result = targetType.SupportsType( argument1 );
      if( result )
      {
        result = argument2 is StringType;
      }
      return result;
    }

    public override void ExecuteSet(IAttribute firstOperand, IAttribute secondOperand)
    {
      // The source's string form goes through ChangeFromString on the target, so the target
      // attribute's own parsing decides acceptance; null is passed as sender.
      firstOperand.ChangeFromString(null, secondOperand.AsString());
    }
    #endregion // Overrided methods

    DataType targetType;
  }
}
