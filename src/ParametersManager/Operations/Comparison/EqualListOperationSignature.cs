/*
 * Implements Equal for list attributes by comparing the two lists element by element, in order.
 */
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Valorizations.Attributes;

namespace ParametersManager.Operations.Comparison
{
    internal sealed class EqualListOperationSignature
        : EqualOperationSignature<uint>
    {
        internal EqualListOperationSignature()
            : base(ListType._ListType)
        {
        }

        public override bool ExecuteComparison(IAttribute firstOperand, IAttribute secundOperand)
        {
            System.Collections.IList first = ((ListBaseAttribute)firstOperand).AsList();
            System.Collections.IList secund = ((ListBaseAttribute)secundOperand).AsList();

            bool areEqual = false;
            // Lists of different length are unequal. Two empty lists are equal, because areEqual
            // becomes true and the loop never runs.
            if (first.Count == secund.Count)
            {
                areEqual = true;
                for (int i = 0; i < first.Count; i++)
                {
                    // Boxed elements are compared with Equals, which also requires matching
                    // runtime types, so a short 1 is not equal to an int 1.
                    areEqual = first[i].Equals(secund[i]);
                    if (!areEqual)
                    {
                        break;
                    }
                }
            }
            return areEqual;
        }
    }
}
