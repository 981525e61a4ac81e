/*
 * Runs an instance-data comparison through the internal sub-service CompareCurrentInstanceData and
 * returns its boolean outcome as a string. DecodeParameters resets the stored result.
 * ExecuteService reads the compare mode and project name from the extra-data parameters and passes
 * them, with the first parameter, to the sub-service. For PROJECT_COMPARE it also enables and
 * shows the RemoveProjectCompare system function. EncodeResult converts the stored result to
 * "True" or "False", so the result field links the three steps.
 */
using System;
using System.Collections.Generic;
using ParametersManager.Valorizations.Attributes;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;

namespace RENLAVO.SysDev.System
{
	///<summary>
	/// Class CompareInstanceData.
	///</summary>
	internal class CompareInstanceData : InputService
	{
        #region Member(s)

        private const string COMPARE_INSTANCE_SUB_SERVICE = "CompareCurrentInstanceData";

        /// <summary>
        /// The attribute path
        /// </summary>
        private const string COMPARE_MODE = "MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#CompareMode";

        private readonly SystemDeviceBrick systemDevice;

        /// <summary>
        /// Set to false in DecodeParameters and overwritten only by a one-element sub-service
        /// reply. EncodeResult reads it.
        /// </summary>
        private bool result;

        /// <summary>
        /// The attribute path
        /// </summary>
        private const string COMPARE_PROJECT_NAME = "MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#ProjectCompareName";

        #endregion Member(s)


        /// <summary>
        /// Constructor of the class.
        /// </summary>
        /// <param name="serviceOwner">The service's owner</param>
        public CompareInstanceData(DeviceBrick serviceOwner)
			: base("CompareInstanceData", serviceOwner)
		{
            // The as-cast leaves systemDevice null when the owner is not a SystemDeviceBrick.
            this.systemDevice = serviceOwner as SystemDeviceBrick;
        }


        /// <summary>
        /// Decode the parameters of the service
        /// </summary>
        /// <param name="parameters">List of the parameters</param>
        /// <returns>Decoded parameters</returns>
        protected override object[] DecodeParameters(object[] parameters)
		{
            // Resetting here stops an earlier run's outcome from carrying over when the
            // sub-service is not registered or its reply is not a single element.
            this.result = false;
			return parameters;
		}


        /// <summary>
        /// Method to execute the service
        /// </summary>
        /// <param name="parameters">Parameters of the execution</param>
        /// <returns>Result of the command</returns>
        protected override object[] ExecuteService(object[] parameters)
		{
            try
            {
                // Missing attributes leave empty strings, so compareMode then matches no case in
                // the switch below.
                string compareMode = string.Empty;
                string compareProjectName = string.Empty;

                IAttribute compareModeAttr = this.systemDevice.extraDataParametersManager.GetAttribute(COMPARE_MODE);
                if (compareModeAttr != null)
                {
                    compareMode = compareModeAttr.AsString();
                }

                IAttribute compareProjectNameAttr = this.systemDevice.extraDataParametersManager.GetAttribute(COMPARE_PROJECT_NAME);
                if (compareProjectNameAttr != null)
                {
                    compareProjectName = compareProjectNameAttr.AsString();
                }

                // Synchronous services
                IServicesManager services = kernel.ServicesManager;
                if (services.SynchronousServiceRegistered(COMPARE_INSTANCE_SUB_SERVICE))
                {
                    object[] subServiceResult;
                    int operationResult = 0;
                    // The fourth slot starts at 0 and is read back after the call as the operation
                    // result.
                    object[] subServiceArgs = new object[] { parameters[0], compareMode, compareProjectName, operationResult };
                    subServiceResult = services.ExecuteInternalService(COMPARE_INSTANCE_SUB_SERVICE, subServiceArgs);
                    // Only a reply of exactly one element updates result. A null, empty or longer
                    // reply leaves it false.
                    if (subServiceResult != null && subServiceResult.Length == 1)
                    {
                        result = (bool)subServiceResult[0];
                    }

                    if (subServiceArgs.Length >= 3)
                    {
                        // Unboxing requires the slot to still hold an int. Any other type throws
                        // InvalidCastException, which the catch below reports.
                        operationResult = (int)subServiceArgs[3];
                    }

                    // An operation result of 2 skips the function-state changes, but the
                    // comparison result is still returned.
                    if (operationResult != 2)
                    {
                        // Only PROJECT_COMPARE has an action, which makes RemoveProjectCompare
                        // enabled and visible. Any other mode changes nothing.
                        switch (compareMode)
                        {
                            case "PROJECT_COMPARE":
                                //Enablee RemoveProjectCompare System Action
                                this.systemDevice.functionManager.ChangeFunctionState("SystemFunctions", "RemoveProjectCompare", "Status.enabled", "true");
                                this.systemDevice.functionManager.ChangeFunctionState("SystemFunctions", "RemoveProjectCompare", "Status.hidden", "false");
                                break;
                        }
                    }
                }

			}
			catch (Exception e)
			{
                // Any exception, such as a failed cast, is reported as a Moderate error, and the
                // method then returns the result as it stands.
                this.systemDevice.Kernel.ServicesManager.NotifyError(ErrorLevel.Moderate, "Error occured while comparing dtm.\r\nMessage:" + e.Message);
			}

			return new object[] { result };
		}


        /// <summary>
        /// Encode the result of the service
        /// </summary>
        /// <param name="parameters">Result of the serice execution</param>
        /// <returns>Encoded result</returns>
        protected override object[] EncodeResult(object[] parameters)
		{
			// bool.ToString gives "True" or "False". The value comes from the field rather than
			// from the parameters argument.
			return new object[] {result.ToString()};
		}
	}
}
