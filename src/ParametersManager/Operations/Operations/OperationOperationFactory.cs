/*
 * A factory whose constructor registers, through the base AddSignatures, the signatures a new
 * SetOperation provides.
 */
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Enum;

namespace ParametersManager.Operations.Operations
{
    /// <summary>
    /// Registers the signatures of SetOperation.
    /// </summary>
    internal sealed class OperationOperationFactory : OperationFactory
    {
        public OperationOperationFactory()
        {
            AddSignatures(new SetOperation());
        }        
    }
}
