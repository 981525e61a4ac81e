/*
 * Builds the parameters manager's enum data types from the name of their underlying integer type.
 * The two-argument InstantiateDataType maps the base name UInt16, Int16, Int32 or UInt32 to the
 * matching enum type with the given id, and throws ArgumentException for any other name. The
 * one-argument override returns null. Both methods lock on the factory instance.
 */
using System;
using System.Globalization;
using ParametersManager.Valorizations.Attributes.Ranges;
using ParametersManager.Valorizations.Attributes;

using ParametersManager.Descriptors.DataTypes.Enums;

namespace ParametersManager.Descriptors.DataTypes
{
    public class EnumTypeFactoryConstants
    {
        /// <summary>
        /// Passed to the DataTypeFactory base constructor as this factory's type name.
        /// </summary>
        public const String _EnumType = "Enum";

        /// <summary>
        /// Erreur de création de type
        /// </summary>
        public static readonly String _DebugErrorMsgUnknownType = "Unknown type ({0}) for parameters manager data type factory instanciation.";
    }

    /// <summary>
    /// Full complete class description see dotnet help/html/15323fea-2fd8-4ea8-9a52-a3f1a889f211.htm
    /// </summary>
    internal sealed class EnumTypeFactory : DataTypeFactory
    {
        public const String _ENUM_TYPE_NAME = EnumTypeFactoryConstants._EnumType;

        #region Constructors - destructor

        /// <summary>
        /// Constructeur
        /// </summary>
        public EnumTypeFactory()
            : base(EnumTypeFactoryConstants._EnumType)
        {
        }

        #endregion

        /// <summary>
        /// Matching is exact and case-sensitive against each type's _Name constant: for example,
        /// ("Color", "Int32") yields an Int32EnumType with id "Color".
        /// </summary>
        public IDataType InstantiateDataType(String dataTypeId, String dataTypeBase)
        {
            IDataType result = null;

            lock (this)
            {
                switch (dataTypeBase)
                {
                    case UInt16TypeConstants._Name:                                                                             result = new UInt16EnumType(dataTypeId);    break;
                    case Int16TypeConstants._Name:                                                                              result = new Int16EnumType(dataTypeId);     break;
                    case Int32TypeConstants._Name:                                                                              result = new Int32EnumType(dataTypeId);     break;
                    case UInt32TypeConstants._Name:                                                                             result = new UInt32EnumType(dataTypeId);    break;

                    // A null or unrecognised base name ends here, and the message is formatted
                    // with that name under the invariant culture.
                    default: throw new System.ArgumentException(String.Format(CultureInfo.InvariantCulture,
                                                                            EnumTypeFactoryConstants._DebugErrorMsgUnknownType,
                                                                            dataTypeBase));
                }
            }
            return result;
        }

        /// <summary>
        /// With no base type name, no enum type can be chosen, so this always returns null.
        /// </summary>
        public override IDataType InstantiateDataType(String dataTypeId)
        {
            lock (this)
            {
                return null;
            }
        }
    }
}
