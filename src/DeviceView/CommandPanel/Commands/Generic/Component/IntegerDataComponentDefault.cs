/*
 * Int32 component built on ValueDataComponentBase. It names its XML configuration root node,
 * compares values by plain equality and turns strings into Int32 values, with zero as the
 * fallback.
 */
using System;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Architecture.Attributes;

namespace DeviceView.CommandPanel.Commands.Generic.Component
{
    public class IntegerDataComponentDefault : ValueDataComponentBase<System.Int32>
    {
        #region Constants
        private const string _FunctionNameConvertValueFromString = "ConvertValueFromString";

        private const string _ErrorMsgCanNotConvertValueToType = "{0}-{1} : can not convert the value \"{2}\" to the type \"{3}\".";

        private const string _RootXmlNodeName = "IntegerDataComponentBaseConfiguration";

        private const System.Int32 _DefaultValue = 0;
        #endregion

        #region Constructors
        public IntegerDataComponentDefault(IKernel kernel): base(kernel)
        {
            RootXmlReaderProvider.NodeName = _RootXmlNodeName;
        }
        #endregion

        #region Value comparison
        public override bool ValuesAreEquals(System.Int32 value1, System.Int32 value2)
        {
            return (value1 == value2);
        }
        #endregion
        #region Value string conversion
        public override System.Int32 ConvertValueFromString(string valueString)
        {
            System.Int32 convertedValue=_DefaultValue;
            if (!string.IsNullOrEmpty(valueString))
            {
                // TryParse overwrites convertedValue even when it fails. Text such as "abc", or
                // "99999999999", which is beyond Int32 range, therefore yields 0, the same as null
                // or empty input, while "-42" yields -42.
                System.Int32.TryParse(valueString,out convertedValue);
            }
            return convertedValue;
        }
        #endregion     
    }
}
