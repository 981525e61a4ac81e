/*
 * Adds a single item to a list attribute. Execute treats the first two operands as list and item.
 * It scans the signature table for the entry whose list type id and value type id both match the
 * operands' data type ids, and hands the insertion to that signature. The table pairs lists of
 * Int16, Int32, UInt16, UInt32 and strings with their element types.
 */
using System;
using System.Collections.Generic;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Enum;
using ParametersManager.Descriptors.DataTypes;

namespace ParametersManager.Operations.List
{
    /// <summary>
    /// Concrete AddToListOperation.
    /// </summary>
    internal sealed class AddToListOperation : Operation
    {

        /// <summary>
        /// Operation Name
        /// </summary>
        public const string _OperationName = "AddToList";

        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        public AddToListOperation()
            : base(s_OperationSignatureBaseArray)
        {
        }
        #endregion
        #region Operation implementation
        /// <summary>
        /// Execulte the AddToListOperation.
        /// </summary>
        /// <param name="operands">operands of the operation</param>
        /// <returns>Always null.</returns>
        public override IAttribute Execute(params IAttribute[] operands)
        {
            // Only the first two operands are read, and any further ones are ignored. With fewer
            // than two operands the indexing throws IndexOutOfRangeException before the null check
            // runs.
            IAttribute operand1 = operands[0];
            IAttribute operand2 = operands[1];

            if (operand1 == null || operand2 == null)
            {
                throw new OperandsNotValidException();
            }

            IDataType firstOperandType = operand1.DataType;
            IDataType secondOperandType = operand2.DataType;

            bool operationFound = false;
            // Matching compares Id strings on both operands, so a List<Int32> with an Int16 item
            // finds no entry even though the value would fit. The first match wins and the loop
            // stops there.
            foreach (AddToListOperationSignature operationSignature in operationSignatures)
            {
                if (firstOperandType.Id.Equals(operationSignature.ListDataType.Id) &&
                    secondOperandType.Id.Equals(operationSignature.ValueType.Id))
                {
                    operationFound = true;
                    operationSignature.ExecuteOperation(operand1, operand2);
                    break;
                }
            }

            //Ensure that the operation has been performed...
            if (!operationFound)
            {
                // Reached when no signature pairs these two type ids, so an unsupported
                // combination raises an error instead of being silently ignored.
                throw new OperandsNotValidException();
            }

            // ExecuteOperation returns nothing, so the change lives in the list operand and no
            // result attribute is produced.
            return null;
        }
        #endregion

        #region Signatures
        /// <summary>
        /// List of the possible signatures of the AddToListOperation
        /// </summary> 
        internal static readonly OperationSignatureBase[] s_OperationSignatureBaseArray =
            new OperationSignatureBase[] { new AddToListOperationSignature<Int16, Int16Attribute>(ListTypeFactory._ListOfInt16Type, Int16TypeFactory._Int16Type),
                                           new AddToListOperationSignature<Int32, Int32Attribute>(ListTypeFactory._ListOfInt32Type, Int32TypeFactory._Int32Type),
                                           new AddToListOperationSignature<UInt16, UInt16Attribute>(ListTypeFactory._ListOfUInt16Type, UInt16TypeFactory._UInt16Type),
                                           new AddToListOperationSignature<UInt32, UInt32Attribute>(ListTypeFactory._ListOfUInt32Type, UInt32TypeFactory._UInt32Type),
                                           new AddToListOperationSignature<string, StringAttribute>(ListTypeFactory._ListOfStringsType, StringTypeFactory._StringType) };
        #endregion
    }
}
