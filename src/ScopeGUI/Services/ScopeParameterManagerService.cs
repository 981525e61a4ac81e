/*
 * Wraps the parameter manager's internal services so display code can convert an attribute's
 * values between raw, display and edit forms. It can also step those values up or down, check them
 * against the attribute's range and write them. Each call goes through one delegate, fetched from
 * the kernel's services manager on first use and cached, and is tagged with the services ID and a
 * PMServicesType. The first item of the returned array is the answer. When the delegate is
 * missing, throws or returns nothing, each method falls back to its own default, and Dispose drops
 * the cached delegate.
 */
using System;
using ArchitectureLayer.Architecture;
using ParametersManager.Services;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Enum;
using ParametersManager.Valorizations.Attributes.Ranges;
using System.Collections.Generic;
using System.Globalization;
using System.Collections.Specialized;

namespace ScopeGUI.Services {
    public partial class ScopeParameterManagerService : IDisposable {
        /// <summary>
        /// Passed as the first argument of every internal service call to route it to the parameter
        /// manager's services.
        /// </summary>
        public const string PARAMETERS_MANAGER_SERVICES_ID = "ParametersManagerServices";

        private readonly IKernel kernel;
        /// <summary>
        /// Set once in the constructor to the lookup method below, so it is not null after
        /// construction.
        /// </summary>
        private readonly GetServicesManagerExecuteInternalService m_GetExecuteInternalService;
        private ServicesManagerExecuteInternalService m_ExecuteInternalService;
        /// <summary>
        /// True while a write is in progress; it blocks nested writes.
        /// </summary>
        private bool m_isInWriteEditModeValueOfEditionAttribute;

        public ScopeParameterManagerService(IKernel kernel) {
            this.kernel = kernel;
            m_GetExecuteInternalService = GetServicesManagerExecuteInternalService;
        }

        /// <summary>
        /// The kernel's services manager runs the parameter manager's internal services; null while
        /// the kernel has no services manager yet.
        /// </summary>
        private ServicesManagerExecuteInternalService GetServicesManagerExecuteInternalService() {
            if (kernel == null || kernel.ServicesManager == null)
                return null;

            return kernel.ServicesManager.ExecuteInternalService;
        }

        private ServicesManagerExecuteInternalService ExecuteInternalService {
            get {
                // A null result is not cached, so the lookup is retried on each access until the
                // kernel provides a services manager. A non-null delegate is kept until Dispose
                // clears it, after which the next access fetches it again.
                if (m_ExecuteInternalService == null && m_GetExecuteInternalService != null)
                    m_ExecuteInternalService = m_GetExecuteInternalService();

                return m_ExecuteInternalService;
            }
        }

        public string GetDisplayModeValueFromRawValue(IAttribute editAttrib, string displayValue, string rawValue) {

            // Falls back to the given display value when the service is missing, throws or returns
            // an empty array.
            var displayedValue = displayValue;

            if (null != ExecuteInternalService) {
                object[] result;
                try {
                    result = ExecuteInternalService(PARAMETERS_MANAGER_SERVICES_ID, PMServicesType.GetDisplayModeValueFromRawValue, editAttrib, rawValue);
                }
                catch {
                    result = null;
                }
                if (null != result && result.Length > 0)
                    displayedValue = (string)result[0];
            }

            return displayedValue;
        }

        public string GetDisplayModeValueOfDisplayAttribute(IAttribute displayAttribute) {
            // The attribute's own displayed text is the fallback here.
            var displayedValue = displayAttribute.AsDisplayedValue();

            if (null != ExecuteInternalService) {
                object[] result;
                try {
                    result = ExecuteInternalService(PARAMETERS_MANAGER_SERVICES_ID, PMServicesType.GetDisplayModeValueOfAttribute, displayAttribute);
                }
                catch {
                    result = null;
                }
                if (null != result && result.Length > 0)
                    displayedValue = (string)result[0];
            }

            return displayedValue;
        }

        public string GetEditModeIncDecrementedValue(IAttribute editAttrib, string oldEditModeValue, bool increment) {
            // Unlike the other conversions, the fallback here is an empty string rather than the
            // old value.
            string resultNewEditModeValue = string.Empty;

            if (null != ExecuteInternalService) {
                object[] result;
                try {
                    // The increment flag only picks the service type; both calls pass the same
                    // attribute and old value.
                    if (increment) {
                        result = ExecuteInternalService(PARAMETERS_MANAGER_SERVICES_ID, PMServicesType.GetIncrementedValue, editAttrib, oldEditModeValue);
                    }
                    else {
                        result = ExecuteInternalService(PARAMETERS_MANAGER_SERVICES_ID, PMServicesType.GetDecrementedValue, editAttrib, oldEditModeValue);
                    }
                }
                catch {
                    result = null;
                }
                if (null != result && result.Length > 0)
                    resultNewEditModeValue = (string)result[0];
            }

            return resultNewEditModeValue;
        }

        public string GetEditModeValueFromRawValue(IAttribute editAttrib, string editValue, string rawValue) {
            // The given edit value is the fallback.
            string resultEditModeValue = editValue;

            if (null != ExecuteInternalService) {
                object[] result;
                try {
                    result = ExecuteInternalService(PARAMETERS_MANAGER_SERVICES_ID, PMServicesType.GetEditModeValueFromRawValue, editAttrib, rawValue);
                }
                catch {
                    result = null;
                }
                if (null != result && result.Length > 0) {
                    resultEditModeValue = (string)result[0];
                }
            }

            return resultEditModeValue;
        }

        public string GetEditModeValueOfEditionAttribute(IAttribute editAttrib) {
            var editedValue = editAttrib.AsDisplayedValue();

            if (null != ExecuteInternalService) {
                object[] result;
                try {
                    result = ExecuteInternalService(PARAMETERS_MANAGER_SERVICES_ID, PMServicesType.GetEditModeValueOfAttribute, editAttrib);
                }
                catch {
                    result = null;
                }
                if (null != result && result.Length > 0)
                    editedValue = (string)result[0];
            }

            return editedValue;
        }

        public object[] GetPossibleValuesOfEditionAttribute(IAttribute editAttrib) {
            // Builds the list from the attribute's range without calling the internal service.
            // Values of every allowed set range are added as invariant-culture strings, and values
            // of every forbidden set range are then removed; other range kinds are ignored. For
            // example, allowed {1, 2, 3} with forbidden {2} yields "1" and "3".
            var possibleValues = new StringCollection();

            if (null != editAttrib) {
                foreach (var valueRange in editAttrib.Range.AllowedValues) {
                    var setRange = valueRange as ISetRange;

                    if (null != setRange) {
                        foreach (var setRangeObject in setRange.Values) {
                            possibleValues.Add(Convert.ToString(setRangeObject, CultureInfo.InvariantCulture));
                        }
                    }
                }

                foreach (var valueRange in editAttrib.Range.ForbiddenValues) {
                    var setRange = valueRange as ISetRange;

                    if (null != setRange) {
                        foreach (var setRangeObject in setRange.Values) {
                            // StringCollection.Remove drops only the first matching entry, so a
                            // value listed twice among the allowed sets survives one forbidden
                            // match.
                            possibleValues.Remove(Convert.ToString(setRangeObject, CultureInfo.InvariantCulture));
                        }
                    }
                }

                // For enumerable attributes the remaining codes are replaced by their displayed
                // names, keeping the same order.
                if ((editAttrib as IEnumerableAttribute) != null) {
                    var enumAttrib = editAttrib as IEnumerableAttribute;
                    StringCollection rawValues = possibleValues;
                    possibleValues = new StringCollection();
                    foreach (string rawValue in rawValues) {
                        possibleValues.Add(enumAttrib.GetDisplayedValueFromCode(rawValue));
                    }
                }
            }

            // A null attribute yields an empty array.
            var possibleValuesArray = new object[possibleValues.Count];

            int index = 0;
            foreach (var possibleValue in possibleValues) {
                possibleValuesArray[index++] = possibleValue;
            }

            return possibleValuesArray;
        }

        public string GetRawValueFromDisplayModeValue(IAttribute displayAttrib, string displayValue) {

            // The given display value is the fallback.
            var rawValue = displayValue;

            if (null != ExecuteInternalService) {
                object[] result;
                try {
                    result = ExecuteInternalService(PARAMETERS_MANAGER_SERVICES_ID, PMServicesType.GetRawValueFromDisplayModeValue, displayAttrib, displayValue);
                }
                catch {
                    result = null;
                }
                if (null != result && result.Length > 0)
                    rawValue = (string)result[0];
            }

            return rawValue;
        }
        public string GetRawValueFromEditModeValue(IAttribute editAttrib, string editValue) {

            // The given edit value is the fallback.
            var rawValue = editValue;

            if (null != ExecuteInternalService) {
                object[] result;
                try {
                    result = ExecuteInternalService(PARAMETERS_MANAGER_SERVICES_ID, PMServicesType.GetRawValueFromEditModeValue, editAttrib, editValue);
                }
                catch {
                    result = null;
                }
                if (null != result && result.Length > 0)
                    rawValue = (string)result[0];
            }

            return rawValue;
        }

        public bool IsValueInRangeOfEditionAttribute(IAttribute editAttrib, string value) {
            var result = false;

            if (null != ExecuteInternalService) {
                object[] resultArray;
                try {
                    resultArray = ExecuteInternalService(PARAMETERS_MANAGER_SERVICES_ID, PMServicesType.CheckValueComplianceWithRange, editAttrib, value);
                }
                catch {
                    resultArray = null;
                }
                // Only a bool first item counts; anything else, or a missing service, leaves the
                // answer false.
                if (null != resultArray && resultArray.Length > 0 && resultArray[0] is bool)
                    result = (bool)resultArray[0];
            }

            return result;
        }

        public bool WriteEditModeValueOfEditionAttribute(IAttribute editAttrib, string newValue) {
            bool success = false;

            // A write started while another is still running returns false and writes nothing.
            if (!m_isInWriteEditModeValueOfEditionAttribute) {
                m_isInWriteEditModeValueOfEditionAttribute = true;
                try {
                if (null != ExecuteInternalService) {
                    object[] resultArray;
                    try {
                        // This service is passed as the last argument, as it is to
                        // ChangeFromDisplayedString in the fallback branch.
                        resultArray = ExecuteInternalService(PARAMETERS_MANAGER_SERVICES_ID, PMServicesType.WriteEditModeValueOfAttribute, editAttrib, newValue, this);
                    }
                    catch {
                        resultArray = null;
                    }
                    if (null != resultArray && resultArray.Length > 0) {
                        // If the call throws, the catch sets the array to null and the flag is
                        // cleared below. An exception from ChangeFromDisplayedString or this
                        // cast is not caught, though the finally block still clears the flag.
                        success = (bool)resultArray[0];
                    }
                }
                else {
                    // Without the internal service, the attribute parses and applies the displayed
                    // string itself.
                    success = editAttrib.ChangeFromDisplayedString(this, newValue);
                }
                }
                finally {
                    m_isInWriteEditModeValueOfEditionAttribute = false;
                }
            }
            return success;
        }

        public void Dispose() {
            m_ExecuteInternalService = null;
        }
    }
}
