/*
 * Set signature between registers. Both operands are RegisterType._RegisterType, and assignment
 * uses the inherited ExecuteSet.
 */
using ParametersManager.Descriptors.DataTypes;

namespace ParametersManager.Operations.Operations
{
  internal sealed class SetFromRegisterToRegisterOperationSignature : SetOperationSignature
  {
    #region Constructors

    internal SetFromRegisterToRegisterOperationSignature()
      : base(RegisterType._RegisterType)
    {
    }
    #endregion

    #region Overrided methods
    public override bool CheckArguments(IDataType argument1, IDataType argument2)
    {
      // Arguments[0] is the register type. A match needs it to support one of the arguments, and
      // the two descriptors must be of the same class or one's class must derive from the other's.
      var result = Arguments[0].SupportsType(argument1) || Arguments[0].SupportsType(argument2);
      if (result)
      {
        result =
          argument1.GetType().IsInstanceOfType(argument2) ||
          argument2.GetType().IsInstanceOfType(argument1);
      }
      return result;
    }

    #endregion // Overrided methods
  }
}
