/*
 * Polls a set of Modbus addresses on the parent system device and reports changed readings to a
 * callback. BeforeRun takes the callback delegate and the caller's address dictionary, and
 * subscribes to the operate business model's list-changed event so that addresses can be added or
 * removed while the loop runs. Each DoOneStep holds the shared lock, reads every address over the
 * current connection, stores the readings that changed, and invokes the callback asynchronously
 * with only those entries. AfterRun drops the dictionary, connection id, subscription and
 * callback, so later calls do nothing until BeforeRun runs again.
 */
using ArchitectureLayer.Services;
using RENLAVO.Servo4Modbus;
using RENLAVO.SysDev.Architecture;
using Servo4CommonUtils;
using Servo4CommonUtils.Operate;
using Servo4Debug;
using System;
using System.Collections.Generic;
using System.Runtime.Remoting.Messaging;
using System.Threading;

namespace Servo4SketchViewBusinessPresenters.Operate
{
    public class MonitoringByModbusAddress : Servo4AsynchronousServiceLoop
    {
        /// <summary>
        /// Delegate to update data from monitoring service
        /// </summary>
        /// <param name="dic"></param>
        public delegate void UpdateDirectAccessDelegate(Dictionary<string, string> dic);

        #region Fields self database, service
        /// <summary>
        /// Set in BeforeRun from the first argument and cleared in AfterRun. DoOneStep invokes it
        /// with BeginInvoke, so it runs off the polling thread.
        /// </summary>
        private UpdateDirectAccessDelegate _updateOperateParametersCaller;
        protected string ConnectionId;
        /// <summary>
        /// The caller's own dictionary, not a copy. Keys are addresses and values are the last
        /// stored reading. A new key starts with an empty string, and the first reading is compared
        /// against that.
        /// </summary>
        private Dictionary<string, string> _modbusAddressDict;
        /// <summary>
        /// Held for a whole polling pass, so Add/RemoveModbusAddress calls from the list-changed
        /// event wait until the pass ends.
        /// </summary>
        protected readonly object AddressesToMonitorLocker = new object();
        /// <summary>
        /// Stays null unless the owner is a DeviceBrick whose ParentDevice is a SystemDeviceBrick.
        /// The value is passed as is to every Modbus call.
        /// </summary>
        private readonly SystemDeviceBrick _systemDevice;
        private string MonitoringWaitTimePath = "MDL#ConnectionDatabase|CFG#Times|PRM#MonitoringService|ATB#WaitTime";
        #endregion

        #region constructor

        /// <summary>
        /// contructors
        /// </summary>
        /// <param name="serviceOwner"></param>
        public MonitoringByModbusAddress(DeviceBrick serviceOwner)
            : base("MonitoringByModbusAddress", serviceOwner)
        {
            if (owner != null && owner is DeviceBrick)
            {
                _systemDevice = (owner as DeviceBrick).ParentDevice as SystemDeviceBrick;
            }
        }

        #endregion

        #region public methods
        /// <summary>
        /// Thread safe method to Add Modbus Address to monitor
        /// </summary>
        /// <param name="modbusAddress"></param>
        public void AddModbusAddress(string modbusAddress)
        {
            lock (AddressesToMonitorLocker)
            {
                // Before BeforeRun supplies a dictionary, or after AfterRun clears it, the call
                // silently does nothing.
                if (_modbusAddressDict != null)
                {
                    // A duplicate address is ignored, so its stored reading is kept.
                    if (!_modbusAddressDict.ContainsKey(modbusAddress))
                    {
                        _modbusAddressDict.Add(modbusAddress, string.Empty);
                    }
                }
            }
        }
        /// <summary>
        /// Thread safe method to Remove name to monitor.
        /// </summary>
        /// <param name="modbusAddress"></param>
        public void RemoveModbusAddress(string modbusAddress)
        {
            lock (AddressesToMonitorLocker)
            {
                // As in AddModbusAddress, there is nothing to remove from while no dictionary is
                // attached.
                if (_modbusAddressDict != null)
                {
                    if (_modbusAddressDict.ContainsKey(modbusAddress))
                    {
                        _modbusAddressDict.Remove(modbusAddress);
                    }
                }
            }
        }
        #endregion

        #region private and protected methods
        /// <summary>
        /// get parameter path of the wait time
        /// </summary>
        public override string WaitTimeParameterPath { get { return MonitoringWaitTimePath; } }
        /// <summary>
        /// Counts the addresses handled in the polling loop and is compared with the key count on
        /// every iteration. It is set back to 0 whenever the loop leaves early.
        /// </summary>
        private int _currentParameterIndex;

        private Servo4OperateBusinessModel _operateBusinessModel;
        /// <summary>
        /// Every BeginInvoke on a delegate must be paired with EndInvoke. The remoting AsyncResult
        /// gives back the delegate that was started, and EndInvoke also surfaces any exception the
        /// callback threw.
        /// </summary>
        private void callBackMethod(IAsyncResult result)
        {
            ((UpdateDirectAccessDelegate)((AsyncResult)result).AsyncDelegate).EndInvoke(result);
        }
        /// <summary>
        /// Function execute before service executed
        /// </summary>
        /// <param name="arguments"></param>
        /// <returns>flag sucess or not</returns>
        public override bool BeforeRun(params object[] arguments)
        {
            if (arguments != null)
            {
                // Only a two-element array is read: [0] is the callback and [1] is the address
                // dictionary. Any other shape leaves both fields as they were.
                if (arguments.Length == 2)
                {
                    if (arguments[0] != null)
                    {
                        if (arguments[0] is UpdateDirectAccessDelegate)
                        {
                            _updateOperateParametersCaller = (UpdateDirectAccessDelegate)arguments[0];
                            if (_updateOperateParametersCaller != null)
                            {
                                // A delegate's Target is the instance whose method it wraps. The
                                // event is subscribed only when that instance is the operate
                                // business model.
                                _operateBusinessModel = _updateOperateParametersCaller.Target as Servo4OperateBusinessModel;

                                if (_operateBusinessModel != null)
                                {
                                    _operateBusinessModel.DirectAccessListChanged += Servo4OperateBusinessModel_directAccessListChanged;
                                }
                            }
                        }
                        // This check sits inside the null test of arguments[0], so a null callback
                        // also means no dictionary is taken.
                        if (arguments[1] != null)
                        {
                            if (arguments[1] is Dictionary<string, string>)
                            {
                                _modbusAddressDict = arguments[1] as Dictionary<string, string>;
                            }
                        }
                    }
                }
            }

            // The wait time is fixed to 300 before the base BeforeRun runs. The unit is whatever
            // ChangeWaitTime uses.
            ChangeWaitTime(300);
            return base.BeforeRun(arguments);
        }

        /// <summary>
        /// Function execute after service executed
        /// </summary>
        /// <param name="interupted"></param>
        /// <param name="arguments"></param>
        /// <returns>flag sucess or not</returns>
        public override object[] AfterRun(bool interupted, params object[] arguments)
        {
            // With the dictionary gone, DoOneStep skips polling and the add/remove methods become
            // no-ops.
            _modbusAddressDict = null;
            ConnectionId = string.Empty;
            if (_operateBusinessModel != null)
            {
                // Unsubscribing stops the model from holding a reference to this service and from
                // sending list changes to a stopped loop.
                _operateBusinessModel.DirectAccessListChanged -= Servo4OperateBusinessModel_directAccessListChanged;
            }
            _updateOperateParametersCaller = null;

            return base.AfterRun(interupted, arguments);
        }

        /// <summary>
        /// Value1 chooses the action and Value2 is the address. For example, (true, "40001") adds
        /// that address and (false, "40001") removes it.
        /// </summary>
        private void Servo4OperateBusinessModel_directAccessListChanged(object sender, EventArgs<bool, string> e)
        {
            if (e.Value1)
            {
                this.AddModbusAddress(e.Value2);
            }
            else
            {
                this.RemoveModbusAddress(e.Value2);
            }
        }
        #endregion
        #region OS Dependent Section
        protected override void DoOneStep()
        {
            // Effectuer ici une action périodique
            // Perform here an periodic action.
            if (!StopRequired() && !PauseRequired())
            {
                try
                {
                    lock (AddressesToMonitorLocker)
                    {
                        // The connection id is fetched again on every step. An empty id makes the
                        // loop below exit before any read.
                        ConnectionId = m_Servo4Modbus.getConnectionId(_systemDevice);
                        if (_modbusAddressDict != null)
                        {
                            if (_modbusAddressDict.Count > 0)
                            {
                                // Copying the keys lets the loop assign
                                // _modbusAddressDict[address] without enumerating the dictionary
                                // it changes.
                                List<String> addressesLst = new List<string>(_modbusAddressDict.Keys);

                                Dictionary<string, string> newValueDictionary = new Dictionary<string, string>();

                                for (int i = 0; i < addressesLst.Count; i++)
                                {
                                    // leave enumeration when done or some one is doing critical zone
                                    if (this.PauseRequired() || (_currentParameterIndex >= addressesLst.Count) || string.IsNullOrEmpty(ConnectionId))
                                    {
                                        // A pause request, an exhausted index or a missing
                                        // connection ends this pass. The index is reset so that
                                        // counting restarts at zero.
                                        _currentParameterIndex = 0;
                                        break;
                                    }

                                    string address = addressesLst[i];

                                    if (!string.IsNullOrEmpty(address))
                                    {
                                        // Only element 1 of the returned array is used, as the raw
                                        // value text. A null, short or null-valued reply leaves
                                        // the stored reading unchanged.
                                        object[] parameterValues = m_Servo4Modbus.GetOneParameter(_systemDevice, ConnectionId, address, string.Empty);
                                        if (parameterValues != null)
                                        {
                                            if (parameterValues.Length > 1)
                                            {
                                                if (parameterValues[1] != null)
                                                {
                                                    string newValue = Servo4CommonUtils.Converters.ConvertHexToInt(parameterValues[1].ToString()).ToString();

                                                    // The key exists, because it came from the key copy
                                                    // taken under the same lock.
                                                    var _oldValue = _modbusAddressDict[address];

                                                    // For example, if "26" is stored and "26" is read,
                                                    // nothing happens. If "27" is read, it replaces "26"
                                                    // and is queued for the callback.
                                                    if (!_oldValue.Equals(newValue))
                                                    {
                                                        _modbusAddressDict[address] = newValue;
                                                        if (newValueDictionary != null)
                                                        {
                                                            newValueDictionary.Add(address, newValue);
                                                        }
                                                    }
                                                }
                                            }

                                        }
                                    }
                                    _currentParameterIndex++;
                                }
                                // The callback runs only when at least one reading changed. It
                                // gets a new dictionary on each step, so it never shares the one
                                // being polled.
                                if (newValueDictionary.Count > 0)
                                {
                                    if (_updateOperateParametersCaller != null)
                                    {
                                        // The "Update completed" state object is not read by
                                        // callBackMethod.
                                        _updateOperateParametersCaller.BeginInvoke(newValueDictionary, new AsyncCallback(callBackMethod), "Update completed");
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions are logged and not rethrown, so a failing read or conversion ends
                    // only the current step.
                    DebugOutput.WriteException(ex);
                }
            }
        }
        #endregion
    }
}
