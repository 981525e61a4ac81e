using System;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;

namespace RENLAVO.SysDev.System
{
	///<summary>
	/// Class GetInstanceData.
	///</summary>
	[ArchitectureLayer.Architecture.Attributes.DefaultService(false)]
    internal class GetInstanceData : InputService
	{
        #region Member(s)

        private const string GET_INSTANCE_SUB_SERVICE = "GetCurrentInstanceData";
        #endregion Member(s)


        /// <summary>
		/// Constructor of the class.
		/// </summary>
		/// <param name="serviceOwner">The service's owner</param>
		public GetInstanceData(DeviceBrick serviceOwner)
			: base("GetInstanceData", serviceOwner)
		{
			
		}


        /// <summary>
        /// Decode the parameters of the service
        /// </summary>
        /// <param name="parameters">List of the parameters</param>
        /// <returns>Decoded parameters</returns>
        protected override object[] DecodeParameters(object[] parameters)
		{
			return parameters;
		}


        /// <summary>
        /// Method to execute the service
        /// </summary>
        /// <param name="parameters">Parameters of the execution</param>
        /// <returns>Result of the command</returns>
        protected override object[] ExecuteService(object[] parameters)
		{
			// The manager is read before the try block, so the catch block can report the failure
			// through the same manager.
			IServicesManager services = kernel.ServicesManager;

			try
			{
                // Synchronous services
                if (services.SynchronousServiceRegistered(GET_INSTANCE_SUB_SERVICE))
                {
                    // The sub-service result is passed through unchanged, including a null result.
                    return services.ExecuteInternalService(GET_INSTANCE_SUB_SERVICE, parameters);
                }
                else
                {
                    // A missing sub-service and a thrown exception both return a single empty
                    // string, so a caller cannot tell them apart from the value alone.
                    return new object[] { "" };
                }
            }
			catch (Exception e)
			{
                kernel.ServicesManager.NotifyError(ErrorLevel.Moderate, "Error occured while getting instance data.\r\nMessage:" + e.Message);
                return new object[] { "" };
            }
		}


        /// <summary>
        /// Encode the result of the service
        /// </summary>
        /// <param name="parameters">Result of the serice execution</param>
        /// <returns>Encoded result</returns>
        protected override object[] EncodeResult(object[] parameters)
		{
			return parameters;
		}
	}
}
