namespace ParametersManager.Services
{
    /// <summary>
    /// Operation asked of the ParametersManagerServices service (argument 0). The callers name
    /// some operations in several ways; each synonym has the value of the operation it names.
    /// </summary>
    public enum PMServicesType
    {
        None = 0,

        // (attribute[, sender]) -> display mode value
        GetDisplayModeValueOfAttribute,
        DisplayedValue = GetDisplayModeValueOfAttribute,
        GETDISPLAYVALUE = GetDisplayModeValueOfAttribute,
        GetParameterDisplayedValue = GetDisplayModeValueOfAttribute,
        GetAttributeDisplayedValue = GetDisplayModeValueOfAttribute,
        GetSynoptValue = GetDisplayModeValueOfAttribute,

        // (attribute[, sender]) -> edit mode value
        GetEditModeValueOfAttribute,
        GETDISPLAYACCESVALUE = GetEditModeValueOfAttribute,
        GetDisplayedValue = GetEditModeValueOfAttribute,
        GetAttributeValueResultAsString = GetEditModeValueOfAttribute,

        // (attribute, edit mode value[, sender]) -> incremented edit mode value
        GetEditModeIncrementedValue,
        GetNextValue = GetEditModeIncrementedValue,
        GetIncrementedValue = GetEditModeIncrementedValue,
        INCREMENT = GetEditModeIncrementedValue,

        // (attribute, edit mode value[, sender]) -> decremented edit mode value
        GetEditModeDecrementedValue,
        GetPreviousValue = GetEditModeDecrementedValue,
        GetDecrementedValue = GetEditModeDecrementedValue,
        DECREMENT = GetEditModeDecrementedValue,

        // (attribute, edit mode value[, sender]) -> true if in range
        IsValueInRangeOfAttribute,
        IsValueInValidityDomain = IsValueInRangeOfAttribute,
        CheckValueComplianceWithRange = IsValueInRangeOfAttribute,

        // (attribute, edit mode value[, sender]) -> true if written
        WriteEditModeValueToAttribute,
        WriteEditModeValueOfAttribute = WriteEditModeValueToAttribute,
        ChangeValue = WriteEditModeValueToAttribute,
        EDITACCESVALUE = WriteEditModeValueToAttribute,
        SetAttributeValue = WriteEditModeValueToAttribute,
        SetAttributeDisplayedValue = WriteEditModeValueToAttribute,

        // (attribute[, sender]) raised after a value change
        OnAttributeValueChanged,

        // (attribute, raw value[, sender]) -> display mode value
        GetDisplayModeValueFromRawValue,
        InternalGenerateDisplayValue = GetDisplayModeValueFromRawValue,
        COMPUTE_VALUE = GetDisplayModeValueFromRawValue,

        // (attribute, raw value[, sender]) -> edit mode value
        GetEditModeValueFromRawValue,
        RAW2EDT = GetEditModeValueFromRawValue,

        // (attribute, display mode value[, sender]) -> raw value
        GetRawValueFromDisplayModeValue,
        DSP2RAW = GetRawValueFromDisplayModeValue,

        // (attribute, edit mode value[, sender]) -> raw value
        GetRawValueFromEditModeValue
    }
}
