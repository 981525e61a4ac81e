/*
 * Conversion operation from the UInt32 numeric type to the internal Register<UInt32> type, defined
 * by a single static signature handed to the ConvertToRegister base.
 */
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Valorizations.Attributes;

namespace ParametersManager.Operations.Conversions {
    internal sealed class ConvertToRegisterUInt32 : ConvertToRegister {
        internal const string _OperationName = "ConvertToRegisterUInt32";
        /// <summary>
        /// Built once at type initialization and shared by every instance.
        /// </summary>
        internal static readonly OperationSignatureBase[] s_OperationSignatureBaseArray = {
            new ConvertFromNumericToRegisterSignature<uint, UInt32Attribute, ConvertToRegisterUInt32>(UInt32TypeFactory._UInt32Type, InternalRegisterUInt32Type._Type, _OperationName),
        };

        public ConvertToRegisterUInt32()
            : base(s_OperationSignatureBaseArray) {
            // nothing to do
        }
    }
}
