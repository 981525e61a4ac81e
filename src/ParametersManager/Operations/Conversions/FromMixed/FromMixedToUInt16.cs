/*
 * Conversion signature from the internal mixed UInt16 type to UInt16. NewOperation yields a
 * ConvertToUInt16, and Convert returns the operand's AsObject value cast to IConvertible, with no
 * parsing or range check.
 */
using System;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Descriptors.DataTypes.Mixed;

namespace ParametersManager.Operations.Conversions.FromMixed
{
    internal sealed class FromMixedToUInt16: ConvertToNumericOperationSignature
    {
        private const string OPERATION_NAME = "ConvertToUInt16";

        public FromMixedToUInt16():base(InternalMixedUInt16Type._Type, UInt16TypeFactory._UInt16Type, OPERATION_NAME)
        {
        }

        public override Operation NewOperation()
        {
            return new ConvertToUInt16();
        }

        
        /// <summary>
        /// A value that does not implement IConvertible throws InvalidCastException here, while
        /// null passes through as null.
        /// </summary>
        public override IConvertible Convert(IAttribute sourceOperand)
        {
            return (IConvertible)sourceOperand.AsObject();
        }
    }
}
