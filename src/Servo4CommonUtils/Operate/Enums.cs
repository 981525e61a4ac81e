/*
 * Gathers the shared vocabulary of the operate views: display and value-control modes, message
 * identifiers grouped by purpose as nested classes of string constants, and two text helpers. Each
 * message identifier is just a string, so only its text travels, and several values differ from
 * their member names. Utilities keeps no state, so any instance gives the same results.
 */
using System;
using System.Collections.ObjectModel;

namespace Servo4CommonUtils.Operate
{
    /// <summary>
    /// Members take the implicit values 0 to 3 in order. The Serializable ParamControlInfo stores a
    /// DisplayModes, so inserting or reordering members changes how previously stored numbers read
    /// back.
    /// </summary>
    public enum DisplayModes
    {
        Decimal,
        Hexadecimal,
        Binary,
        PhysicalValue
    }

    public enum ValueControlType
    {
        Numeric,
        Enum
    }

    public enum IoControlType
    {
    }

    public class MessageIds
    {
        public class Event
        {
            public const string SetControlValue = "SetControlValue";
            public const string SetDirectWriteAccess = "SetDirectWriteAccess";
            public const string SetDirectAccessZoneVisibiltiy = "SetDirectAccessZoneVisibiltiy";
            public const string SetRefreshTimeStampValue = "SetRefreshTimeStampValue";
        }

        public class PerformAction
        {
            public const string Initialize = "Initialize";
            public const string WriteEditModeValue = "WriteEditModeValue";
            public const string GetEditModeValue = "GetEditModeValue";
            public const string GetIncrementedEditModeValue = "GetIncrementedEditModeValue";
            public const string GetDecrementedEditModeValue = "GetDecrementedEditModeValue";
            public const string MonitoringAddButtonClick = "MonitoringAddButtonClick";
            public const string SettingAddButtonClick = "SettingAddButtonClick";
            public const string IoAddButtonClick = "IoAddButtonClick";
            public const string SetDisplayMode = "SetDisplayMode";
            public const string GetModbusAddressParameter = "GetModbusAddressParameter";
            public const string ReadDirectAccessParameterValue = "ReadDirectAccessParameterValue";
            public const string WriteDirectAccessParameterValue = "WriteDirectAccessParameterValue";
            public const string MonitorDirectAccessParameter = "MonitorDirectAccessParameter";

            public class Unlink
            {
                public const string MonitoringParameterNotifications = "UnlinkMonitoringParameterNotifications";
                public const string SettingParameterNotifications = "UnlinkSettingParameterNotifications";
                public const string AllParameterNotifications = "UnlinkAllParameterNotifications";
                /// <summary>
                /// This value starts with "Unregister" and names input/output terminals, unlike its
                /// siblings, which are "Unlink" plus the member name.
                /// </summary>
                public const string IoParameterNotifications = "UnregisterInputOutputTerminalParametersNotifications";
                public const string UnlinkDirectAccessParameterNotifications = "UnlinkDirectAccessParameterNotifications";
            }
        }


        public class GetInfo
        {
            public const string UserIsObserver = "UserIsObserver";
            /// <summary>
            /// Every GetInfo value except UserIsObserver carries a "Get" prefix that the member
            /// name lacks.
            /// </summary>
            public const string SupportedMonitoringParameters = "GetSupportedMonitoringParameters";
            public const string SupportedSettingParameters = "GetSupportedSettingParameters";
            public const string SupportedIoParameters = "GetSupportedIOParameters";
            public const string CurrentMonitoringParameters = "GetCurrentMonitoringParameters";
            public const string CurrentSettingParameters = "GetCurrentSettingParameters";
            public const string CurrentIoParameters = "GetCurrentInputOutputTerminalParameters";
            public const string CurrentDirectAccessParameters = "GetCurrentDirectAccessParameters";
        }

        public class SetInfo
        {
            public const string MarkParameterValidatedStatusChanged = "MarkParameterValidatedStatusChanged";
            public const string RestorePreviouslyValidatedNumericValue = "RestorePreviouslyValidatedNumericValue";
        }
    }

    public class Utilities
    {
        /// <summary>
        /// Returns the text before the first space, e.g. "12.5 mm" gives "12.5". Only the space
        /// character splits, so "12.5\tmm" comes back whole. A leading space gives an empty string,
        /// because the first piece is empty.
        /// </summary>
        public string GetValueWithoutUnit(string numericText)
        {
            if (string.IsNullOrEmpty(numericText))
            {
                return string.Empty;
            }

            var value = string.Empty;
            var data = numericText.Split(new[] {' '});
            if (data.Length > 0)
            {
                value = data[0];
            }

            return value;
        }       

        /// <summary>
        /// Compares item by item with ordinal, case-sensitive string.Equals, so the same items in a
        /// different order count as unequal. Null on either side, even on both, gives false; two
        /// empty collections give true.
        /// </summary>
        public bool AreEnumItemsEqual(Collection<string> oldEnumItems, Collection<string> newEnumItems)
        {
            if (oldEnumItems == null || newEnumItems == null || oldEnumItems.Count != newEnumItems.Count)
            {
                return false;
            }
            var areEqual = true;
            for (var i=0; i < oldEnumItems.Count; i++)
            {
                if(! string.Equals(oldEnumItems[i], newEnumItems[i]))
                {
                    areEqual = false;
                    break;
                }
            }
            return areEqual;
        }
    }
}
