/*
 * Exposes one shared UInt16 enumeration type, named "Enum<UInt16>", whose SupportsType accepts any
 * UInt16EnumType, including itself.
 */
using System;
using ParametersManager.Descriptors.DataTypes.Enums;

namespace ParametersManager.Operations.Conversions.FromEnum
{
  internal sealed class InternalEnumUInt16Type : UInt16EnumType
  {
    internal static readonly InternalEnumUInt16Type _Type = new InternalEnumUInt16Type();

    private InternalEnumUInt16Type() : base( "Enum<UInt16>" )
    {
    }

    /// <summary>
    /// Also true for subclasses of UInt16EnumType; a null target gives false.
    /// </summary>
    public override bool SupportsType( Descriptors.DataTypes.IDataType targetType )
    {
      return typeof( ParametersManager.Descriptors.DataTypes.Enums.UInt16EnumType ).IsInstanceOfType( targetType );
    }
  }
}
