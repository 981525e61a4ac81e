/*
 * Polls a connected drive and stops the connection when the drive disappears or changes.
 * CheckForDrivePresenceService is a loop service. BeforeRun sets the step period from
 * GetCheckInterval, caches the expected identifier from GetDriveIdentifier and looks up the
 * Synchronized state attribute, failing if either is missing. Each DoOneStep, only while
 * Synchronized is "YES", reads the identifier again on a helper thread bounded by a timeout; an
 * empty result, a timeout or a different identifier sets the protocol timeout flag and stops the
 * loop. SystemCheckForDrivePresenceService fixes the period at one second and uses the owner's
 * DeviceId as the identifier.
 */
using System;
using System.Threading;
using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Enum;
using Tools.Xml;

namespace RENLAVO.SysDev.System
{
    #region CheckForDrivePresenceService

    public abstract class CheckForDrivePresenceService : AsynchronousServiceLoop
    {
        #region Consts
        public const string _SERVICE_ID = "CheckForDrivePresence";
        /// <summary>
        /// Milliseconds allowed for one identifier read in DoOneStep; the default for
        /// m_TimeOutValue.
        /// </summary>
        public const int _TIMEOUT = 5000;

        private const string _SYNCHRO_ON = "YES";
        private const string _SYNCHRONIZED_PARAM_PATH = "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#Synchronized|ATB#value";
        #endregion Consts

        #region Members

        /// <summary>
        /// Identifier read in BeforeRun; each later read must equal it exactly.
        /// </summary>
        protected string m_strDriveIdentifier;
        protected readonly SystemDeviceBrick m_systemDevice;
        private IAttribute m_synchronizedAtt; 
        protected int m_TimeOutValue = _TIMEOUT;
        #endregion Members

        #region Abstract members
        /// <summary>
        /// Returns the period between each check
        /// </summary>
        /// <returns></returns>
        public abstract int GetCheckInterval();

        public abstract string GetDriveIdentifier();
        #endregion 

        #region Constructor
        public CheckForDrivePresenceService(IServiceOwner serviceOwner) : base(_SERVICE_ID, serviceOwner)
        {
            // Null when the owner is not a SystemDeviceBrick.
            m_systemDevice = serviceOwner as SystemDeviceBrick;
        }
        #endregion

        #region Override methods
        public override bool BeforeRun(params object[] arguments)
        {
            bool success = false;
			
            ChangeWaitTime(GetCheckInterval());
            m_strDriveIdentifier = GetDriveIdentifier();
            m_synchronizedAtt = m_systemDevice.extraDataParametersManager.GetAttribute(_SYNCHRONIZED_PARAM_PATH);

            // Fails when the identifier is null or empty or the Synchronized attribute is missing.
            success = !string.IsNullOrEmpty(m_strDriveIdentifier) && m_synchronizedAtt != null;
            return success;
        }

        public override object[] AfterRun(bool interupted, params object[] arguments)
        {
            return new object[] { };
        }
        #endregion 

        protected override void DoOneStep()
        {
            // When not synchronized the step does nothing: the drive is not queried and the loop
            // keeps running.
            if (m_synchronizedAtt.AsString() == _SYNCHRO_ON)
            {
                string driveIdentifier = null;
                GetDriveIdentifierThread getDriveIdentifierThread = new GetDriveIdentifierThread(this);
                getDriveIdentifierThread.Start();
                // Example: with the 5000 ms default, a read that takes 6 s returns an empty
                // string, which is handled like a missing drive.
                driveIdentifier = getDriveIdentifierThread.WaitResult(m_TimeOutValue);

                if (string.IsNullOrEmpty(driveIdentifier))
                {
                    m_systemDevice.ProtocolManager.SetTimeoutFlag(true);
                    Stop();
                }
                else if (driveIdentifier != m_strDriveIdentifier)
                {
                    m_systemDevice.ProtocolManager.SetTimeoutFlag(true);
                    Stop();
                }
            }
            return;
        }

        /// <summary>
        /// Runs GetDriveIdentifier on its own thread so that a blocking read can be bounded by
        /// WaitResult's timeout; DoOneStep creates a new instance on each step.
        /// </summary>
        internal class GetDriveIdentifierThread
        {
            private Thread m_thread;
            private GetDriveIdentifierDelegate m_getDriveIdentifier;
            private delegate String GetDriveIdentifierDelegate();

            public String DriveIdentifier { get; private set; }

            public GetDriveIdentifierThread(CheckForDrivePresenceService service)
            {
                m_thread = new Thread(this.DoGetDriveIdentifier);
                m_getDriveIdentifier = new GetDriveIdentifierDelegate(service.GetDriveIdentifier);
                // Starts empty, so a read that has not finished yields the empty string.
                DriveIdentifier = string.Empty;
            }

            public void Start()
            {
                m_thread.Start();
            }

            public String WaitResult(int timeOut)
            {
                // On timeout the thread is aborted and whatever DriveIdentifier holds is returned,
                // normally the initial empty string.
                if (!m_thread.Join(timeOut))
                    m_thread.Abort();
                return DriveIdentifier;
            }

            public void DoGetDriveIdentifier()
            {
                try
                {
                    DriveIdentifier = m_getDriveIdentifier();
                }
                catch
                {
                    DriveIdentifier = string.Empty;
                }
            }

        }
    }
    #endregion


    #region CheckForDrivePService
    [DefaultService(true)]
    public class SystemCheckForDrivePresenceService : CheckForDrivePresenceService
    {
        #region Const
        /// <summary>
        /// Period between checks in milliseconds: one second.
        /// </summary>
        private const int _CHECK_INTERVAL = 1000;
        #endregion Const

        #region Members
        private readonly DeviceBrick deviceBrick;
        #endregion Members

        #region Constructor
        public SystemCheckForDrivePresenceService(IServiceOwner serviceOwner) : base(serviceOwner)
        {
            // The owner must be a DeviceBrick; the cast throws otherwise.
            deviceBrick = (DeviceBrick)serviceOwner;
        }
        #endregion Constructor

        #region Override
        public override int  GetCheckInterval()
        {
            return _CHECK_INTERVAL;
        }        
        #endregion Override
        #region Override
        public override string GetDriveIdentifier()
        {
            return deviceBrick.DeviceId;
        }
        #endregion Override
    }

    #endregion CheckForDrivePresenceService

}
