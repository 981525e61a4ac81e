using System;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;
using ParametersManager.Services;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using static Tools.Xml.CustomNodeReader;

namespace DeviceView.CommandPanel.Commands.Generic.Component
{
    /// <summary>
    /// A string data component which has typed value.
    /// </summary>
    public class StringDataComponentDefault :
        ValueDataComponentBase<string>
    {
        /// <summary>
        /// Service id under which the parameters manager is reached through ExecuteInternalService
        /// for both get and set.
        /// </summary>
        private const string _ParametersManagerServicesServiceId = "ParametersManagerServices";

        //Definitions
        private const int _GetDisplayModeValueOfAttributeResultValueIndex = 0;

        // XmlNodeNames
        private const string _RootXmlNodeName = "StringDataComponentBaseConfiguration";

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="kernel">The Kernel.</param>
        public StringDataComponentDefault(IKernel kernel)
            :
            base(kernel)
        {
            // Set managed root reader provider specific informations.
            RootXmlReaderProvider.NodeName = _RootXmlNodeName;
        }

        /// <summary>
        /// Check whether two values are equals.
        /// </summary>
        /// <param name="value1">First value.</param>
        /// <param name="value2">Seconde value.</param>
        /// <returns>True if values are equals, false otherwise.</returns>
        public override bool ValuesAreEquals(string value1, string value2)
        {
            bool valuesAreEquals = false;
            if (value1 != null)
            {
                // Comparison is exact and case-sensitive, so a non-null value never equals null.
                valuesAreEquals = value1.Equals(value2);
            }
            else
            {
                // if value1 is null, return true wether value2 is also null or empty.
                valuesAreEquals = String.IsNullOrEmpty(value2);
            }
            return valuesAreEquals;
        }

        /// <summary>
        /// Converts a string which contains value to a string.
        /// </summary>
        /// <param name="valueString">String representation of value.</param>
        /// <returns>The value associated to string.</returns>
        public override string ConvertValueFromString(string valueString)
        {
            return valueString;
        }
        /// <summary>
        /// Converts an attribute value to real data value.
        /// </summary>
        /// <param name="attributeValue">The attribute value to convert.</param>
        /// <returns>The converted value.</returns>
        protected override string ConvertValueFromAttributeValue(object attributeValue)
        {
            // Throws if the attribute value is null; GetAttributeValue can return null when the
            // service is missing or fails.
            return attributeValue.ToString();
        }
        ///<summary>
        ///Converts a string value to an attribute value.
        ///</summary>
        ///<param name="value">The data value to convert.</param>
        ///<returns>The converted value.</returns>
        protected override object ConvertValueToAttributeValue(string value)
        {
            return value;
        }

        /// <summary>
        /// Retrieves attribute value.
        /// </summary>
        /// <param name="attribute">The attribut for which value has to be retrieved.</param>
        /// <returns>The value of attribute. Null if it can not be retrieved.</returns>
        protected override object GetAttributeValue(IAttribute attribute)
        {
            object attributeValue = null;

            IServicesManager servicesManager = Kernel.ServicesManager;
            if (servicesManager != null)
            {
                // The result is asked for as a string, so ConvertValueFromAttributeValue only has
                // to call ToString.
                object[] parameters = new object[] { PMServicesType.GetAttributeValueResultAsString, attribute };
                object[] results = null;
                try
                {
                    results = servicesManager.ExecuteInternalService(_ParametersManagerServicesServiceId, parameters);
                }
                catch (Exception)
                {
                    results = null;
                }

                // Only the first result slot is used; an empty result array also yields null.
                if (results != null && results.Length > 0)
                {
                    attributeValue = results[_GetDisplayModeValueOfAttributeResultValueIndex];
                }
            }

            return attributeValue;
        }

        /// <summary>
        /// Sets attribute value from a string value.
        /// </summary>
        /// <param name="sender">The sender which requires to set attribute value.</param>
        /// <param name="attribute">The attribute to set value.</param>
        /// <param name="value">The attribute value.</param>
        protected override void SetAttributeValue(object sender, IAttribute attribute, object value)
        {
            IServicesManager servicesManager = Kernel.ServicesManager;
            if (servicesManager != null)
            {
                object[] parameters = new object[]
                                          {
                                              PMServicesType.SetAttributeValue,
                                              attribute,
                                              value.ToString()
                                          };
                try
                {
                    servicesManager.ExecuteInternalService(_ParametersManagerServicesServiceId, parameters);
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
