/*
 * Defines the boolean AND operation, whose static signature declares a boolean result named "AND"
 * over two boolean operands and is passed to the BinaryLogicOperation base. ComputeResult takes
 * two BooleanAttribute operands and returns their logical AND.
 */
namespace ParametersManager.Operations.BinaryLogic
{
    using ParametersManager.Descriptors.DataTypes;
    using ParametersManager.Valorizations.Attributes;

    /// <summary> /// AndOperation used to compare two boolean  </summary>
    internal sealed class AndOperation : BinaryLogicOperation
    {
        #region Constants

        internal const string _AndOperationName = "AND";

        #endregion Constants

        /// <summary>
        /// Argument order is result type, operation name, then the two operand types.
        /// </summary>
        internal static readonly OperationSignatureBase<AndOperation> s_AndOperationSignature = new OperationSignatureBase<AndOperation>(
               BooleanTypeFactory._BooleanType, _AndOperationName,
                BooleanTypeFactory._BooleanType, BooleanTypeFactory._BooleanType);

        /// <summary> /// Instantiates operation </summary>
        public AndOperation()
            : base(s_AndOperationSignature)
        { }

        #region BinaryLogicOperation Members

        /// <summary> /// Computes comparison of two boolean </summary>
        protected override bool ComputeResult(BooleanAttribute argument1, BooleanAttribute argument2)
        {
            // The && short-circuits, so AsBoolean is not called on the second operand when the
            // first is false.
            return ((argument1.AsBoolean()) && (argument2.AsBoolean()));
        }

        #endregion BinaryLogicOperation Members
    }
}
