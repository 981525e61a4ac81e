namespace ParametersManager.Descriptors.DataTypes
{
  /// <summary>
  /// public constants for ListOfStrings type
  /// </summary>
  public class ListOfStringsTypeConstants
  {
    /// <summary>
    /// Type name
    /// </summary>
    public const string _ListTypeId = "List<String>";
  }
}
