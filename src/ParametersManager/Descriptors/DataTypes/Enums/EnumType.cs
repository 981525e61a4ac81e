using System.Collections.Generic;
using System.Xml;

using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Enum;

namespace ParametersManager.Descriptors.DataTypes.Enums
{
  /// <summary>
  /// Template class for a type representing an enumeration of an internal type.
  /// </summary>
  /// <typeparam name="BaseType">internal type</typeparam>
  public abstract partial class EnumType< BaseType > : AbstractEnumType
  {
    /// <summary>
    /// a boolean to check if the enumeration has been initialized
    /// </summary>
    protected bool isInitialized;

    /// <summary>
    /// the list of enumeration items for the type
    /// </summary>
    private readonly Dictionary< string, EnumItem > items;

    /// <summary>
    /// links for each enumeration item between its code and its internal Attribute.
    /// </summary>
    private readonly Dictionary< string, IAttribute > internalAttributes;

    /// <summary>
    /// Range string built by Initialize, as "+{" then the item codes joined by "§" then "}"; for
    /// codes A and B it is "+{A§B}". Null until Initialize has run.
    /// </summary>
    private string range;

    /// <summary>
    /// Receives the item code, without the "_Label" suffix, whose label attribute changed.
    /// </summary>
    public delegate void OnDisplayedValueChanged( string code );
    private OnDisplayedValueChanged displayedValueChanged;
    /// <summary>
    /// Add and remove take the instance lock so that concurrent subscribers do not lose each
    /// other's handlers.
    /// </summary>
    public event OnDisplayedValueChanged DisplayedValueChanged
    {
      add
      {
        lock ( this )
        {
          displayedValueChanged += value;
        }
      }
      remove
      {
        lock ( this )
        {
          displayedValueChanged -= value;
        }
      }
    }

    /// <summary>
    /// template constructor of an enumeration type
    /// </summary>
    /// <param name="myId">the id to define the enumeration type</param>
    /// <param name="internalDataType">the internal type of the enumeration items</param>
    public EnumType( string myId, DataType internalDataType )
      : base( myId )
    {
      items = new Dictionary< string, EnumItem >();
      internalAttributes = new Dictionary< string, IAttribute >();
      isInitialized = false;
      internalType = internalDataType;
    }

    /// <summary>
    /// allow to retrieve a string representing the range of the enumeration
    /// </summary>
    /// <returns>a string representing the range of the enumeration</returns>
    public override string GetRange()
    {
      lock (this)
      {
        return range;
      }
    }

    /// <summary>
    /// Registers one item under its code. The label is stored as a separate string attribute keyed
    /// "code_Label" next to the value keyed by the code, so GetInnerAttribute can reach both. A
    /// duplicate code makes Dictionary.Add throw, and the label entry may already have been added
    /// by then.
    /// </summary>
    protected void AddItem( string itemCode, IAttribute itemValue, string itemLabel )
    {
      string itemLabelId = itemCode + "_Label";
      var itemLabelAttribute = ( StringAttribute )StringTypeFactory._StringType.InstantiateAttribute( itemLabelId, false, itemLabel );

      // no range check is required for a label
      itemLabelAttribute.RangeCheckRequired = false;

      internalAttributes.Add( itemLabelId, itemLabelAttribute );

      internalAttributes.Add( itemCode, itemValue );

      var newItem = new EnumItem( itemLabelAttribute, itemValue );
      items.Add( itemCode, newItem );

      // Subscribing last means that setting the initial label above raises no
      // DisplayedValueChanged.
      itemLabelAttribute.ValueChanged += new IAttributeValueChangedHandler( displayedLabel_ValueChanged );
    }

    /// <summary>
    /// Finds which label attribute raised the change by reference comparison, then strips the
    /// 6-character "_Label" suffix to report the item code, e.g. "ON_Label" gives "ON".
    /// </summary>
    void displayedLabel_ValueChanged( object sender, IAttribute attribute )
    {
      foreach ( KeyValuePair< string, IAttribute > item in internalAttributes )
      {
        // The object casts force a reference comparison rather than any overloaded equality.
        if ( ( object ) item.Value == ( object )attribute )
        {
          if ( displayedValueChanged == null )
          {
            break;
          }
          string idFull = item.Key;
          string idShort = idFull.Remove( idFull.Length - 6, 6 );
          displayedValueChanged( idShort );
          break;
        }
      }
    }
    /// <summary>
    /// allow to retrieve an internal Attribute based on its code
    /// </summary>
    /// <param name="code">code of the enumeration item</param>
    /// <returns>an internal Attribute</returns>
    public IAttribute GetValueByCode( string code )
    {
      IAttribute attribute = null;
      if ( !string.IsNullOrEmpty( code ) && items.ContainsKey( code ) )
      {
        // Returns the item's value attribute itself, not a copy.
        attribute = items[ code ].GetValue();
      }

      return attribute;
    }

    /// <summary>
    /// allow to retrieve the label of the enumeration item
    /// </summary>
    /// <param name="code">the code of the enumeration item</param>
    /// <returns>label of the enumeration item</returns>
    public string GetDisplayedValue( string code )
    {
      string value = null;

      // ContainsKey throws on a null code, unlike GetValueByCode, which returns null for it.
      if ( items.ContainsKey( code ) )
      {
        value = items[ code ].GetLabel();
      }

      return value;
    }

    /// <summary>
    /// allow to retrieve all the labels of the enumeration items
    /// </summary>
    /// <returns>a list of items label</returns>
    public IEnumerable< string > GetDisplayedValues()
    {
      List< string > values = new List< string >();

      foreach ( var item in items.Values )
      {
        values.Add( item.GetLabel() );
      }

      return values;
    }

    /// <summary>
    /// allow to retrieve the code of an enumeration item based on its displayed value (label)
    /// </summary>
    /// <param name="displayedValue">a label of the item</param>
    /// <returns>a code</returns>
    public string GetCodeFromDisplayedValue( string displayedValue )
    {
      string code = null;
      // Linear scan returning the first match; if two items share a label, the first one in
      // dictionary enumeration order wins.
      foreach ( var item in items )
      {
        if ( item.Value.GetLabel() == displayedValue )
        {
          code = item.Key;
          break;
        }
      }

      return code;
    }

    /// <summary>
    /// allow to retrieve the code of an enumeration item based on a possible value (value of the internal attribute)
    /// </summary>
    /// <param name="possibleValue">a possible value of the internal Attribute</param>
    /// <returns>a code</returns>
    public override string GetCodeFromPossibleValue( object possibleValue )
    {
      string code = null;
      // A value of any other type, including a boxed value of a different numeric width, yields
      // null.
      if ( possibleValue is BaseType )
      {
        code = GetCodeFromPossibleValue( ( BaseType ) possibleValue );
      }
      return code;
    }

    public string GetCodeFromPossibleValue( BaseType possibleValue )
    {
      string code = null;
      foreach ( var item in items )
      {
        if ( possibleValue.Equals( item.Value.GetValue().AsObject() ) )
        {
          code = item.Key;
          break;
        }
      }
      return code;
    }

    public string GetCodeFromPossibleValue( string possibleValue )
    {
      string code = null;

      // Matches on the invariant string form of the value attribute, so the caller's text must use
      // the same format.
      foreach ( var item in items )
      {
        if ( item.Value.GetValue().AsString() == possibleValue )
        {
          code = item.Key;
          break;
        }
      }
      return code;
    }

    public string GetCodeFromPossibleHexValue( string possibleHexValue )
    {
      string code = null;

      foreach ( var item in items )
      {
        // Hex text here is lower-case and has no prefix for the Int32 value type; an upper-case
        // string will not match.
        if ( item.Value.GetValue().AsHexString() == possibleHexValue )
        {
          code = item.Key;
          break;
        }
      }
      return code;
    }

    /// <summary>
    /// allow to create an typed Attribute
    /// </summary>
    /// <param name="attributeId"></param>
    /// <param name="asConstant">a constant enumeration value may not be modified</param>
    /// <param name="initialValue">code of the value to set</param>
    /// <returns>a typed Attribute</returns>
    public override Attribute InstantiateAttribute( string attributeId, bool asConstant, string initialValue )
    {
      Attribute attribute = null;

      // Null is returned when the initial value is not a known item code; a null code makes
      // ContainsKey throw.
      if ( items.ContainsKey( initialValue ) )
      {
        attribute = InstantiateSpecificEnum( attributeId, asConstant, initialValue );
      }

      return attribute;
    }

    protected abstract Attribute InstantiateSpecificEnum( string attributeId, bool asConstant, string initialValue );

    /// <summary>
    /// allow to know if a value can be parsed by the enumeration
    /// </summary>
    /// <param name="value">the string value to parse</param>
    /// <returns>true or false</returns>
    public override bool CanParse( string value )
    {
      bool result = false;

      if ( items.ContainsKey( value ) )
      {
        result = true;
      }

      return result;
    }

    /// <summary>
    /// allow to parse a value to the internal type
    /// </summary>
    /// <param name="valueToParse">the value to parse (code of an enumeration item)</param>
    /// <returns>an internal type</returns>
    public override object ParseStringValue( string valueToParse )
    {
      // Enum values are carried as their item code string, so no conversion is done.
      return valueToParse;
    }

    /// <summary>
    /// allow to initialize the type based on an XmlElement
    /// </summary>
    /// <param name="dataTypeElement">the XmlElement describing the type</param>
    public override void Initialize( XmlElement dataTypeElement )
    {
      string initialValue = dataTypeElement.GetAttribute( "defaultValue" );

      string myRange = "+{";
      bool first = true;

      foreach ( XmlNode childNode in dataTypeElement.ChildNodes )
      {
        string code = childNode.Attributes[ "id" ].Value;
        string value = childNode.Attributes[ "value" ].Value;
        string label = null;
        XmlAttribute labelAttribute = childNode.Attributes[ "label" ];
        if ( labelAttribute != null )
        {
          label = labelAttribute.Value;
        }

        // The value is parsed by the internal numeric type, under the item code as its id.
        IAttribute valueAttribute = internalType.InstantiateAttribute( code, false, value );

        if ( string.IsNullOrEmpty( label ) )
        {
          AddItem( code, valueAttribute, code );
        }
        else
        {
          AddItem( code, valueAttribute, label );
        }

        if ( !first )
        {
          myRange += "§";
        }
        else
        {
          first = false;
        }

        myRange += code;
      }

      myRange += "}";
      range = myRange;

      if ( string.IsNullOrEmpty( initialValue ) )
      {
        // An element with no children makes FirstChild null here and throws.
        initialValue = dataTypeElement.FirstChild.Attributes[ "id" ].Value;
      }

      // Called before isInitialized is set, so the default is applied while the type still reports
      // itself as uninitialized.
      SetDefaultValue( initialValue );

      isInitialized = true;
    }

    /// <summary>
    /// Accepts either an item code, which gives its value, or "code_Label", which gives its label
    /// attribute. Null is returned otherwise.
    /// </summary>
    public override IAttribute GetInnerAttribute( string attributeId )
    {
      IAttribute innerAttribute = null;
      if ( internalAttributes.ContainsKey( attributeId ) )
      {
        innerAttribute = internalAttributes[ attributeId ];
      }
      return innerAttribute;
    }
  }
}
