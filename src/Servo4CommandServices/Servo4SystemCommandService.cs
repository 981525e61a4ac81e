/*
 * Keeps a loop running on the system device that calls the drive's Servo4DeviceCommandService once
 * per step. BeforeRun sets the loop wait to 200 and looks up the drive in the system device's
 * Drive slot. DoOneStep does nothing when no drive was found.
 */
using System;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;

namespace Servo4CommandServices
{
    [DefaultService(true)]
    public class Servo4SystemCommandService : AsynchronousServiceLoop
    {
        public const string LEAVE_SYNCHRONIZED_MODE_SUB_SERVICE_ID = "Leaving synchronized mode";

        private const string DRIVE_SLOT_NAME = "Drive";

        private const string SERVICE_ID = "CommandSynchroService";

        #region Attributes

        private readonly SystemDeviceBrick systemDevice;
        private IDeviceBrick drive;

        #endregion

        /// <summary>
        /// Initializes a new instance of the Servo4SystemCommandService class.
        /// </summary>
        /// <param name="serviceOwner">the service loop owner</param>
        public Servo4SystemCommandService(IServiceOwner serviceOwner)
            : base(SERVICE_ID, serviceOwner)
        {
            this.systemDevice = serviceOwner as SystemDeviceBrick;
        }

        #region AsynchronousServiceLoop overrides

        public override Object[] AfterRun(bool interupted, params Object[] arguments)
        {
            return new Object[]
                   {
                   };
        }

        public override Boolean BeforeRun(params Object[] arguments)
        {
            ChangeWaitTime(200);
            // The drive is looked up only here, so a drive that appears in the slot later is not
            // used until the loop starts again.
            RetrieveDrive();

            return true;
        }

        protected override void DoOneStep()
        {
            if (drive != null)
            {
                drive.ExecuteSynchronousDeviceService("Servo4DeviceCommandService");
            }
        }

        #endregion

        #region Private methods

        private void RetrieveDrive()
        {
            // Checked first so that a missing slot gives null instead of an indexer lookup on an
            // absent key.
            if (systemDevice.SubDevices.ContainsKey(DRIVE_SLOT_NAME))
            {
                drive = systemDevice.SubDevices[DRIVE_SLOT_NAME];
            }
            else
            {
                drive = null;
            }
        }

        #endregion
    }
}
