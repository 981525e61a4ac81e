/*
 * Single internal 16-bit unsigned register type, with Id "Register<UInt16>", that conversions use
 * as their register source or target.
 */
using ParametersManager.Descriptors.DataTypes;

namespace ParametersManager.Operations.Conversions
{
    internal sealed class InternalRegisterUInt16Type : RegisterUInt16Type
    {
        /// <summary>
        /// The private constructor makes this the only instance.
        /// </summary>
        internal static readonly InternalRegisterUInt16Type _Type = new InternalRegisterUInt16Type();

        private InternalRegisterUInt16Type()
            : base("Register<UInt16>")
        { }

        /// <summary>
        /// Accepts any RegisterUInt16Type, whatever its Id, instead of the base rule that admits
        /// every register type.
        /// </summary>
        public override bool SupportsType(IDataType targetType)
        {
            return typeof (RegisterUInt16Type).IsInstanceOfType(targetType);
        }
    }
}
