using System;
using System.Threading;
using Servo4Debug;

namespace Servo4utils.Services
{
    /// <summary>
    /// Runs a method on a worker thread, so that the caller (often the GUI thread) goes on.
    /// </summary>
    public static class MethodStarter
    {
        public static void Start(Delegate method, params object[] arguments)
        {
            ThreadPool.QueueUserWorkItem(state =>
            {
                try
                {
                    method.DynamicInvoke(arguments);
                }
                catch (Exception e)
                {
                    DebugOutput.WriteException(e);
                }
            });
        }
    }
}
