/*
 * Single shared Register<UInt32> type, reachable only through _Type because the constructor is
 * private, used as the register side of the UInt32 conversion signatures.
 */
using ParametersManager.Descriptors.DataTypes;

namespace ParametersManager.Operations.Conversions {
    internal sealed class InternalRegisterUInt32Type : RegisterUInt32Type {
        internal static readonly InternalRegisterUInt32Type _Type = new InternalRegisterUInt32Type();

        private InternalRegisterUInt32Type()
            : base("Register<UInt32>") {
            // nothing to do
        }

        /// <summary>
        /// Implementation of IDataType.SupportsType().
        /// </summary>
        /// <returns></returns>
        public override bool SupportsType(IDataType targetType) {
            // Accepts any RegisterUInt32Type, including this class itself.
            return typeof (RegisterUInt32Type).IsInstanceOfType(targetType);
        }
    }
}
