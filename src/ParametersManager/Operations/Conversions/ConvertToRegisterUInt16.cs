/*
 * Conversion to a 16-bit unsigned register. It has one signature that turns a UInt16 numeric
 * attribute into the internal UInt16 register type.
 */
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Valorizations.Attributes;

namespace ParametersManager.Operations.Conversions
{
    internal sealed class ConvertToRegisterUInt16 : ConvertToRegister
    {
        internal const string _OperationName = "ConvertToRegisterUInt16";
        /// <summary>
        /// A static array shared by every instance, so only UInt16 operands match.
        /// </summary>
        internal static readonly OperationSignatureBase[] s_OperationSignatureBaseArray =
            new OperationSignatureBase[]
                {
                    new ConvertFromNumericToRegisterSignature<ushort, UInt16Attribute, ConvertToRegisterUInt16>(
                        UInt16TypeFactory._UInt16Type, InternalRegisterUInt16Type._Type, _OperationName)
                };

        public ConvertToRegisterUInt16()
            : base(s_OperationSignatureBaseArray)
        { }
    }
}
