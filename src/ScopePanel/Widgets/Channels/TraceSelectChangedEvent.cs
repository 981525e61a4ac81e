using System;

namespace ScopePanel.Widgets.Channels
{
    /// <summary>
    /// Trace select changed event arguments class
    /// </summary>
    public class TraceSelectChangedEvent : EventArgs
    {
        private readonly String traceId;

        /// <summary>
        /// Trace select changed event constructor
        /// </summary>
        /// <param name="traceId">Trace Name</param>
        public TraceSelectChangedEvent(String traceId)
        {
            // Stored as given, including null.
            this.traceId = traceId;
        }

        /// <summary>
        /// Trace Name
        /// </summary>
        public String TraceId
        {
            get { return traceId; }
        }

    }
}
