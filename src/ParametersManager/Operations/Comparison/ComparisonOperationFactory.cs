/*
 * On construction, registers the signatures of the equal, less and greater operations with the
 * operation factory.
 */
namespace ParametersManager.Operations.Comparison
{
    using System;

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
