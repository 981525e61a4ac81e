/*
 * Converts a string attribute or a signed or unsigned 16- or 32-bit integer attribute into a new
 * constant boolean attribute. Execute looks for the first cached signature whose source type
 * supports the operand's data type. That signature converts the value with IConvertible.ToBoolean
 * under the invariant culture, and the outcome is wrapped in an attribute built from the shared
 * boolean type. The abstract signature class holds the source type used for matching, and its
 * generic subclass performs the typed conversion.
 */
namespace ParametersManager.Operations.Conversions
{
    using System;
    using System.Globalization;
    using Valorizations.Attributes;
    using ParametersManager.Descriptors.DataTypes;

    internal sealed class ConvertToBoolean : Operation
    {
        #region fields

        /// <summary>
        /// Also serves as the prefix of result attribute ids, which take the form ConvertToBoolean_
        /// followed by the operand id.
        /// </summary>
        internal static readonly string _OperationName = "ConvertToBoolean";

        /// <summary>
        /// Signatures cache.
        /// </summary>
        internal static readonly OperationSignatureBase[] s_OperationSignatureBaseArray = new OperationSignatureBase[]
        {
            new ConvertToBooleanOperationSignature<string>(StringTypeFactory._StringType),
            new ConvertToBooleanOperationSignature<Int16>(Int16TypeFactory._Int16Type),
            new ConvertToBooleanOperationSignature<int>(Int32TypeFactory._Int32Type),
            new ConvertToBooleanOperationSignature<UInt16>(UInt16TypeFactory._UInt16Type),
            new ConvertToBooleanOperationSignature<UInt32>(UInt32TypeFactory._UInt32Type)
        };

        #endregion fields

        #region Constructor

        /// <summary>
        /// All instances share the same static signature array, so the order of that array decides
        /// which signature wins in Execute.
        /// </summary>
        public ConvertToBoolean()
            : base(ConvertToBoolean.s_OperationSignatureBaseArray)
        {}

        #endregion Constructor

        #region Methods

        /// <summary>
        /// Builds a constant attribute whose initial text is "True" or "False"; for an operand with
        /// id X, the result id is ConvertToBoolean_X.
        /// </summary>
        private static IAttribute ConvertResult(bool result, string FirstOperand)
        {
            string value = "False";
            if (result)
            {
                value = "True";
            }

            BooleanAttribute boolResult;

            // Do not cache the type, it could be combined with an algo which changes the context.
            boolResult = BooleanTypeFactory._BooleanType
                .InstantiateAttribute(ConvertToBoolean._OperationName + "_" + FirstOperand, true, value)
                as BooleanAttribute;

            return boolResult;
        }

        #endregion Methods

        #region Operation members

        public override IAttribute Execute(params IAttribute[] operands)
        {
            IAttribute firstOperand = operands[0];

            // Only the first operand is read; an empty operands array throws
            // IndexOutOfRangeException before this null check is reached.
            if (firstOperand == null)
            {
                throw new OperandsNotValidException();
            }

            IDataType firstOperandType = firstOperand.DataType;

            bool found = false;
            bool computedResult = false;

            // Each entry of operationSignatures is cast to ConvertToBooleanOperationSignature, so
            // every registered signature must be of that kind; the first match ends the search.
            foreach (ConvertToBooleanOperationSignature s in this.operationSignatures)
            {
                if (s.SourceType.SupportsType(firstOperandType))
                {
                    found = true;
                    computedResult = s.Convert(firstOperand);

                    break;
                }
            }

            // No cached signature supports the operand's data type, so the operand is rejected.
            if (!found)
            {
                throw new OperandsNotValidException();
            }

            return ConvertResult(computedResult, firstOperand.Id);
        }

        #endregion Operation members
    }

    /// <summary>
    /// Abstract signature base that keeps the source type Execute uses for matching and declares
    /// boolean as the result type.
    /// </summary>
    internal abstract class ConvertToBooleanOperationSignature : OperationSignatureBase
    {
        #region Attributes

        /// <summary>
        /// Default Type.
        /// </summary>
        private readonly IDataType sourceType;

        #endregion Attributes

        #region Properties

        public IDataType SourceType
        {
            get { return this.sourceType; }
        }

        #endregion

        #region Methods

        public abstract bool Convert(IAttribute sourceOperand);

        /// <summary>
        /// Each signature returns a new ConvertToBoolean that shares the static signature array.
        /// </summary>
        public override Operation NewOperation()
        {
            return new ConvertToBoolean();
        }

        #endregion Methods

        #region Constructor

        protected ConvertToBooleanOperationSignature(IDataType sourceType)
            : base(BooleanTypeFactory._BooleanType, ConvertToBoolean._OperationName, sourceType)
        {
            this.sourceType = sourceType;
        }

        #endregion Constructor
    }

    internal sealed class ConvertToBooleanOperationSignature<SourceType>
        : ConvertToBooleanOperationSignature
    where
        SourceType : IConvertible
    {
        #region Constructor

        public ConvertToBooleanOperationSignature(IDataType sourceType)
            : base(sourceType)
        {}

        #endregion Constructor

        #region Methods

        /// <summary>
        /// The cast needs AsObject to return a SourceType. A string accepts "True" or "False" in
        /// any case and throws FormatException otherwise; an integer gives true when non-zero (for
        /// example 7) and false for 0.
        /// </summary>
        public override bool Convert(IAttribute sourceOperand)
        {
            SourceType convertible = (SourceType)sourceOperand.AsObject();

            return convertible.ToBoolean(CultureInfo.InvariantCulture);
        }

        #endregion Methods
    }
}
