/*
 * Attribute whose value is a data type descriptor rather than data. A value can arrive as a
 * descriptor object, as a type id resolved through the TypeType's data type factories, or as that
 * id in UTF-16 hex digits. Each accepted change passes through ChangeValue, which notifies only
 * when the stored descriptor instance changes. Setting the embedded type also copies its id into
 * InitialValue, which AsHexString encodes.
 */
using System;
using System.Text;
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Descriptors.DataTypes.Enums;
using ParametersManager.Descriptors.Groups;

namespace ParametersManager.Valorizations.Attributes
{
  public sealed class TypeAttribute : Attribute
  {
    public TypeAttribute(IDataType myDataType, String myId, bool asConstant, string myInitialValue )
      : base( myDataType, myId, asConstant, myInitialValue )
    {
      // The data type must be a TypeType; otherwise the cast raises InvalidCastException.
      typeType = (TypeType)myDataType;
    }

    public IDataType EmbeddedType
    {
      get
      {
        lock (this)
        {
          return embeddedType;
        }
      }

      set
      {
        lock (this)
        {
          embeddedType = value;
          // The value must not be null, since its Id is read. Copying the id keeps AsHexString in
          // step with AsString.
          InitialValue = embeddedType.Id;
        }
      }
    }

    private TypeType TypeType
    {
      get
      {
        lock (this)
        {
          return typeType;
        }
      }

      set
      {
        lock (this)
        {
          typeType = value;
        }
      }
    }

    public override string AsHexString()
    {
      // Encoding.Unicode is UTF-16 little-endian, two bytes per character, and each byte is
      // written as two uppercase hex digits. Example: "A" gives bytes 41 00 and the text "4100".
      byte[] bytes = Encoding.Unicode.GetBytes(InitialValue);
      StringBuilder sBytes = new StringBuilder();
      foreach (Byte b in bytes)
        sBytes.Append(b.ToString("X2"));

      return sBytes.ToString();
    }

    public override string AsString()
    {
      return EmbeddedType.Id;
    }

    public override object AsObject()
    {
      return this.EmbeddedType;
    }

    protected override bool From(object sender, object value)
    {
      bool result = false;
      // Any other kind of value is refused with false and leaves the attribute unchanged.
      if (typeof(IDataType).IsInstanceOfType(value))
      {        
        ChangeValue(sender, (IDataType)value);
        result = true;
      }
      return result;
    }

    private void ChangeValue(object sender, IDataType newValue)
    {
      // This is a reference comparison, so assigning the same descriptor instance again raises no
      // notification.
      if (this.EmbeddedType != newValue)
      {
        this.EmbeddedType = newValue;
        NotifyValueChanged(sender);
      }
    }

    protected override bool FromString(object sender, string value)
    {
      // The string is both the key used to find a factory and the argument given to it. An id with
      // no factory returns false and nothing changes.
      bool result = TypeType.DataTypeFactoriesManager.HasFactory(value);
      if (result)
      {
        ChangeValue(sender, TypeType.DataTypeFactoriesManager[value].InstantiateDataType(value));
      }
      return result;
    }

    protected override bool FromHexString(object sender, string value)
    {
      bool result;
      try
      {
        // Length / 2 rounds down, so with an odd length the last digit is not read. Example:
        // "4100" gives bytes 41 and 00, which decode to "A" before FromString looks it up.
        byte[] bytes = new byte[value.Length / 2];
        for (int i = 0; i < bytes.Length; i++)
          bytes[i] = Convert.ToByte(value.Substring(i * 2, 2), 16);
        result = FromString(sender, System.Text.Encoding.Unicode.GetString(bytes));
      }
      catch
      {
        // Any failure, such as a non-hex digit or a null value, ends in false instead of an
        // exception.
        result = false;
      }
      return result;
    }

    #region Variables internes
    private TypeType typeType;
    private IDataType embeddedType;
    #endregion // Variables internes
  }

  public class RegisterTemplateAttributeConstants
  {
    public const String ElementTypeBit = "BIT";
    public const String ElementTypeField = "FIELD";

    public RegisterTemplateAttributeConstants()
    {
    }
  }
}
