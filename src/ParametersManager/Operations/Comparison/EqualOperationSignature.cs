/*
 * Base for the Equal signatures: it registers the operation name "Equal" and turns a three-way
 * comparison result into true only when that result is zero, so -1 or 1 give false.
 */
using System;
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Descriptors.DataTypes.Mixed;

namespace ParametersManager.Operations.Comparison
{
    internal class EqualOperationSignature<BaseType>
        : ComparisonOperationSignature<BaseType, EqualOperation>     
        where BaseType : IComparable
    {
        internal EqualOperationSignature(IDataType argumentType)
            : base(argumentType, "Equal")
        {
        }

        protected override bool ComputeResult(int comparisonResult)
        {
            return comparisonResult == 0;
        }
    }
}
