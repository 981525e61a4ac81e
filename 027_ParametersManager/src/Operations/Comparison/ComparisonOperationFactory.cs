namespace ParametersManager.Operations.Comparison
{
    using ParametersManager.Operations.Comparison.Specialized;
    using System;
    using Operators.Factory;
    using Operators.Signatures;

    /// <summary>
    /// Registers the equality, less-than and greater-than comparisons.
    /// </summary>
    internal sealed class ComparisonOperationfactory : OperationFactory
    {
        public ComparisonOperationfactory()
        {
            AddSignatures(new EqualOperation());
            AddSignatures(new LessOperation());
            AddSignatures(new GreaterOperation());
        }
    }
}
