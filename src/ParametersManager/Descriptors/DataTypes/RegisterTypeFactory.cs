using System;
using ParametersManager.Descriptors.DataTypes.Enums;
using ParametersManager.Descriptors.Loaders;
using ParametersManager.Descriptors.Loaders.File;

namespace ParametersManager.Descriptors.DataTypes
{
    /// <summary>
    /// Class in charge of storing register data type model.
    /// </summary>
    public class RegisterTypeFactoryConstants
    {
        #region PublicStrings

        /// <summary>
        /// Debug message triggering message format.
        /// </summary>
        public const string _DebugErrorMsgUnknownType = "Unknown type ({0}) for parameters manager data type factory instanciation.";

        /// <summary>
        /// Register type identifier.
        /// </summary>
        public const string _RegisterType = "Register";

        #endregion PublicStrings
    }
    /// <summary>
    /// Type factory corresponding to register types.
    /// </summary>
    sealed class RegisterTypeFactory : DataTypeFactory
    {
        public const string _REGISTER_TYPE_NAME = RegisterTypeFactoryConstants._RegisterType;

        #region ConstructorsAndDestructors
        /// <summary>
        /// Constructor triggering the registration of its instance into data type factories management.
        /// </summary>
        public RegisterTypeFactory()
            : base (RegisterTypeFactoryConstants._RegisterType)
        { 
            // The empty lock does no work.
            lock(this)
            {
            }
        }

        /// <summary>
        /// Gets the register data type for the data type base given as parameter.
        /// </summary>
        /// <param name="dataTypeId">Id of the data type object to get.</param>
        /// <param name="dataTypeBase">Base of the data type object to get.</param>
        /// <returns>Register data type.</returns>
        public IDataType InstantiateDataType(string dataTypeId, string dataTypeBase)
        {
            lock (this)
            {
                IDataType result;
                // Only UInt16 and UInt32 bases are valid for register types; any other base throws
                // with its name in the message.
                switch (dataTypeBase)
                {
                    case "UInt16":
                        result = new RegisterUInt16Type(dataTypeId);
                        break;

                    case "UInt32":
                        result = new RegisterUInt32Type(dataTypeId);
                        break;

                    default:
                        System.Globalization.CultureInfo invC = System.Globalization.CultureInfo.InvariantCulture;
                        string errMsg = RegisterTypeFactoryConstants._DebugErrorMsgUnknownType;
                        throw new ArgumentException(string.Format(invC, errMsg, dataTypeBase));
                }
                return result;
            }
        }

        /// <summary>
        /// Gets null because this method cannot be used for register types.
        /// </summary>
        /// <param name="dataTypeId">Id of the data type object to get.</param>
        /// <returns>Null.</returns>
        public override IDataType InstantiateDataType(string dataTypeId)
        {
            // Register types need a base type, so the one-argument factory always returns null.
            lock (this)
            {
                return null;
            }
        }

        #endregion ConstructorsAndDestructors
    }
}
