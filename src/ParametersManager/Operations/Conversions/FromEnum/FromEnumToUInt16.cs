using System;
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Descriptors.DataTypes.Enums;

namespace ParametersManager.Operations.Conversions.FromEnum
{
    #region Class FromEnumToUInt16 ///////////////////

    /// <summary>
    /// Converts an enumeration value whose base is UInt16 into a plain UInt16 value.
    /// </summary>
    internal sealed class FromEnumToUInt16 : ConvertToNumericOperationSignature
    {
        #region Private constant
        private const string OPERATION_NAME = "ConvertToUInt16";
		#endregion

		#region Operation creation
		/// <summary>
		/// Default constructor
		/// </summary>
		public FromEnumToUInt16()
            : base(InternalEnumUInt16Type._Type, UInt16TypeFactory._UInt16Type, OPERATION_NAME)
		{
		}

        /// <summary>
        /// Create a new operation of this type
        /// </summary>
        /// <returns>New operation instance</returns>
        public override Operation NewOperation()
        {
            // Each call hands back a fresh operation, so instances share no state.
            return new ConvertToUInt16();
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
