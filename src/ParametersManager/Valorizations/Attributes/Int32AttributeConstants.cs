namespace ParametersManager.Valorizations.Attributes
{
  /// <summary>
  /// public constants for Int32Attribute
  /// </summary>
  public class Int32AttributeConstants
  {
    /// <summary>
    /// Int32 string hexadecimal format string
    /// </summary>
    public const string StringHexadecimalFormat = "{0:x}";
  }
}
