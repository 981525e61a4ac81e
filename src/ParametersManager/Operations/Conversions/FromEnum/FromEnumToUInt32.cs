using System;
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Descriptors.DataTypes.Enums;

namespace ParametersManager.Operations.Conversions.FromEnum
{
    #region Class FromEnumToUInt32 ///////////////////

    /// <summary>
    /// Converts an enumeration value whose base is UInt32 into a plain UInt32 value.
    /// </summary>
    internal sealed class FromEnumToUInt32 : ConvertToNumericOperationSignature
    {
        #region Private constant
        private const string OPERATION_NAME = "ConvertToUInt32";
		#endregion

		#region Operation creation
		/// <summary>
		/// Default constructor
		/// </summary>
		public FromEnumToUInt32()
            : base(InternalEnumUInt32Type._Type, UInt32TypeFactory._UInt32Type, OPERATION_NAME)
		{
		}

        /// <summary>
        /// Create a new operation of this type
        /// </summary>
        /// <returns>New operation instance</returns>
        public override Operation NewOperation()
        {
            // Each call hands back a fresh operation, so instances share no state.
            return new ConvertToUInt32();
        }

		#endregion

        /// <summary>
        /// Convert an attribute
        /// </summary>
        /// <param name="sourceOperand">Attribute to convert</param>
        /// <returns>Convert attribute</returns>
        public override IConvertible Convert(IAttribute sourceOperand)
        {
            // No numeric conversion is done here: the attribute's boxed value is returned as it
            // stands and must already implement IConvertible, otherwise the cast throws
            // InvalidCastException.
            return (IConvertible)sourceOperand.AsObject();
        }
    }

    #endregion
}
