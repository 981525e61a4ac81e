/*
 * Event data that carries a single service name. The name is set once in the constructor and
 * handlers read it back without change.
 */
using System;

namespace ScopeGUI.Architecture
{
    public class PrepareToExecuteEventArgs : EventArgs
    {
        private readonly string serviceName;

        public PrepareToExecuteEventArgs(string serviceName)
        {
            this.serviceName = serviceName;
        }

        public string ServiceName
        {
            get
            {
                return serviceName;
            }
        }
    }
}
