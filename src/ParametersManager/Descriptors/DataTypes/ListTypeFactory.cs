using System;
using System.Collections.Generic;
using System.Globalization;
using ParametersManager.Valorizations.Attributes;

namespace ParametersManager.Descriptors.DataTypes
{
    /// <summary>
    /// Constants of the ListTypeFactory
    /// </summary>
    public class ListTypeFactoryConstants
    {
        /// <summary>
        /// Error message used when an unknown datatype is asked
        /// </summary>
        public const string _DebugErrorMsgUnknownType = "Unknown type ({0}) for parameters manager data type factory instanciation.";

        /// <summary>
        /// Name of the type available from this factory
        /// </summary>
        public const string _ListType = "List";

    }

    /// <summary>
    /// Singleton class instanciating all the data types used by the parameters manager.<br/>
    /// Instance of this class knows all the data type and may instanciate all these data types.
    /// </summary>
    public sealed class ListTypeFactory : DataTypeFactory
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ListTypeFactory()
            : base(ListTypeFactoryConstants._ListType)
        {
            // This lock is empty and has no effect.
            lock (this)
            {
            }
        }

        /// <summary>
        /// The type for ListOfInt16 values
        /// </summary>
        internal static ListOfInt16Type _ListOfInt16Type = new ListOfInt16Type();

        /// <summary>
        /// The type for ListOfInt32 values
        /// </summary>
        internal static ListOfInt32Type _ListOfInt32Type = new ListOfInt32Type();

        /// <summary>
        /// The type for ListOfUInt16 values
        /// </summary>
        internal static ListOfUInt16Type _ListOfUInt16Type = new ListOfUInt16Type();

        /// <summary>
        /// The type for ListOfUInt32 values
        /// </summary>
        internal static ListOfUInt32Type _ListOfUInt32Type = new ListOfUInt32Type();

        /// <summary>
        /// The type for lists of string values
        /// </summary>
        internal static ListOfStringsType _ListOfStringsType = new ListOfStringsType();


        #region DataTypeFactory Members

        /// <summary>
        /// Instanciate a data type knows by this factory.
        /// </summary>
        /// <param name="dataTypeId">Id of the data type to instanciate</param>
        /// <returns>The data type of null</returns>
        public override IDataType InstantiateDataType(string dataTypeId)
        {
            IDataType result;
            // The lock covers only the switch; the types returned are shared static instances, so
            // every caller gets the same object.
            lock (this)
            {
                switch (dataTypeId)
                {
                    case "List<String>":
                        result = _ListOfStringsType;
                        break;
                    case "List<Int16>":
                        result = _ListOfInt16Type;
                        break;
                    // The Int32 case uses the shared constant, so changing that id also changes
                    // the key this factory accepts.
                    case ListOfInt32TypeConstants._ListTypeId:
                        result = _ListOfInt32Type;
                        break;
                    case "List<UInt32>":
                        result = _ListOfUInt32Type;
                        break;
                    case "List<UInt16>":
                        result = _ListOfUInt16Type;
                        break;
                    default:
                        // An unknown id throws instead of returning null.
                        throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, ListTypeFactoryConstants._DebugErrorMsgUnknownType, dataTypeId));
                }
            }
            return result;
        }
        #endregion
    }
}
