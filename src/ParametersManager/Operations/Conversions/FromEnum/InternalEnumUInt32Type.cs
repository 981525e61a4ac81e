/*
 * Exposes one shared UInt32 enumeration type, named "Enum<UInt32>", whose SupportsType accepts any
 * UInt32EnumType, including itself.
 */
using System;
using ParametersManager.Descriptors.DataTypes.Enums;

namespace ParametersManager.Operations.Conversions.FromEnum
{
  internal sealed class InternalEnumUInt32Type : UInt32EnumType
  {
    internal static readonly InternalEnumUInt32Type _Type = new InternalEnumUInt32Type();

    private InternalEnumUInt32Type() : base( "Enum<UInt32>" )
    {
    }

    /// <summary>
    /// Also true for subclasses of UInt32EnumType; a null target gives false.
    /// </summary>
    public override bool SupportsType( Descriptors.DataTypes.IDataType targetType )
    {
      return typeof( ParametersManager.Descriptors.DataTypes.Enums.UInt32EnumType ).IsInstanceOfType( targetType );
    }
  }
}
