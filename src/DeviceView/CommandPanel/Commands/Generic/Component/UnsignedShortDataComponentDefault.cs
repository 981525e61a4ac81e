/*
 * UInt16 counterpart of the integer component. It sets its own configuration root node name,
 * compares with == and parses strings into UInt16 values, falling back to zero.
 */
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Architecture.Attributes;

namespace DeviceView.CommandPanel.Commands.Generic.Component
{
    public class UnsignedShortDataComponentDefault : ValueDataComponentBase<System.UInt16>
    {
        #region Constants
        private const string _FunctionNameConvertValueFromString = "ConvertValueFromString";

        private const string _ErrorMsgCanNotConvertValueToType = "{0}-{1} : can not convert the value \"{2}\" to the type \"{3}\".";

        private const string _RootXmlNodeName = "UnsignedShortDataComponentBaseConfiguration";

        private const System.UInt16 _DefaultValue = 0;
        #endregion
        #region Constructors
        public UnsignedShortDataComponentDefault(IKernel kernel): base(kernel)
        {
            RootXmlReaderProvider.NodeName = _RootXmlNodeName;
        }
        #endregion

        #region Value comparison
        public override bool ValuesAreEquals(System.UInt16 value1, System.UInt16 value2)
        {
            return (value1 == value2);
        }
        #endregion
        #region Value string conversion
        public override System.UInt16 ConvertValueFromString(string valueString)
        {
            System.UInt16 convertedValue=_DefaultValue;
            if (!string.IsNullOrEmpty(valueString))
            {
                // TryParse sets convertedValue to 0 when it fails. "-1", "70000" (above 65535) and
                // "abc" therefore all give 0, the same as null or empty input, while "65535" gives
                // 65535.
                System.UInt16.TryParse(valueString,out convertedValue);
            }
            return convertedValue;
        }
        #endregion     
    }
}
