/*
 * Creates mixed data types from a base type name. The two-argument InstantiateDataType maps the
 * UInt16, Int16, Int32 and UInt32 type names to the matching mixed type built with the caller's
 * id, and throws ArgumentException for any other name. The single-argument override always returns
 * null, so callers must pass the base name. Both methods lock the factory instance while they
 * work.
 */
namespace ParametersManager.Descriptors.DataTypes.Mixed
{
    using System;
    using System.Globalization;
    using ParametersManager.Descriptors.DataTypes.Enums;

    /// <summary>
    /// Holds the factory's type name and the format text for the unknown-type error; {0} receives
    /// the rejected base name.
    /// </summary>
    internal class MixedTypeFactoryConstants
    {
        #region Constantes

        /// <summary>
        /// The _DebugErrorMsgUnknownType.
        /// </summary>
        public const string _DebugErrorMsgUnknownType
            = "Unknown type ({0}) for parameters manager data type factory instanciation.";
        /// <summary>
        /// The _Type.
        /// </summary>
        public const string _MixedType = "Mixed";
        #endregion Constantes
    }

    internal sealed class MixedTypeFactory : DataTypeFactory
    {
        #region Constantes

        /// <summary>
        /// Public alias of the mixed type name that is passed to the base factory constructor.
        /// </summary>
        public const string _MIXED_TYPE_NAME = MixedTypeFactoryConstants._MixedType;

        #endregion Constantes

        #region Lifecycle

        public MixedTypeFactory()
            : base(MixedTypeFactoryConstants._MixedType)
        {
            lock (this)
            {

            }
        }

        #endregion Lifecycle

        #region Methods

        public IDataType InstantiateDataType(string dataTypeId, string dataTypeBase)
        {
            IDataType returnedObject;
            lock (this)
            {
                returnedObject = null;
                // Matching uses exact, case-sensitive equality with each type's _Name constant;
                // for example, "UInt32" gives a UInt32MixedType whose id is dataTypeId.
                switch (dataTypeBase)
                {
                    case UInt16TypeConstants._Name:
                        {
                            returnedObject = new UInt16MixedType(dataTypeId);
                            break;
                        }
                    case Int16TypeConstants._Name:
                        {
                            returnedObject = new Int16MixedType(dataTypeId);
                            break;
                        }
                    case Int32TypeConstants._Name:
                        {
                            returnedObject = new Int32MixedType(dataTypeId);
                            break;
                        }
                    case UInt32TypeConstants._Name:
                        {
                            returnedObject = new UInt32MixedType(dataTypeId);
                            break;
                        }
                    default:
                        {
                            // Unknown type.
                            throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, MixedTypeFactoryConstants._DebugErrorMsgUnknownType, dataTypeBase));
                        }
                }
            }
            return returnedObject;
        }

        /// <summary>
        /// Ignores the id and returns null, so mixed types can only come from the overload that
        /// takes a base type name.
        /// </summary>
        public override IDataType InstantiateDataType(string dataTypeId)
        {
            IDataType returnObject;
            lock (this)
            {
                returnObject = null;
            }
            return returnObject;
        }

        #endregion Methods

    }
}
