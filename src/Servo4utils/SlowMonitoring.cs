using System;
using System.Collections.Generic;
using System.Threading;
using ParametersManager.Valorizations.Parameters;
using RENLAVO.SysDev.Architecture;
using Servo4Debug;
using Servo4utils.Services;

namespace Servo4utils
{
    /// <summary>
    /// Keeps named sets of parameters of a device refreshed from the drive, reading each of them
    /// once a second through the device's "UploadParameter" service.
    /// </summary>
    public class SlowMonitoring
    {
        private const string UPLOAD_PARAMETER_SERVICE_ID = "UploadParameter";
        private const int PERIOD_MS = 1000;

        private readonly DeviceBrick device;
        private readonly Dictionary<string, Dictionary<string, IParameter>> sets = new Dictionary<string, Dictionary<string, IParameter>>();
        private readonly object setsLock = new object();
        private Timer timer;
        private int reading;

        public SlowMonitoring(DeviceBrick device)
        {
            this.device = device;
            timer = new Timer(ReadParameters, null, PERIOD_MS, PERIOD_MS);
        }

        /// <summary>
        /// Monitors the parameters found at the given paths under the set id, replacing the set of
        /// that id; returns them by path, in the order of the paths.
        /// </summary>
        public Dictionary<string, IParameter> MonitorParameters(string setId, List<string> parameterPaths)
        {
            Dictionary<string, IParameter> parameters = new Dictionary<string, IParameter>();
            if (device != null && parameterPaths != null)
            {
                foreach (string path in parameterPaths)
                {
                    IParameter parameter = device.ParametersManager.GetElement(path) as IParameter;
                    if (parameter != null)
                    {
                        parameters[path] = parameter;
                    }
                }
            }
            lock (setsLock)
            {
                sets[setId] = parameters;
            }
            return parameters;
        }

        public void UnmonitorParameters(string setId)
        {
            lock (setsLock)
            {
                sets.Remove(setId);
            }
        }

        /// <summary>
        /// Stops all monitoring.
        /// </summary>
        public void Destroy()
        {
            lock (setsLock)
            {
                sets.Clear();
                if (timer != null)
                {
                    timer.Dispose();
                    timer = null;
                }
            }
        }

        private void ReadParameters(object state)
        {
            // A read still running when the timer fires again makes this tick skip.
            if (Interlocked.Exchange(ref reading, 1) == 1)
            {
                return;
            }
            try
            {
                List<IParameter> parameters = new List<IParameter>();
                lock (setsLock)
                {
                    foreach (Dictionary<string, IParameter> set in sets.Values)
                    {
                        parameters.AddRange(set.Values);
                    }
                }
                foreach (IParameter parameter in parameters)
                {
                    ServiceStarter.Execute(device, UPLOAD_PARAMETER_SERVICE_ID, parameter);
                }
            }
            catch (Exception e)
            {
                DebugOutput.WriteException(e);
            }
            finally
            {
                Interlocked.Exchange(ref reading, 0);
            }
        }
    }
}
