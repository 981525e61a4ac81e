/*
 * Signature of the ConvertToInt32 conversion from the internal mixed Int32 type to Int32. Each
 * NewOperation call creates a new ConvertToInt32 operation, and Convert returns the attribute's
 * object value without changing it.
 */
using System;
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Valorizations.Attributes;

namespace ParametersManager.Operations.Conversions.FromMixed
{
    internal sealed class FromMixedToInt32 : ConvertToNumericOperationSignature
    {
        #region private const
        /// <summary>
        /// Operation name.
        /// </summary>
        private const string OPERATION_NAME = "ConvertToInt32";
        #endregion

        #region public constructors
        public FromMixedToInt32()
            : base(InternalMixedInt32Type._Type, Int32TypeFactory._Int32Type, OPERATION_NAME)
        {
        }
        #endregion

        #region public methods
        public override Operation NewOperation()
        {
            // Each call returns a new ConvertToInt32 operation.
            return new ConvertToInt32();
        }

        public override IConvertible Convert(IAttribute sourceOperand)
        {
            // ToType is not called, so the value keeps its own CLR type. A null object comes back
            // as null, and an object that is not IConvertible throws InvalidCastException.
            return (IConvertible)sourceOperand.AsObject();
        }
        #endregion
    }
}
