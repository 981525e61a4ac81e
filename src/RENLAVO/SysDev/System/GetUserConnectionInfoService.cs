using ArchitectureLayer.Architecture;
using Tools;
using Tools.Xml;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;

namespace RENLAVO.SysDev.System
{
    /// <summary>
    /// Input service that returns the protocol manager's user connection information as a string.
    /// </summary>
    internal class GetUserConnectionInfoService : InputService
    {

        public GetUserConnectionInfoService (Architecture.DeviceBrick serviceOwner)
            :base ("GetUserConnectionInfo", serviceOwner)
        {
        }

        #region Abstract methods implementation

        /// <summary>
        /// Decode parameters attains by service
        /// </summary>
        /// <param name="parameters">parameters</param>
        /// <returns>returns parameters decoded</returns>
        protected override object[] DecodeParameters(object[] parameters)
        {
            // Parameters are passed through unchanged. The service takes no input.
            return parameters;
        }

        /// <summary>
        /// Execute the service
        /// </summary>
        /// <param name="parameters">parameters</param>
        /// <returns>returns the user connection information</returns>
        protected override object[] ExecuteService(object[] parameters)
        {

            // The string is returned as is. EncodeResult does not rewrap it.
            string result = serviceOwner.ProtocolsManager.GetUserConnectionInfoAsString();

            // ended
            return new object[] { result };
        }  

        /// <summary>
        /// Encode result to be sent to client application
        /// </summary>
        /// <param name="parameters">parameters</param>
        /// <returns>returns parameters encoded</returns>
        protected override object[] EncodeResult(object[] parameters)
        {
            return parameters;
        }

        #endregion
    }
}
