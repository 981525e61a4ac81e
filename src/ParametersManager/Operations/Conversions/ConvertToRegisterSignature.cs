using System;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Descriptors.DataTypes;
using Attribute = ParametersManager.Valorizations.Attributes.Attribute;

namespace ParametersManager.Operations.Conversions
{
    /// <summary>
    /// Convert from any value to any register type.
    /// </summary>
    internal abstract class ConvertToRegisterSignature : OperationSignatureBase
	{
		#region attributes
		private readonly IDataType operandType;
		#endregion

		#region properties
		public IDataType OperandType
		{
			get { return operandType; }
		}
		#endregion

		#region constructor

		/// <summary>Construit une instance de cette classe</summary>
        protected ConvertToRegisterSignature(IDataType operandType, IDataType returnType, string operationName)
            : base(returnType, operationName, new IDataType[] { operandType })
		{
			// The operand type is also passed to the base as the single-operand list. It is kept
			// here because Convert switches on it.
			this.operandType = operandType;
		}
		#endregion

		#region public methods
		/// <summary>
		/// Converts the specified source operand.
		/// </summary>
		/// <param name="sourceOperand">The source operand.</param>
		/// <returns></returns>
		public abstract IAttribute Convert(IAttribute sourceOperand);
		#endregion
	}

    /// <summary>
    /// Converts data type to register data type.
    /// </summary>
    /// <typeparam name="BaseType">The type of the base type.</typeparam>
    /// <typeparam name="SourceAttributeType">Type of the source attribute.</typeparam>
    /// <typeparam name="OperationType">Type of the operation type.</typeparam>
    internal sealed class ConvertFromNumericToRegisterSignature<BaseType, SourceAttributeType, OperationType> : ConvertToRegisterSignature
        where BaseType : IConvertible
        where SourceAttributeType : Attribute
        where OperationType : Operation, new()
    {
        #region constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="ConvertFromNumericToRegisterSignature&lt;BaseType, SourceAttributeType, OperationType&gt;"/> class.
        /// </summary>
        /// <param name="operandType">Data type of the operands.</param>
        /// <param name="resultType">Data type of the instantiated Attribute.</param>
        /// <param name="operationName">Name of the operation.</param>
        public ConvertFromNumericToRegisterSignature(IDataType operandType, IDataType resultType, string operationName)
            : base(operandType, resultType, operationName)
        {
            // Nothing to do
        }
        #endregion

        /// <summary>
        /// Creates a new Operation.
        /// </summary>
        /// <returns>New operation</returns>
        public override Operation NewOperation()
        {
            // The new() constraint allows a fresh operation of the generic type on each call.
            return new OperationType();
        }

        #region public method
        /// <summary>
        /// Converts the specified source operand.
        /// </summary>
        /// <param name="sourceOperand">The source operand.</param>
        /// <returns></returns>
        public override IAttribute Convert(IAttribute sourceOperand)
        {
            // This cast throws InvalidCastException before any conversion when the operand is not
            // a SourceAttributeType.
            SourceAttributeType operand = (SourceAttributeType)sourceOperand;

            // For example, operation name "ToReg" and source id "P1" give "ToReg_P1".
            string newAttributeId = this.name + "_" + sourceOperand.Id;
            Attribute convertedAttribute = null;

            // The choice depends on the operand type id, not the result type. Only "UInt16" and
            // "UInt32" are supported; any other id throws.
            switch (this.OperandType.Id)
            {
                case "UInt16":
                    RegisterUInt16Type registerUInt16Type = new RegisterUInt16Type(newAttributeId);
                    // The value is carried over as the source's string form, so the register type
                    // must be able to parse that text.
                    convertedAttribute = registerUInt16Type.InstantiateAttribute(registerUInt16Type.Id, false, sourceOperand.AsString());
                    break;

                case "UInt32":
                    RegisterUInt32Type registerUInt32Type = new RegisterUInt32Type(newAttributeId);
                    convertedAttribute = registerUInt32Type.InstantiateAttribute(registerUInt32Type.Id, false, sourceOperand.AsString());
                    break;

                default:
                    throw new Exception("The conversion cannot be done, the operand type is not supported");
            }
            return convertedAttribute;
        }
        #endregion
    }
}
