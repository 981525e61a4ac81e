/*
 * Tests whether a value occurs in a list attribute, for lists of Int16, Int32, UInt16, UInt32 and
 * string values. Execute picks the first signature whose list type id and value type id equal the
 * data type ids of the two operands, lets that signature run the membership test, and wraps the
 * bool in a new boolean attribute named after the operation and both operand ids. The list must be
 * the first operand and the value the second.
 */
namespace ParametersManager.Operations.List
{
    using ParametersManager.Descriptors.DataTypes;
    using ParametersManager.Valorizations.Attributes;

    /// <summary> /// ContainedIntoListOperation used to check if an item is contained in a list </summary>
    internal sealed class ContainedIntoListOperation : Operation
    {
        #region Constants

        public const string _OperationName = "ContainedIntoList";

        #endregion Constants

        /// <summary>
        /// Five pairings of a list type with its element type; the generic arguments give the
        /// element CLR type and the attribute class each signature casts its operands to.
        /// </summary>
        internal static readonly OperationSignatureBase[] s_OperationSignatureBaseArray = new OperationSignatureBase[]
        {new ContainedIntoListOperationSignature<short,Int16Attribute>(ListTypeFactory._ListOfInt16Type,Int16TypeFactory._Int16Type),
         new ContainedIntoListOperationSignature<int , Int32Attribute>(ListTypeFactory._ListOfInt32Type,Int32TypeFactory._Int32Type),
         new ContainedIntoListOperationSignature<ushort,UInt16Attribute>(ListTypeFactory._ListOfUInt16Type,UInt16TypeFactory._UInt16Type),
         new ContainedIntoListOperationSignature<uint,UInt32Attribute>(ListTypeFactory._ListOfUInt32Type,UInt32TypeFactory._UInt32Type),
         new ContainedIntoListOperationSignature<string,StringAttribute>(ListTypeFactory._ListOfStringsType,StringTypeFactory._StringType)};

        /// <summary> /// Instantiates operation </summary>
        public ContainedIntoListOperation()
            : base(s_OperationSignatureBaseArray)
        { }

        /// <summary>
        /// Example: a true result for operands "Speeds" and "Limit" gives an attribute named
        /// "ContainedIntoList_Speeds_Limit" with value "True".
        /// </summary>
        private static IAttribute ConvertResult(bool result, string FirstOperand, string SecondOperand)
        {
            string value = "False";
            if (result)
            {
                value = "True";
            }
            System.Text.StringBuilder name = new System.Text.StringBuilder();

            name.Append(_OperationName);
            name.Append("_");
            name.Append(FirstOperand);
            name.Append("_");
            name.Append(SecondOperand);
            return BooleanTypeFactory._BooleanType.InstantiateAttribute(name.ToString(), true, value) as BooleanAttribute;
        }

        #region Operation Members

        /// <summary> /// Executes operation </summary> /// <param name="operands"></param>
        public override IAttribute Execute(params IAttribute[] operands)
        {
            // At least two operands are needed; operands after the second are ignored.
            IAttribute firstOperand = operands[0];
            IAttribute secondOperand = operands[1];

            // A null operand throws OperandsNotValidException before any type check.
            if ((null == firstOperand) || (null == secondOperand))
            {
                throw new OperandsNotValidException();
            }

            IDataType firstOperandDataType = firstOperand.DataType;
            IDataType secondOperandDataType = secondOperand.DataType;

            bool foundMatchingOperationSignature = false;
            bool result = false;

            // Every entry in the signature array above is a ContainedIntoListOperationSignature,
            // which this loop's cast relies on.
            foreach (ContainedIntoListOperationSignature comparisonOperationSignature in operationSignatures)
            {
                // Example: a list of strings with an Int32 value matches no signature and reaches
                // the exception below.
                if ((firstOperandDataType.Id.Equals(comparisonOperationSignature.ListDataType.Id)) &&
                   (secondOperandDataType.Id.Equals(comparisonOperationSignature.ValueType.Id)))
                {
                    foundMatchingOperationSignature = true;
                    result = comparisonOperationSignature.ExecuteOperation(firstOperand, secondOperand);

                    // The first matching signature decides the result.
                    break;
                }
            }

            if (!foundMatchingOperationSignature)
            {
                throw new OperandsNotValidException();
            }

            return ConvertResult(result, firstOperand.Id, secondOperand.Id);
        }

        #endregion Operation Members
    }
}
