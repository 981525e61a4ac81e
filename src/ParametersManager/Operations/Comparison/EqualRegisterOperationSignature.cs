/*
 * Implements Equal for register attributes by comparing their text forms rather than numeric
 * values.
 */
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Valorizations.Attributes;

namespace ParametersManager.Operations.Comparison
{
    internal sealed class EqualRegisterOperationSignature
        : EqualOperationSignature<uint>
    {
        internal EqualRegisterOperationSignature()
            : base(RegisterType._RegisterType)
        {
        }

        public override bool CheckArguments(IDataType argument1, IDataType argument2)
        {
            // At least one argument must be a register type. After that, one runtime type must
            // match or derive from the other, so a register paired with an unrelated type is
            // rejected.
            bool retVal = Arguments[0].SupportsType(argument1) || Arguments[0].SupportsType(argument2);
            if (retVal)
            {
                retVal = (argument1.GetType().IsInstanceOfType(argument2)
                    || (argument2.GetType().IsInstanceOfType(argument1)));
            }
            return retVal;
        }

        public override bool ExecuteComparison(IAttribute firstOperand, IAttribute secundOperand)
        {
            return firstOperand.AsString().Equals(secundOperand.AsString());
        }
    }
}
