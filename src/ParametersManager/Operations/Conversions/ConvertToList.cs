/*
 * Converts one attribute by handing it to the first of this operation's signatures whose operand
 * type id equals the attribute's data type id. An operand that is null, or that matches no
 * signature, raises OperandsNotValidException.
 */
using System;
using System.Collections.Generic;
using ParametersManager.Valorizations.Attributes;

namespace ParametersManager.Operations.Conversions
{
  class ConvertToList : Operation
  {
    public ConvertToList(IEnumerable<OperationSignatureBase> operationSignatures)
      : base(operationSignatures)
    {
    }

    public override IAttribute Execute(params IAttribute[] operands)
    {
      IAttribute leftOperand = operands[0];
      if( leftOperand == null )
      {
        // ERROR OperandsNotValidException
        throw new OperandsNotValidException();
      }

      var sourceType = leftOperand.DataType;
      bool isConverted = false;

      IAttribute result = null;
      // Every signature is cast to ConvertToListSignature, so a signature of another kind raises
      // InvalidCastException here. The loop stops at the first match.
      foreach (ConvertToListSignature convertSignature in operationSignatures)
      {
        if (sourceType.Id.Equals(convertSignature.OperandType.Id))
        {
          isConverted = true;
          result = convertSignature.Convert(leftOperand);
          break;
        }
      }

      if( !isConverted )
      {
        // ERROR OperandsNotValidException
        throw new OperandsNotValidException();
      }

      return result;
    }
  }
}
