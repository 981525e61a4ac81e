using System;
using System.Collections.Generic;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Descriptors.DataTypes;

namespace ParametersManager.Operations.List
{
    /// <summary>
    /// Internal Add To List signature class
    /// </summary>
    internal abstract class AddToListOperationSignature : OperationSignatureBase
    {
        #region Instance variables

        private readonly IDataType listDataType;
        private readonly IDataType valueType;

        #endregion
        #region Operation protected implementation
        /// <summary>
        /// This method is used in the AddToListoperation.Exeute method to add an element to a list
        /// using the AddElement method.
        /// </summary> 
        /// <param name="listOperand">listOperand</param>
        /// <param name="itemOperand">itemOperand</param>
        public abstract void ExecuteOperation(IAttribute listOperand, IAttribute itemOperand);
        #endregion

        #region Constructors
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="listDataType">listDataType</param>
        /// <param name="valueType">valueType</param>
        protected AddToListOperationSignature(IDataType listDataType, IDataType valueType)
            : base(AddToListOperation._OperationName, new IDataType[] { listDataType, valueType })
        {
            // These are kept so that Execute can match the operand types by id.
            this.listDataType = listDataType;
            this.valueType = valueType;
        }
        #endregion
        #region Properties

        /// <summary>
        /// gets the list data type.
        /// </summary>
        /// <returns>return the IDataType of the List attribute</returns>
        public IDataType ListDataType
        {
            get
            {
                return this.listDataType;
            }
        }

        /// <summary>
        /// gets the value type.
        /// </summary>
        /// <returns>return the IDataType of the value attribute</returns>
        public IDataType ValueType
        {
            get
            {
                return this.valueType;
            }
        }
        #endregion
        #region Operation abstract members

        /// <summary>
        /// This methods is used in the OperationFactory.PerformOperation method to instanciate the operation to be performed.
        /// </summary> 
        /// <returns>A new instance of the operation.</returns>
        public override Operation NewOperation()
        {
            // Each call gives a new operation instance.
            return new AddToListOperation();
        }
        #endregion
    }
}
