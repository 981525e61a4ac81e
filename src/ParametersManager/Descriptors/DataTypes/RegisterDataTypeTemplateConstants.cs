namespace ParametersManager.Descriptors.DataTypes
{
  /// <summary>
  /// constants for RegisterDataType and register-template XML file
  /// </summary>
  public class RegisterDataTypeTemplateConstants
  {
    /// <summary>
    /// field XML element name
    /// </summary>
    public const string _XMLELEMENT_FIELD_NAME = "Field";

    /// <summary>
    /// Field bit XML element name
    /// </summary>
    public const string _XMLELEMENT_BIT_NAME = "Bit";

    /// <summary>
    /// Element Id attribute name
    /// </summary>
    public const string _XML_ID_ATTRIBUTE_NAME = "id";

    /// <summary>
    /// for bits, the associated bit Id attribute name
    /// </summary>
    public const string _XML_BITID_ATTRIBUTE_NAME = "bitId";

    /// <summary>
    /// Element position (bit or Element)
    /// </summary>
    public const string _XML_POSITION_ATTRIBUTE_NAME = "position";

    /// <summary>
    /// Element default value
    /// </summary>
    public const string _XML_DEFAULT_VALUE_ATTRIBUTE_NAME = "defaultValue";
  }
}
