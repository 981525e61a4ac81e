using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Enum;
using ParametersManager.Valorizations.Attributes.ReferentialValues;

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
