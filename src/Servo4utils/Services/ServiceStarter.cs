using System;
using System.Threading;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using Servo4Debug;

namespace Servo4utils.Services
{
    /// <summary>
    /// Starts the services of a device by id, whether the device holds them as synchronous or
    /// asynchronous services: Execute waits for the end, Start does not, StartAndWait waits at most
    /// a given time.
    /// </summary>
    public static class ServiceStarter
    {
        /// <summary>
        /// Starts the service without waiting for its end.
        /// </summary>
        public static ExecutionResult Start(IDeviceBrick device, string serviceId, params object[] arguments)
        {
            return Start(device, serviceId, (IServiceLauncher)null, arguments);
        }

        /// <summary>
        /// Starts the service without waiting; the launcher, if any, is told of its end.
        /// </summary>
        public static ExecutionResult Start(IDeviceBrick device, string serviceId, IServiceLauncher launcher, params object[] arguments)
        {
            return Launch(device, serviceId, new Completion(serviceId, launcher), arguments);
        }

        /// <summary>
        /// Runs the service and waits for its end.
        /// </summary>
        public static ExecutionResult Execute(IDeviceBrick device, string serviceId, params object[] arguments)
        {
            return StartAndWait(device, serviceId, Timeout.Infinite, arguments);
        }

        /// <summary>
        /// Starts the service and waits at most timeout milliseconds for its end.
        /// </summary>
        public static ExecutionResult StartAndWait(IDeviceBrick device, string serviceId, int timeout, params object[] arguments)
        {
            if (device != null && device.SynchronousServiceExists(serviceId) && timeout == Timeout.Infinite)
            {
                ExecutionResult result = new ExecutionResult { Started = true };
                result.SetResult(device.ExecuteSynchronousDeviceService(serviceId, arguments));
                return result;
            }
            Completion completion = new Completion(serviceId, null);
            ExecutionResult started = Launch(device, serviceId, completion, arguments);
            if (started.Started && !completion.Finished.WaitOne(timeout))
            {
                started.TimeoutOccured = true;
            }
            return started;
        }

        private static ExecutionResult Launch(IDeviceBrick device, string serviceId, Completion completion, object[] arguments)
        {
            ExecutionResult result = completion.Result;
            if (device == null)
            {
                return result;
            }
            if (device.AsynchronousServiceExists(serviceId))
            {
                result.Started = device.ExecuteAsynchronousDeviceService(serviceId, completion, arguments);
            }
            else if (device.SynchronousServiceExists(serviceId))
            {
                result.Started = true;
                ThreadPool.QueueUserWorkItem(state =>
                {
                    object[] serviceResult = null;
                    try
                    {
                        serviceResult = device.ExecuteSynchronousDeviceService(serviceId, arguments);
                    }
                    catch (Exception e)
                    {
                        DebugOutput.WriteException(e);
                    }
                    completion.NotifyAsynchronousServiceExecutionFinished(serviceId, device, serviceResult);
                });
            }
            else
            {
                DebugOutput.WriteWarning("ServiceStarter: device " + device.DeviceId + " has no service " + serviceId);
            }
            return result;
        }

        /// <summary>
        /// Receives the end of a service, records its result and tells the launcher.
        /// </summary>
        private class Completion : IAsynchronousServiceLauncher
        {
            private readonly string serviceId;
            private readonly IServiceLauncher launcher;
            public readonly ExecutionResult Result = new ExecutionResult();
            public readonly ManualResetEvent Finished = new ManualResetEvent(false);

            public Completion(string serviceId, IServiceLauncher launcher)
            {
                this.serviceId = serviceId;
                this.launcher = launcher;
            }

            public void NotifyAsynchronousServiceExecutionFinished(string finishedServiceId, IServiceOwner owner, object[] result)
            {
                Result.SetResult(result);
                Finished.Set();
                if (launcher != null)
                {
                    launcher.NotifyServiceFinished(serviceId, Result);
                }
            }
        }
    }
}
