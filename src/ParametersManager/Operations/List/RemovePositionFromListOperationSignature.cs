/*
 * Describes one list type accepted by "RemoveAtList" and performs the removal for it. The
 * signature declares two arguments, the given list type and the shared Int32 type, and
 * ExecuteOperation casts the operands and removes the element at the index.
 */
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Valorizations.Attributes;

namespace ParametersManager.Operations.List
{
    internal sealed class RemovePositionFromListOperationSignature : OperationSignatureBase
    {
        private readonly IDataType listType;

        public RemovePositionFromListOperationSignature(IDataType listType)
            : base(RemovePositionFromListOperation._OperationName, new IDataType[]{listType, Int32TypeFactory._Int32Type})
        {
            this.listType = listType;
        }

        public IDataType IndexType
        {
            get
            {
                return Int32TypeFactory._Int32Type;
            }
        }

        public IDataType DataType
        {
            get 
            { 
                return this.listType; 
            }
        }

        /// <summary>
        /// Each call builds a fresh operation that holds all five list signatures, not only this
        /// one.
        /// </summary>
        public override Operation NewOperation()
        {
            return new RemovePositionFromListOperation();
        }

        public void ExecuteOperation(IAttribute listOperand, IAttribute itemOperand)
        {
            ParametersManager.Valorizations.Attributes.ListBaseAttribute abstractListOperand = (ParametersManager.Valorizations.Attributes.ListBaseAttribute)listOperand;
            Int32Attribute indexAttribute = (Int32Attribute)itemOperand;

            // The raw Int32 value is used as the position; what happens for an index outside the
            // list bounds is decided by RemoveAt.
            abstractListOperand.RemoveAt(indexAttribute.Value);
        }
    }
}
