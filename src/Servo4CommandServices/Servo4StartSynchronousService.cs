/*
 * Runs a named synchronous device service in the background. BeforeRun checks that arguments[0] is
 * a string naming a service the device has, and it clears the previous result. OnRun passes the
 * remaining arguments to that service and keeps its return array, which AfterRun hands back.
 */
using System;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Valorizations;
using Servo4Debug;

namespace Servo4CommandServices
{
    public class Servo4StartSynchronousService : AsynchronousServiceSingle
    {
        public const string START_SYNCHRONOUS_SERVICE_ID = "StartSynchronous";

        #region Attributes

        /// <summary>
        /// Set once from the owner in the constructor; it is null if the owner is not a
        /// DeviceBrick.
        /// </summary>
        private readonly DeviceBrick device;
        private string serviceToLaunch;
        private Object[] result = new Object[]
                                           {
                                           };

        #endregion

        /// <summary>
        /// Initializes a new instance of the Servo4StartSynchronousService class.
        /// </summary>
        /// <param name="serviceOwner">the service owner</param>
        public Servo4StartSynchronousService(IServiceOwner serviceOwner)
            : base(START_SYNCHRONOUS_SERVICE_ID, serviceOwner)
        {
            device = serviceOwner as DeviceBrick;
        }

        #region AsynchronousServiceSingle overrides

        public override object[] AfterRun(bool interupted, params object[] arguments)
        {
            return result;
        }

        public override bool BeforeRun(params object[] arguments)
        {
            Boolean result = false;
            if (arguments.Length > 0)
            {
                result = (arguments[0] is string);
            }

            if (result)
            {
                serviceToLaunch = (string)arguments[0];
                result = device.SynchronousServiceExists(serviceToLaunch);
            }
            // Reset even when validation fails, so a rejected launch does not return the previous
            // run's array.
            this.result = new object[]
                          {
                          };
            DebugOutput.WriteError("Servo4StartSynchronousService.BeforeRun : : XXO 40: serviceToLaunch: " + this.serviceToLaunch + ":" + result);
            return result;
        }

        protected override void OnRun(params object[] arguments)
        {
            // Drops the service name: arguments ["Name", a, b] become [a, b] (length 3 - 1 = 2).
            int lengthCopyArray = (arguments.Length - 1);
            Object[] realArguments = new Object[lengthCopyArray];
            System.Array.Copy(arguments, 1, realArguments, 0, lengthCopyArray);
            DebugOutput.WriteError("Servo4StartSynchronousService.OnRun : : XXO 41 serviceToLaunch: " + this.serviceToLaunch); 
            // Existence is checked again at run time; if the service is gone, the result is
            // [false, message], with the message naming the service and the device's FullId.
            result = device.SynchronousServiceExists(serviceToLaunch) ? device.ExecuteSynchronousDeviceService(this.serviceToLaunch, realArguments) 
                : new Object[] { false, this.serviceToLaunch  + " does not exist on device " + this.device.FullId};
        }

        #endregion
    }
}
