/*
 * Exposes one shared Int32 enumeration type, named "Enum<Int32>", whose SupportsType accepts any
 * Int32EnumType, including itself.
 */
using System;
using ParametersManager.Descriptors.DataTypes.Enums;

namespace ParametersManager.Operations.Conversions.FromEnum
{
  internal sealed class InternalEnumInt32Type : Int32EnumType
  {
    internal static readonly InternalEnumInt32Type _Type = new InternalEnumInt32Type();

    private InternalEnumInt32Type() : base( "Enum<Int32>" )
    {
    }

    /// <summary>
    /// Also true for subclasses of Int32EnumType; a null target gives false.
    /// </summary>
    public override bool SupportsType( Descriptors.DataTypes.IDataType targetType )
    {
      return typeof( ParametersManager.Descriptors.DataTypes.Enums.Int32EnumType ).IsInstanceOfType( targetType );
    }
  }
}
