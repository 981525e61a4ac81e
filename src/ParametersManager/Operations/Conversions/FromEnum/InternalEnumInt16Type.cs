/*
 * Exposes one shared Int16 enumeration type, named "Enum<Int16>", whose SupportsType accepts any
 * Int16EnumType, including itself.
 */
using System;
using ParametersManager.Descriptors.DataTypes.Enums;

namespace ParametersManager.Operations.Conversions.FromEnum
{
  internal sealed class InternalEnumInt16Type : Int16EnumType
  {
    internal static readonly InternalEnumInt16Type _Type = new InternalEnumInt16Type();

    public InternalEnumInt16Type() : base( "Enum<Int16>" )
    {
    }

    /// <summary>
    /// Also true for subclasses of Int16EnumType; a null target gives false.
    /// </summary>
    public override bool SupportsType( Descriptors.DataTypes.IDataType targetType )
    {
      return typeof( ParametersManager.Descriptors.DataTypes.Enums.Int16EnumType ).IsInstanceOfType( targetType );
    }
  }
}
