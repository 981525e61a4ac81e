namespace ParametersManager.Operations.UnaryLogic
{
    using System;
    using System.Collections.Generic;
    using System.Text;

    using ParametersManager.Descriptors.DataTypes;

    using ParametersManager.Valorizations.Attributes;

    /// <summary>
    /// Definition of the NOT operation.
    /// </summary>
    internal sealed class NotOperation : Operation
    {
        /// <summary>
        /// Name of this operation.
        /// </summary>
        private const String NotOperationName = "Not";

        /// <summary>
        /// The operation signature for the NOT operation.
        /// </summary>
        internal static readonly OperationSignatureBase<NotOperation> s_NotOperationSignature =
            new OperationSignatureBase<NotOperation>(BooleanTypeFactory._BooleanType, NotOperationName, BooleanTypeFactory._BooleanType);

        /// <summary>
        /// Constructor of the NotOperation class.
        /// </summary>
        public NotOperation() : base(new List<OperationSignatureBase>(new OperationSignatureBase[] { s_NotOperationSignature }))
        {
        }

        /// <summary>
        /// Executes the operation.
        /// </summary>
        /// <param name="operands">Operands of the operation.</param>
        /// <returns>The result of the operation.</returns>
        public override IAttribute Execute(params IAttribute[] operands)
        {
            // Exactly one operand is required; none or more than one are rejected.
            if (operands.Length != OneArgument)
            {
                throw new OperandsNotValidException();
            }

            IAttribute op = operands[0];

            if (op == null)
            {
                throw new OperandsNotValidException();
            }

            // The operand must be a BooleanAttribute, including subclasses; any other attribute
            // type is rejected.
            if (!typeof(BooleanAttribute).IsInstanceOfType(op))
            {
                throw new OperandsNotValidException();
            }

            BooleanAttribute booleanOperand = (BooleanAttribute)op;

            String notResult = "True";

            if (booleanOperand.AsBoolean())
            {
                notResult = "False";
            }

            // The result id is "Not_" followed by the operand id, for example "Not_Flag".
            StringBuilder id = new StringBuilder();
            id.Append(NotOperationName);
            id.Append("_");
            id.Append(booleanOperand.Id);

            // The result is a new constant attribute; the operand is never changed.
            return BooleanTypeFactory._BooleanType.InstantiateAttribute(id.ToString(), true, notResult) as BooleanAttribute;
        }
    }
}
