/*
 * Exception for operands that do not suit an operation, thrown for instance when a string cannot
 * be parsed as the target list. The parameterless constructor uses a fixed message, and the other
 * constructors follow the usual exception pattern, including serialization.
 */
using System;
using System.Runtime.Serialization;

namespace ParametersManager.Operations
{
    public class OperandsNotValidException : Exception
    {
        private const string _OPERAND_NOT_VALID_MESSAGE = "Operands are not valid";

        public OperandsNotValidException()
            : base(_OPERAND_NOT_VALID_MESSAGE)
        {
        }

        public OperandsNotValidException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public OperandsNotValidException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public OperandsNotValidException(string message)
            : base(message)
        {
        }
    }
}
