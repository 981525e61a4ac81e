using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Ranges;

namespace ParametersManager.Descriptors.DataTypes
{
  /// <summary>
  /// Base of list types. Any two list types are treated as compatible for value-cast, whatever
  /// their item types.
  /// </summary>
  public abstract class GenericListType : DataType
  {
    /// <summary>
    /// Set only by the three-argument constructor; it stays null when the one-argument constructor
    /// is used.
    /// </summary>
    private string range;

    protected GenericListType( string myId ) : base( myId )
    {
    }

    protected GenericListType( string myId, string myDefaultValue, string myRange )
      : base( myId, myDefaultValue, myRange )
    {
      range = myRange;
    }

    public override string GetRange()
    {
      lock ( this )
      {
        return range;
      }
    }

    /// <summary>
    /// Overridable method to check type support of another type for value-cast operation
    /// </summary>
    /// <param name="targetType">the target type</param>
    /// <returns>true if the targetType is supported by this type for value-cast operations</returns>
    public override bool SupportsType( IDataType targetType )
    {
      bool result;

      lock ( this )
      {
        result = typeof( GenericListType ).IsInstanceOfType( targetType );
      }

      return result;
    }
  }

  /// <summary>
  /// Class representing the list of string type
  /// </summary>
  public sealed class ListOfStringsType : GenericListType
  {
    /// <summary>
    /// Empty default value. The range "+{.*}" accepts any content.
    /// </summary>
    public ListOfStringsType() : base( ListOfStringsTypeConstants._ListTypeId, string.Empty, @"+{.*}" )
    {
    }

    /// <summary>
    /// Returns the constant directly without taking the lock, since it never changes.
    /// </summary>
    public override string GetRange()
    {
      return @"+{.*}";
    }

    /// <summary>
    /// The string type's default range applies to each item.
    /// </summary>
    public override Range GetDefaultRange()
    {
      return StringTypeConstants._DefaultRange;
    }

    public override Attribute InstantiateAttribute( string attributeId, bool asConstant, string initialValue )
    {
      return new ListOfStringsAttribute( this, attributeId, asConstant, initialValue );
    }

    public override bool CanParse( string value )
    {
      return ListOfStringsAttribute._CanParse( value );
    }

    public override object ParseStringValue( string valueToParse )
    {
      return valueToParse;
    }
  }
}
