/*
 * Conversion signature from the internal mixed UInt32 type to UInt32 under the name
 * ConvertToUInt32.
 */
using System;
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Valorizations.Attributes;

namespace ParametersManager.Operations.Conversions.FromMixed
{
    internal sealed class FromMixedToUInt32 : ConvertToNumericOperationSignature
    {
        #region private const
        /// <summary>
        /// Operation name.
        /// </summary>
        private const string OPERATION_NAME = "ConvertToUInt32";
        #endregion

        #region public constructors
        public FromMixedToUInt32()
            : base(InternalMixedUInt32Type._Type, UInt32TypeFactory._UInt32Type, OPERATION_NAME)
        {
        }
        #endregion

        #region public methods
        public override Operation NewOperation()
        {
            return new ConvertToUInt32();
        }

        public override IConvertible Convert(IAttribute sourceOperand)
        {
            // Nothing is parsed here. The cast succeeds only when AsObject returns an
            // IConvertible, throws InvalidCastException for any other object, and lets null
            // through as null.
            return (IConvertible)sourceOperand.AsObject();
        }
        #endregion
    }
}
