using System.Collections.Generic;
using ParametersManager.Valorizations.Attributes;

namespace ParametersManager.Operations.List
{
    /// <summary>
    /// Factory creating operations over list type.
    /// </summary>
    public sealed class ListOperationsFactory : OperationFactory
    {
        #region Constructor
        /// <summary>
        /// Constructor.
        /// </summary>
        public ListOperationsFactory()
        {
            //Adds operations on List 
            AddSignatures(new AddToListOperation());
            // Each operation adds its signatures to the factory, and they are matched in the order
            // they were added.
            AddSignatures(new InsertIntoListOperation());
            AddSignatures(new ContainedIntoListOperation());
            AddSignatures(new RemoveItemFromListOperation());
        }
        #endregion
    }
}
