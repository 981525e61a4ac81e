namespace ParametersManager.Operations.List
{
    using ParametersManager.Descriptors.DataTypes;
    using ParametersManager.Valorizations.Attributes;

    /// <summary>
    /// Non-generic base so Execute can iterate signatures and reach the list and value types
    /// without knowing the element type.
    /// </summary>
    internal abstract class ContainedIntoListOperationSignature : OperationSignatureBase
    {
        #region Members

        private readonly IDataType listDataType;

        private readonly IDataType valueType;

        #endregion Members

        /// <summary> /// Determines if the provided item is contained into the list in operand1 </summary>
        public abstract bool ExecuteOperation(IAttribute listOperand, IAttribute itemOperand);

        protected ContainedIntoListOperationSignature(IDataType listDataType, IDataType valueType)
            : base(BooleanTypeFactory._BooleanType, ContainedIntoListOperation._OperationName, new IDataType[] { listDataType, valueType })
        {
            this.listDataType = listDataType;
            this.valueType = valueType;
        }

        #region Properties

        public IDataType ListDataType { get { return listDataType; } }

        public IDataType ValueType { get { return valueType; } }

        #endregion Properties

        #region OperationSignatureBase Members

        /// <summary>
        /// Every signature creates the same operation, which holds all signatures and selects one
        /// at execution time.
        /// </summary>
        public override Operation NewOperation()
        {
            return new ContainedIntoListOperation();
        }

        #endregion OperationSignatureBase Members
    }

    /// <summary> /// Describes comparison operation by its operands types and execute method </summary>
    internal sealed class ContainedIntoListOperationSignature<BaseType, AttributeType> : ContainedIntoListOperationSignature where AttributeType : Attribute
    {
        #region Constructor

        /// <summary> /// Defines ContainedIntoListOperationSignature</summary> /// <param name="listDataType">first operand type which is the list</param> /// <param name="valueType">2nd operand type wich is the element contained into the list</param>
        public ContainedIntoListOperationSignature(IDataType listDataType, IDataType valueType)
            : base(listDataType, valueType)
        { }

        /// <summary> /// Executes operator </summary> /// <param name="listOperand"></param> /// <param name="itemOperand"></param>
        public override bool ExecuteOperation(IAttribute listOperand, IAttribute itemOperand)
        {
            // Casts rely on Execute having matched data type ids first; a mismatch between the
            // declared data type and the attribute class would throw InvalidCastException here.
            ListTemplateAttribute<BaseType> myListOperand = (ListTemplateAttribute<BaseType>)listOperand;
            AttributeType myItemOperand = (AttributeType)itemOperand;

            // The item's boxed value is unboxed to the list element type, so BaseType must be
            // exactly the item attribute's stored type.
            return myListOperand.Contains((BaseType)myItemOperand.AsObject());
        }

        #endregion Constructor
    }
}
