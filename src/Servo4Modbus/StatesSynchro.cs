/*
 * Keeps device states current through a repeating loop on the system device. BeforeRun validates
 * the owner and connection, blocks going offline, reads four on/off switches, locates the drive
 * sub-device and collects every ModbusSL_StatesSynchro parameter across the device tree. Each
 * DoOneStep then uploads one collected parameter in rotation, triggers the drive's FastMonitoring
 * and FastDataMonitoring services and starts a fault history update, each part skipped when its
 * switch reads false. AfterRun re-enables going offline and drops all cached state so a later
 * BeforeRun starts fresh.
 */
using System;
using System.Collections.Generic;
using ArchitectureLayer;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Architecture.Attributes;
using RENLAVO.Servo4Modbus;
using RENLAVO.SysDev.Architecture;
using Servo4Debug;
using Servo4utils.Services;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;

namespace Servo4Modbus
{
    [DefaultServiceAttribute(true)]
    public class StatesSynchro : Servo4AsynchronousServiceLoop
    {
        public const string SERVO3_MODBUS_STATES_SYNCHRO_ID = "StatesSynchro";

        /// <summary>
        /// Attribute paths under the StatesSynchroService parameter; each execute attribute
        /// switches one part of DoOneStep on or off, and WaitTime is exposed through
        /// WaitTimeParameterPath.
        /// </summary>
        private const string StateSynchroWaitTimePath = "MDL#ConnectionDatabase|CFG#Times|PRM#StatesSynchroService|ATB#WaitTime";
        private const string executeAdditionalStatesAttributePath = "MDL#ConnectionDatabase|CFG#Times|PRM#StatesSynchroService|ATB#executeAdditionalStates";
        private const string executeFastMonitoringAttributePath = "MDL#ConnectionDatabase|CFG#Times|PRM#StatesSynchroService|ATB#executeFastMonitoring";
        private const string executeFastDataMonitoringAttributePath = "MDL#ConnectionDatabase|CFG#Times|PRM#StatesSynchroService|ATB#executeFastDataMonitoring";
        private const string executeFaultHistoryAttributePath = "MDL#ConnectionDatabase|CFG#Times|PRM#StatesSynchroService|ATB#executeFaultHistory";

        private IDeviceBrick drive;
        private IAttribute executeAdditionalStatesAttribute;
        private IAttribute executeFastMonitoringAttribute;
        private IAttribute executeFastDataMonitoringAttribute;
        private IAttribute executeFaultHistoryAttribute;
        private IAttribute goingOfflineAttribute;
        /// <summary>
        /// Walks statesToMonitor across steps to give the rotation; it is created only after the
        /// list is filled, since changing a List after an enumerator is taken makes MoveNext throw
        /// InvalidOperationException.
        /// </summary>
        private IEnumerator<DeviceParameter> parametersEnumerator;
        private IDeviceBrick systemDevice;

        private readonly IList<DeviceParameter> statesToMonitor = new List<DeviceParameter>();
        private string connectionId = string.Empty;

        public StatesSynchro(IDeviceBrick serviceOwner)
            : base(SERVO3_MODBUS_STATES_SYNCHRO_ID, serviceOwner)
        {
            DebugOutput.WriteDebug("StatesSynchro " + serviceOwner.FullId);
        }

        public override string WaitTimeParameterPath { get { return StateSynchroWaitTimePath; } }

        public override object[] AfterRun(bool interupted, params object[] arguments)
        {
            // Runs whether or not the loop was interrupted; setting GoingOfflineRequired back to
            // True undoes the False written in BeforeRun, and nulling the attribute keeps a second
            // AfterRun from writing it again.
            base.AfterRun(interupted, arguments);
            object[] result = new object[] { true };

            //Going to Not connected state
            if (goingOfflineAttribute != null)
            {
                goingOfflineAttribute.ChangeFromString(this, "True");
                goingOfflineAttribute = null;
            }

            executeAdditionalStatesAttribute = null;
            executeFastMonitoringAttribute = null;
            executeFastDataMonitoringAttribute = null;
            executeFaultHistoryAttribute = null;
            systemDevice = null;
            connectionId = string.Empty;
            drive = null;
            parametersEnumerator = null;
            // Clearing the list, together with nulling the enumerator, lets the next BeforeRun
            // collect parameters again without duplicates, because
            // RetrieveAdditionalParametersToMonitor only appends.
            statesToMonitor.Clear();

            return result;
        }

        public override bool BeforeRun(params object[] arguments)
        {
            // Only a SystemDeviceBrick owner is accepted; returning false here or on a missing
            // connection id leaves base.BeforeRun uncalled.
            systemDevice = owner as SystemDeviceBrick;
            if (systemDevice == null)
            {
                //this service should be implemented in SystemDevice
                return false;
            }

            connectionId = m_Servo4Modbus.getConnectionId(systemDevice);
            if (string.IsNullOrEmpty(connectionId))
            {
                return false;
            }

            goingOfflineAttribute = systemDevice.ExtraDataParametersManager.GetAttribute("MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#GoingOfflineRequired");

            //Disabled going offline as the synchronized write service will not work in Offline state.
            if (goingOfflineAttribute != null)
            {
                goingOfflineAttribute.ChangeFromString(this, "False");
            }

            // Any of these may be null when the attribute is absent; DoOneStep treats a null
            // switch as enabled.
            executeAdditionalStatesAttribute = systemDevice.ParametersManager.GetAttribute(executeAdditionalStatesAttributePath);
            executeFastMonitoringAttribute = systemDevice.ParametersManager.GetAttribute(executeFastMonitoringAttributePath);
            executeFastDataMonitoringAttribute = systemDevice.ParametersManager.GetAttribute(executeFastDataMonitoringAttributePath);
            executeFaultHistoryAttribute = systemDevice.ParametersManager.GetAttribute(executeFaultHistoryAttributePath);

            ChangeWaitTime(300);
            // Must be found before the first step: both monitoring parts and the fault history
            // part return without acting when drive is null.
            drive = GetDrive();
            RetrieveAdditionalParametersToMonitor(systemDevice);
            parametersEnumerator = statesToMonitor.GetEnumerator();

            // Called last, after every field the steps depend on has been set.
            base.BeforeRun(arguments);
            return true;
        }

        protected override void DoOneStep()
        {
            DebugOutput.WriteDebug("StatesSynchro:DoOneStep()");

            // StopRequired is checked between groups of work so a stop request does not wait for
            // the remaining parts of the step.
            if (StopRequired())
            {
                return;
            }

            // A null attribute counts as enabled, so each part runs unless its switch exists and
            // reads false.
            if (executeAdditionalStatesAttribute == null || executeAdditionalStatesAttribute.AsBoolean())
            {
                SynchronizeAdditionalStates();
            }

            if (StopRequired())
            {
                return;
            }

            if (executeFastMonitoringAttribute == null ||executeFastMonitoringAttribute.AsBoolean())
            {
                SynchronizeFastMonitoredStates();
            }

            if (executeFastDataMonitoringAttribute == null || executeFastDataMonitoringAttribute.AsBoolean())
            {
                SynchronizeFastDataMonitoredStates();
            }

            if (StopRequired())
            {
                return;
            }

            if (executeFaultHistoryAttribute == null || executeFaultHistoryAttribute.AsBoolean())
            {
                SynchronizeFaultHistory();
            }

            StopRequired();
        }

        private IDeviceBrick GetDrive()
        {
            // Only direct sub-devices are searched, and the first with DeviceId DEV#Drive is
            // returned; null when none matches.
            foreach (IDeviceBrick subDevice in systemDevice.SubDevices.Values)
            {
                if (subDevice.DeviceId.Equals("DEV#Drive"))
                {
                    return subDevice;
                }
            }
            return null;
        }

        /// <summary>
        /// Depth-first: a device's own ModbusSL_StatesSynchro parameters are added before those of
        /// its sub-devices, and every model of every device in the tree is searched. Each entry
        /// keeps its device so the later upload targets the right one.
        /// </summary>
        private void RetrieveAdditionalParametersToMonitor(IDeviceBrick device)
        {
            DebugOutput.WriteDebug("StatesSynchro : check " + device.FullId);

            //devices in DM
            IParametersManagerPort deviceParametersManager = device.ParametersManager;

            foreach (IModel model in deviceParametersManager.GetModels())
            {
                IGroup group = model.GetGroup("ModbusSL_StatesSynchro");

                if (group != null)
                {
                    foreach (IParameter parameter in group.GetParameters())
                    {
                        statesToMonitor.Add(new DeviceParameter(device, parameter));
                        DebugOutput.WriteDebug("StatesSynchro ModbusSL: " + device.FullId + "/" + parameter.Id + " monitored");
                    }
                }
            }

            foreach (IDeviceBrick subDevice in device.SubDevices.Values)
            {
                RetrieveAdditionalParametersToMonitor(subDevice);
            }
        }

        #region Parameters
        private void SynchronizeAdditionalStates()
        {
            // parametersEnumerator is null before BeforeRun and after AfterRun, and this part does
            // nothing then.
            if (parametersEnumerator != null)
            {
                // Uploads one parameter per step and wraps at the end: with A, B and C collected,
                // steps upload A, B, C, then Reset and MoveNext return to A.
                if (!parametersEnumerator.MoveNext())
                {
                    parametersEnumerator.Reset();
                    parametersEnumerator.MoveNext();
                }

                DeviceParameter deviceParameter = parametersEnumerator.Current;

                // The null check covers a pass where no parameter is current, such as when nothing
                // was collected.
                if (deviceParameter != null) m_Servo4Modbus.UploadOneParameter(deviceParameter.Device, connectionId, deviceParameter.Parameter);
            }
        }

        /// <summary>
        /// Pairs a parameter with the device that owns it, since collected parameters come from
        /// many devices in the tree.
        /// </summary>
        internal class DeviceParameter
        {
            private readonly IDeviceBrick m_device;
            private readonly IParameter m_parameter;

            public DeviceParameter(IDeviceBrick device, IParameter parameter)
            {
                m_device = device;
                m_parameter = parameter;
            }

            public IDeviceBrick Device
            {
                get { return m_device; }
            }

            public IParameter Parameter
            {
                get { return m_parameter; }
            }
        }
        #endregion

        #region FastMonitoring
        private void SynchronizeFastMonitoredStates()
        {
            SynchronizeFileStates("FastMonitoring");
        }

        private void SynchronizeFastDataMonitoredStates()
        {
            SynchronizeFileStates("FastDataMonitoring");
        }

        /// <summary>
        /// Runs the named synchronous service on the drive only if the drive offers it; a missing
        /// service is logged and skipped, so FastMonitoring and FastDataMonitoring are independent
        /// of each other.
        /// </summary>
        private void SynchronizeFileStates(string serviceId )
        {
            if (drive == null)
            {
                return;
            }

            if (drive.SynchronousServiceExists(serviceId))
            {
                drive.ExecuteSynchronousDeviceService(serviceId);
            }
            else
            {
                DebugOutput.WriteDebug("StatesSynchro: Service " + serviceId + " does not exist in " + drive.FullId);
            }
        }
        #endregion

        #region FaultHistory

        private delegate bool UpdateFaultHistoryDelegate(IDeviceBrick deviceBrick, IProgressNotifier progressNotifier, bool silent);

        private void SynchronizeFaultHistory()
        {
            if (drive == null)
            {
                return;
            }

            // Wraps updateFaultHistory in a delegate and hands it to MethodStarter.Start with the
            // drive, no progress notifier and silent set to true.
            UpdateFaultHistoryDelegate updateFaultHistory = m_Servo4Modbus.updateFaultHistory;
            MethodStarter.Start(updateFaultHistory, drive, null, true);
        }
        #endregion
    } //class
} //namespace
