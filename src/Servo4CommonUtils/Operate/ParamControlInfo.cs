/*
 * Data holders describing how one parameter is shown. The base class carries identity, labels, the
 * value as display and raw text, and its display mode; the setting variant adds edit state and
 * enumeration choices. The input/output variant adds availability and is refined into bit, analog
 * and binary kinds. Each class repeats [Serializable] because derived classes do not inherit that
 * attribute.
 */
using System;
using System.Collections.ObjectModel;

namespace Servo4CommonUtils.Operate
{
    /// <summary>
    /// Display information of a parameter control.
    /// </summary>
    [Serializable]
    public class ParamControlInfo
    {
        public string Id { get; set; }

        public string Code { get; set; }

        public string LongLabel { get; set; }

        public string ShortLabel { get; set; }

        public string Value { get; set; }

        /// <summary>
        /// Value and RawValue are both plain strings, and nothing in these classes keeps them
        /// consistent with each other or with DisplayMode.
        /// </summary>
        public string RawValue { get; set; }

        public DisplayModes DisplayMode { get; set; }

        public string ValueDataType { get; set; }
    }

    [Serializable]
    public class SettingParamControlInfo : ParamControlInfo
    {
        public string TempDisplayValue { get; set; }

        public DisplayModes PreviousDisplayMode { get; set; }

        public ValueControlType ValueControlType { get; set; }

        public bool ValueControlEnabled { get; set; }

        /// <summary>
        /// Utilities.AreEnumItemsEqual compares two such lists in order and returns false when
        /// either one is null.
        /// </summary>
        public Collection<string> EnumItems { get; set; }

        public bool ControlNotValidated { get; set; }
    }

    [Serializable]
    public class IOParamControlInfo : ParamControlInfo
    {
        public IoControlType controlType { get; set; }

        public bool Available { get; set; }
    }

    [Serializable]
    public class IOBitParamControlInfo : IOParamControlInfo
    {
        public bool Activated { get; set; }

        public string UnForcedAttributeLinkedParameterId { get; set; }

        public string AvailableParamId { get; set; }

        public bool BitAvailable { get; set; }
    }

    [Serializable]
    public class IOAnalogParamControlInfo : IOParamControlInfo
    {
        public string AnalogValue { get; set; }

        public bool Activated { get; set; }

        public string UnForcedAttributeLinkedParameterId { get; set; }
    }

    [Serializable]
    public class IOBinaryParamControlInfo : IOParamControlInfo
    {
        public string AvailableParamId { get; set; }

        public string AvailableParamValue { get; set; }
    }
}
