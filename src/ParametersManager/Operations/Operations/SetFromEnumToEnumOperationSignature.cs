/*
 * Set signature for enum targets of one given type. It matches when the target type supports
 * either argument and both argument descriptors are of related classes, and it assigns the
 * source's object value.
 */
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Descriptors.DataTypes.Enums;
using ParametersManager.Valorizations.Attributes;

namespace ParametersManager.Operations.Operations
{
  internal sealed class SetFromEnumToEnumOperationSignature : SetOperationSignature
  {
    #region Constructors

    internal SetFromEnumToEnumOperationSignature(DataType targetType )
      : base( targetType )
    {
      this.targetType = targetType;
    }
    #endregion

    #region Overrided methods
    public override bool CheckArguments(IDataType argument1, IDataType argument2)
    {
      // Example: two descriptors of the same enum class pass both tests. An enum descriptor paired
      // with one of an unrelated class fails the second test, even when the target supports the
      // first.
      bool result = targetType.SupportsType( argument1 ) || targetType.SupportsType( argument2 );
      if( result )
      {
        result =
          argument1.GetType().IsInstanceOfType( argument2 ) ||
          argument2.GetType().IsInstanceOfType( argument1 );
      }
      return result;
    }

    public override void ExecuteSet(IAttribute firstOperand, IAttribute secondOperand)
    {
      firstOperand.ChangeFrom(null, secondOperand.AsObject());
    }
    #endregion // Overrided methods

    DataType targetType;
  }
}
