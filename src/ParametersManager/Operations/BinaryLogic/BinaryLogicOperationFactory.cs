/*
 * Builds a factory holding the signatures of the And and Or operations, in that order.
 */
namespace ParametersManager.Operations.BinaryLogic
{
    internal class BinaryLogicOperationFactory : OperationFactory
    {
        public BinaryLogicOperationFactory() : base()
        {
            AddSignatures(new AndOperation());
            AddSignatures(new OrOperation());
        }
    }
}
