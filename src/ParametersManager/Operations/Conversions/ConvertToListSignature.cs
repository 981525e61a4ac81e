/*
 * Signatures for operations that produce a list attribute from a single operand. The abstract base
 * records the operand type and declares Convert. The generic subclass converts a source list item
 * by item to TargetBaseType with the invariant culture, rebuilds the "{a§b}" text, and asks the
 * return data type for a constant attribute. The string subclass skips the per-item step: it asks
 * the return type whether the whole string parses, throws OperandsNotValidException if it does
 * not, and otherwise instantiates from that string as it is. NewOperation builds a fresh
 * OperationType for whichever operation owns the signature.
 */
using System;
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Valorizations.Attributes;

namespace ParametersManager.Operations.Conversions
{
    internal abstract class ConvertToListSignature : OperationSignatureBase
    {
        readonly IDataType operandType;
        public abstract IAttribute Convert(IAttribute sourceOperand);

        protected ConvertToListSignature(IDataType operandType, IDataType returnType, string operationName)
            : base(returnType, operationName, new IDataType[] { operandType })
        {
            this.operandType = operandType;
        }

        public IDataType OperandType { get { return operandType; } }
    }

    internal class ConvertToListSignature<SourceBaseType, TargetBaseType, OperationType> : ConvertToListSignature
        where SourceBaseType : IConvertible
        where TargetBaseType : IConvertible
        where OperationType : Operation, new()
    {
        public ConvertToListSignature(IDataType operandType, IDataType resultType, string operationName)
            : base(operandType, resultType, operationName)
        {
        }

        public override Operation NewOperation()
        {
            return new OperationType();
        }

        /// <summary>
        /// Each item is converted to the target base type, so an item that does not fit it
        /// throws; the result is a constant named after the operation and the source id.
        /// </summary>
        public override IAttribute Convert(IAttribute sourceOperand)
        {
            System.Text.StringBuilder value = new System.Text.StringBuilder("{");
            // The operand must be a ListBaseAttribute; any other attribute throws
            // InvalidCastException at this cast.
            foreach (object item in ((ListBaseAttribute)sourceOperand).AsList())
            {
                // The length is greater than 1 only once an item follows the opening brace, so the
                // separator goes between items and never before the first. Items 7 and 300 give
                // "{7§300}", and an empty list gives "{}".
                if (value.Length > 1)
                {
                    value.Append("§");
                }
                // The unboxing cast requires every item to be exactly SourceBaseType. For example,
                // an Int32 item of 40000 converted to Int16 overflows, because 40000 is above
                // 32767.
                IConvertible converted = (IConvertible)((SourceBaseType)item).ToType(typeof(TargetBaseType), System.Globalization.CultureInfo.InvariantCulture);
                value.Append(converted.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }
            value.Append("}");
            // The new id joins the base's name and the source id with an underscore, so the source
            // id "speeds" under the name "ConvertToInt16List" gives "ConvertToInt16List_speeds".
            return ((DataType)returnType).InstantiateAttribute((name + "_" + sourceOperand.Id), true, value.ToString());
        }
    }

    internal sealed class ConvertFromStringToListSignature<TargetBaseType, OperationType> :
        ConvertToListSignature<string, TargetBaseType, OperationType>
        where OperationType : Operation, new()
        where TargetBaseType : IConvertible
    {
        public ConvertFromStringToListSignature(IDataType resultType, string operationName) :
            base(StringTypeFactory._StringType, resultType, operationName)
        {
        }

        public override IAttribute Convert(IAttribute sourceOperand)
        {
            StringAttribute stringAttribute = (StringAttribute)sourceOperand;
            DataType dataType = (DataType)returnType;
            string stringToParse = stringAttribute.AsString();
            // Parsing is left entirely to the return type, so the string must already be written
            // in that type's full list notation, braces included.
            if (!dataType.CanParse(stringToParse))
            {
                throw new OperandsNotValidException();
            }

            return dataType.InstantiateAttribute((name + "_" + sourceOperand.Id), true, stringToParse);
        }
    }
}
