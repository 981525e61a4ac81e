/*
 * Event data that carries one enable flag. The flag is fixed at construction and handlers read it
 * through Enable.
 */
using System;

namespace ScopeGUI.Architecture
{
    public class ScopeStateEnableEventArgs : EventArgs
    {
        private readonly Boolean enable;

        public ScopeStateEnableEventArgs(Boolean enable)
        {
            this.enable = enable;
        }

        public Boolean Enable
        {
            get
            {
                return enable;
            }
        }
    }
}
