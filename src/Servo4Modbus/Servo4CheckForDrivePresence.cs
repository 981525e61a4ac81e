/*
 * Decides whether the drive is still reachable by reading a block of parameters; when nothing
 * comes back, the connection id is blanked and the protocol timeout flag is raised. Before each
 * run the timeout defaults to 15000 and is then taken, with the wait time, from two
 * connection-database attributes on the System device. Their change handlers stay subscribed until
 * AfterRun removes them, so edits made during a run take effect at once.
 */
using System;
using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.System;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Architecture;
using RENLAVO.Servo4Modbus;
using Servo4utils;
using Servo4Debug;

namespace Servo4Modbus
{
    /// <summary>
    /// Overiding Check for drive presence service to as a workaround to identify that communication with the drive has been lost.
    /// </summary>
    [DefaultServiceAttribute(false)]
    class Servo4CheckForDrivePresence : CheckForDrivePresenceService
    {
        protected const int TIME_OUT = 15000;
        private  const int _CHECK_INTERVAL = 2000;

        protected RENLAVO.Servo4Modbus.Servo4Modbus m_Servo4Modbus = new RENLAVO.Servo4Modbus.Servo4Modbus();

        private const string _ZallanexIdentificationServiceId = "ZALLANEX_IDENTIFICATION";

        string TimeOutParameterPath = "MDL#ConnectionDatabase|CFG#Times|PRM#CheckForDrivePresenceService|ATB#TimeOut";
        string WaitTimeParameterPath = "MDL#ConnectionDatabase|CFG#Times|PRM#CheckForDrivePresenceService|ATB#WaitTime";
        IAttribute TimeOutAttribute;
        IAttribute waitTimeAttribute;
              
        public Servo4CheckForDrivePresence(IServiceOwner serviceOwner) : base(serviceOwner)
        {           
        }
        /// <summary>
        /// Removing with new delegate instances works because delegate removal matches by target
        /// and method, not by instance.
        /// </summary>
        public override object[] AfterRun(bool interupted, params object[] arguments)
        {
            if (waitTimeAttribute != null)
                waitTimeAttribute.ValueChanged -= new IAttributeValueChangedHandler(waitTimeAttribute_ValueChanged);

            if (TimeOutAttribute != null)
                TimeOutAttribute.ValueChanged -= new IAttributeValueChangedHandler(TimeOutAttribute_ValueChanged);

            return base.AfterRun(interupted, arguments);
        }

        private void TimeOutAttribute_ValueChanged(object sender, IAttribute attribute)
        {
            DebugOutput.WriteDebug(string.Format("Changing TimeOut for {0} to {1}", id, attribute.AsString()));
            // The attribute text must parse as a whole number, or Convert.ToInt32 throws
            // FormatException.
            m_TimeOutValue = Convert.ToInt32(attribute.AsString());
        }

        private void waitTimeAttribute_ValueChanged(object sender, IAttribute attribute)
        {
            DebugOutput.WriteDebug(string.Format("Changing waitTime for {0} to {1}", id, attribute.AsString()));
            ChangeWaitTime (Convert.ToInt32(attribute.AsString()));
        }

        public override bool BeforeRun(params object[] arguments)
        {
            // The default is set before the base runs. Calling each handler right after
            // subscribing applies the stored value now, rather than at the next change.
            m_TimeOutValue = TIME_OUT;
            bool result = base.BeforeRun(arguments);

            // If the System device is missing, no handler is subscribed and the attribute fields
            // keep whatever they held before.
            DeviceBrick systemDevice = ServoUtils.GetDevice(kernel, "System");
            if (systemDevice != null)
            {
                waitTimeAttribute = systemDevice.ParametersManager.GetAttribute(WaitTimeParameterPath);
                if (waitTimeAttribute != null)
                {
                    waitTimeAttribute.ValueChanged += new IAttributeValueChangedHandler(waitTimeAttribute_ValueChanged);
                    waitTimeAttribute_ValueChanged(this, waitTimeAttribute);
                }

                TimeOutAttribute = systemDevice.ParametersManager.GetAttribute(TimeOutParameterPath);
                if (TimeOutAttribute != null)
                {
                    TimeOutAttribute.ValueChanged += new IAttributeValueChangedHandler(TimeOutAttribute_ValueChanged);
                    TimeOutAttribute_ValueChanged(this, TimeOutAttribute);
                }
            }
            return result;

        }

        public override int GetCheckInterval()
        {
            return _CHECK_INTERVAL;
        }
 
        public override string GetDriveIdentifier()
        {
            string driveType = null;

            IDeviceBrick device = (IDeviceBrick) this.owner;
            string connectionId = m_Servo4Modbus.getConnectionId(device);
            if (!string.IsNullOrEmpty(connectionId))
            {
                object[] loadBuffer;
                // The second element of the answer is taken as the drive identifier. Without a
                // connection id the read is skipped and the drive counts as lost.
                loadBuffer = m_Servo4Modbus.ReadMultipleParameters(device, connectionId, "2582", 2u); // Force sending request to obtain a response and to reset task timeout
                if (loadBuffer != null && loadBuffer.Length > 0)
                {                    
                    driveType = (string)loadBuffer[1];
                }
            }

            // A missing connection id and an empty answer both end here, so the failure is
            // recorded on the device before the empty identifier is returned.
            if (string.IsNullOrEmpty(driveType))
            {
                DebugOutput.WriteDebug("GetDriveIdentifier : time out detected");
                m_Servo4Modbus.setConnectionId(device, string.Empty);
                device.ProtocolsManager.SetTimeoutFlag(true);
            }

            return driveType;
        }
    }
}
