using System;
using ArchitectureLayer.Services;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Ranges;
using ParametersManager.Valorizations.Attributes.Enum;
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Descriptors.DataTypes.Enums;
using ParametersManager.Valorizations.Configurations;
using Attribute = ParametersManager.Valorizations.Attributes.Attribute;

namespace ParametersManager.Services
{
    /// <summary>
    /// The service of edition or display of attributes.
    /// </summary>
    public class ParametersManagerServices : SynchronousService
    {
        /// <summary>
        /// ID of this service.
        /// </summary>
        private const string SERVICE_ID = "ParametersManagerServices";

        #region Constructor
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="serviceOwner">Service owner of this service</param>
        public ParametersManagerServices(IServiceOwner serviceOwner)
            : base("ParametersManagerServices", serviceOwner)
        {
            // Authorization checking is turned off for this service, so every caller may run any
            // of its operations.
            checkAuthorization = false;
        }
        #endregion

        #region Base service implementation
        /// <summary>
        /// Do the execution of the service.
        /// </summary>
        /// <param name="arguments">Arguments of the service</param>
        /// <returns>Result of the service</returns>
        protected override object[] DoExecute(params object[] arguments)
        {
            // Argument layout: index 0 is the operation kind, index 1 the attribute, and then
            // either the sender at index 2, or the edit value at index 2 and the sender at index
            // 3.
            const int PARAM1_IDX = 1;
            const int PARAM2_IDX = 2;
            const int PARAM3_IDX = 3;

            PMServicesType serviceType = PMServicesType.None;
            // A first argument that is not a PMServicesType leaves the kind at None, which returns
            // an empty result array.
            if (arguments[0] is PMServicesType)
                serviceType = (PMServicesType)arguments[0];

            // The attribute is read before the switch, so every call must pass at least two
            // arguments, even for None.
            IAttribute relatedAttribute = arguments[PARAM1_IDX] as IAttribute;

            switch (serviceType)
            {
                case PMServicesType.None:
                    {
                        return new object[0];
                    }
                case PMServicesType.GetDisplayModeValueOfAttribute:
                    // The sender is optional here; with only two arguments it is passed as null.
                    return new object[] { GetDisplayModeValueOfAttribute((arguments.Length > PARAM2_IDX) ? arguments[PARAM2_IDX] : null, relatedAttribute) };
                case PMServicesType.GetEditModeValueOfAttribute:
                    return new object[] { GetEditModeValueOfAttribute((arguments.Length > PARAM2_IDX) ? arguments[PARAM2_IDX] : null, relatedAttribute) };
                case PMServicesType.GetEditModeIncrementedValue:
                    // Index 2 is read without a length check, so these operations need at least
                    // three arguments; a non-string value there becomes null.
                    string editModeValueToIncrement = arguments[PARAM2_IDX] as string;
                    return new object[] { GetEditModeIncrementedValue((arguments.Length > PARAM3_IDX) ? arguments[PARAM3_IDX] : null, relatedAttribute, editModeValueToIncrement) };
                case PMServicesType.GetEditModeDecrementedValue:
                    string editModeValueToDecrement = arguments[PARAM2_IDX] as string;
                    return new object[] { GetEditModeDecrementedValue((arguments.Length > PARAM3_IDX) ? arguments[PARAM3_IDX] : null, relatedAttribute, editModeValueToDecrement) };
                case PMServicesType.IsValueInRangeOfAttribute:
                    string editModeValueToCheck = arguments[PARAM2_IDX] as string;
                    return new object[] { IsValueInRangeOfAttribute((arguments.Length > PARAM3_IDX) ? arguments[PARAM3_IDX] : null, relatedAttribute, editModeValueToCheck) };
                case PMServicesType.WriteEditModeValueToAttribute:
                    string newEditModeValue = arguments[PARAM2_IDX] as string;
                    return new object[] { WriteEditModeValueToAttribute((arguments.Length > PARAM3_IDX) ? arguments[PARAM3_IDX] : null, relatedAttribute, newEditModeValue) };
                case PMServicesType.OnAttributeValueChanged:
                    // This operation has no return value, so an empty array is returned.
                    OnAttributeValueChanged((arguments.Length > PARAM2_IDX) ? arguments[PARAM2_IDX] : null, relatedAttribute);
                    return new object[0];
                case PMServicesType.GetDisplayModeValueFromRawValue:
                    string rawValue2 = arguments[PARAM2_IDX] as string;
                    return new object[] { GetDisplayModeValueFromRawValue((arguments.Length > PARAM3_IDX) ? arguments[PARAM3_IDX] : null, relatedAttribute, rawValue2) };
                case PMServicesType.GetEditModeValueFromRawValue:
                    string rawValue = arguments[PARAM2_IDX] as string;
                    return new object[] { GetEditModeValueFromRawValue((arguments.Length > PARAM3_IDX) ? arguments[PARAM3_IDX] : null, relatedAttribute, rawValue) };
                case PMServicesType.GetRawValueFromDisplayModeValue:
                    string displayModeValue = arguments[PARAM2_IDX] as string;
                    return new object[] { GetRawValueFromDisplayModeValue((arguments.Length > PARAM3_IDX) ? arguments[PARAM3_IDX] : null, relatedAttribute, displayModeValue) };
                case PMServicesType.GetRawValueFromEditModeValue:
                    string editModeValue = arguments[PARAM2_IDX] as string;
                    return new object[] { GetRawValueFromEditModeValue((arguments.Length > PARAM3_IDX) ? arguments[PARAM3_IDX] : null, relatedAttribute, editModeValue) };
                default:
                    {
                        return new object[0];
                    }
            }
        }
        #endregion Base service implementation

        #region Sequence implementation
        /// <summary>
        /// Get the string representation of the specified attribute for display mode
        /// </summary>
        /// <param name="sender">Who triggered</param>
        /// <param name="relatedAttribute">Attribute to display</param>
        /// <returns>The string representation of the attribute for display </returns>
        protected virtual string GetDisplayModeValueOfAttribute(object sender, IAttribute relatedAttribute)
        {
            // The edit mode value is built the same way as the display mode value; subclasses may
            // override either one.
            return relatedAttribute.AsDisplayedValue();
        }

        /// <summary>
        /// Get the string representation of the specified attribute for edit mode
        /// </summary>
        /// <param name="sender">Who triggered</param>
        /// <param name="relatedAttribute">Attribute to display</param>
        /// <returns>The string representation of the attribute for edition</returns>
        protected virtual string GetEditModeValueOfAttribute(object sender, IAttribute relatedAttribute)
        {
            return relatedAttribute.AsDisplayedValue();
        }

        /// <summary>
        /// Get the new numeric value of an attribute incremented by 1
        /// </summary>
        /// <param name="sender">Who triggered</param>
        /// <param name="relatedAttribute">Attribute to increment</param>
        /// <param name="oldEditModeValue">Current value of the attribute</param>
        /// <returns>The new edit mode value formatted as string if success, null if error</returns>
        protected virtual string GetEditModeIncrementedValue(object sender, IAttribute relatedAttribute, string oldEditModeValue)
        {
            return GetEditModeIncDecrementedValue(relatedAttribute, oldEditModeValue, true);
        }

        /// <summary>
        /// Get the new numeric value of an attribute decremented by 1
        /// </summary>
        /// <param name="sender">Who triggered</param>
        /// <param name="relatedAttribute">Attribute to decrement</param>
        /// <param name="oldEditModeValue">Current edit mode value of the attribute</param>
        /// <returns>The new edit mode value of the attribute if success , null if error</returns>
        protected virtual string GetEditModeDecrementedValue(object sender, IAttribute relatedAttribute, string oldEditModeValue)
        {
            return GetEditModeIncDecrementedValue(relatedAttribute, oldEditModeValue, false);
        }

        /// <summary>
        /// Shared step logic: returns the new display string, or null if the attribute cannot be
        /// stepped, the text does not parse, the step fails, or the result is outside the attribute
        /// range.
        /// </summary>
        private string GetEditModeIncDecrementedValue(IAttribute relatedAttribute, string oldEditModeValue, bool increment)
        {
            string newEditModeValue = null;
            // Only IIncrementable attributes can be stepped; all others give null.
            bool isValid = relatedAttribute is IIncrementable;

            Attribute tempAttribute = null;

            //Use a temporary attribute instance because we don't know if tha result of a change and increment will be valid
            //So, we can't write it and have to check before updating the effective attribute
            if (isValid)
            {
                DataType relatedDataType = relatedAttribute.DataType as DataType;
                // The copy starts from the current value and is never written back, so the real
                // attribute stays unchanged even when the step is rejected.
                tempAttribute = relatedDataType.InstantiateAttribute("temp", false, relatedAttribute.AsString());
                // The copy gets the data type's default range, which is checked again against the
                // attribute's own range below.
                tempAttribute.UpdateRange(relatedDataType.GetRange());

                // The edit text replaces the copied value, so the step starts from what the user
                // typed. For example, "41" incremented gives "42".
                isValid = tempAttribute.ChangeFromDisplayedString(null, oldEditModeValue);
            }

            if (isValid)
            {
                if (increment)
                    isValid = (tempAttribute as IIncrementable).Increment(null, (short)(1));
                else
                    isValid = (tempAttribute as IIncrementable).Decrement(null, (short)(1));
            }

            if (isValid && relatedAttribute.Range != null)
                isValid = relatedAttribute.Range.IsInRange(tempAttribute.AsObject());

            if (isValid)
            {
                newEditModeValue = tempAttribute.AsDisplayedValue();
            }

            return newEditModeValue;
        }

        /// <summary>
        /// Is the specified value in the range of a specificied attribute
        /// </summary>
        /// <param name="sender">Who triggered</param>
        /// <param name="relatedAttribute">Related attribute to check for</param>
        /// <param name="editModeValueToCheck">Edit mode value to check</param>
        /// <returns>True/False</returns>
        protected virtual bool IsValueInRangeOfAttribute(object sender, IAttribute relatedAttribute, string editModeValueToCheck)
        {
            DataType relatedDataType = relatedAttribute.DataType as DataType;
            // The check runs on a copy so that text which fails validation never reaches the real
            // attribute.
            Attribute tempAttribute = relatedDataType.InstantiateAttribute("temp", false, relatedAttribute.AsString());
            tempAttribute.UpdateRange(relatedDataType.GetRange());

            // Text that cannot be parsed is out of range, and the range is not consulted.
            bool result = tempAttribute.ChangeFromDisplayedString(null, editModeValueToCheck);

            if (result)
            {
                //Get Specific enum value
                if (relatedAttribute is AbstractEnumAttribute)
                {
                    AbstractEnumType value = relatedAttribute.DataType as AbstractEnumType;
                    // For enums the range is written in codes, so the parsed value is first mapped
                    // back to its code; a value with no code is rejected.
                    string abstractCode = value.GetCodeFromPossibleValue(tempAttribute.AsObject());
                    result = (abstractCode != null);

                    if (result && relatedAttribute.Range != null)
                        result = relatedAttribute.Range.IsInRange(abstractCode);
                }
                else if (relatedAttribute.Range != null)
                {
                    result = relatedAttribute.Range.IsInRange(tempAttribute.AsObject());
                }
            }

            return result;
        }

        /// <summary>
        /// An edition mode value has been applied to an attribute.
        /// This value has not been checked for validity.
        /// The old value of the attribute is still taken into account if the intitialization fails.
        /// </summary>
        /// <param name="sender">Who triggered</param>
        /// <param name="relatedAttribute">Attribute changed</param>
        protected virtual bool WriteEditModeValueToAttribute(object sender, IAttribute relatedAttribute, string newEditModeValue)
        {
            // Unlike the range check, this writes straight to the attribute; the result tells
            // whether the text was accepted.
            return relatedAttribute.ChangeFromDisplayedString(sender, newEditModeValue);
        }

        /// <summary>
        /// An attribute has changed.
        /// </summary>
        /// <param name="sender">Who triggered</param>
        /// <param name="relatedAttribute">The attribute that has changed</param>
        protected virtual void OnAttributeValueChanged(object sender, IAttribute relatedAttribute)
        {

        }

        /// <summary>
        /// Get the display mode value of the specified attribute
        /// </summary>
        /// <param name="sender">Who triggered</param>
        /// <param name="relatedAttribute">Attribute to display</param>
        /// <param name="rawValue">raw calue</param>
        /// <returns>The string representation of the attribute for display </returns>
        protected virtual string GetDisplayModeValueFromRawValue(object sender, IAttribute relatedAttribute, string rawValue)
        {
            // The base conversions between raw, display and edit values return the input
            // unchanged; subclasses may override them to reformat.
            return rawValue;
        }

        /// <summary>
        /// Get the edit mode value of the specified attribute
        /// </summary>
        /// <param name="sender">Who triggered</param>
        /// <param name="relatedAttribute">Attribute to edit</param>
        /// <param name="rawValue">raw calue</param>
        /// <returns>The string representation of the attribute for edition</returns>
        protected virtual string GetEditModeValueFromRawValue(object sender, IAttribute relatedAttribute, string rawValue)
        {
            return rawValue;
        }

        /// <summary>
        /// Get The raw representation of the displayed/edit modes values
        /// </summary>
        /// <param name="sender">Who triggered</param>
        /// <param name="relatedAttribute">Attribute to display</param>
        /// <param name="displayModeValue">Display mode value</param>
        /// <returns>The raw representation of the attribute</returns>
        protected virtual string GetRawValueFromDisplayModeValue(object sender, IAttribute relatedAttribute, string displayModeValue)
        {
            return displayModeValue;
        }

        /// <summary>
        /// Get The raw representation of the displayed/edit modes values
        /// </summary>
        /// <param name="sender">Who triggered</param>
        /// <param name="relatedAttribute">Attribute to display</param>
        /// <param name="editModeValue">Edit mode value</param>
        /// <returns>The raw representation of the attribute</returns>
        protected virtual string GetRawValueFromEditModeValue(object sender, IAttribute relatedAttribute, string editModeValue)
        {
            return editModeValue;
        }
        #endregion Sequence implementation
    }
}
