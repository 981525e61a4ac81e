/*
 * Conversion signature named "ConvertToInt16" from the internal mixed Int16 type to Int16. It
 * creates ConvertToInt16 operations and converts by casting the attribute's boxed value to
 * IConvertible.
 */
using System;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Mixed;
using ParametersManager.Descriptors.DataTypes.Mixed;
using ParametersManager.Descriptors.DataTypes;

namespace ParametersManager.Operations.Conversions.FromMixed
{
    sealed class FromMixedToInt16 : ConvertToNumericOperationSignature
    {
        private const string OPERATION_NAME = "ConvertToInt16";

        public FromMixedToInt16()
            :
            base(InternalMixedInt16Type._Type, Int16TypeFactory._Int16Type, OPERATION_NAME)
        {
        }

        public override Operation NewOperation()
        {
            return new ConvertToInt16();
        }

        public override System.IConvertible Convert(IAttribute sourceOperand)
        {
            // Throws InvalidCastException if the boxed value does not implement IConvertible; a
            // null value passes through as null.
            return (System.IConvertible)sourceOperand.AsObject();
        }
    }
}
