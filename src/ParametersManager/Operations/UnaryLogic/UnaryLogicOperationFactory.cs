/*
 * Operation factory for unary logic that registers the signatures of the Not operation alone.
 */
namespace ParametersManager.Operations.UnaryLogic
{
    internal sealed class UnaryLogicOperationFactory : OperationFactory
    {
       #region Construction

        public UnaryLogicOperationFactory()
        {
            // Not
            this.AddSignatures(new NotOperation());
        }

        #endregion Construction
    }
}
