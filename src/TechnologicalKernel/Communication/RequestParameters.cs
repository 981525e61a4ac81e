namespace TechnologicalKernel.Communication
{
    using System;
    using System.Threading;

    /// <summary>
    /// Base for one queued device request: a worker runs Request, waits for startRequest, sends,
    /// and signals requestFinished if sending fails.
    /// </summary>
    internal abstract class RequestParameters
    {
        #region Fields   
        /// <summary>
        /// Whether the request has been sent successfully or not.
        /// </summary>
        private bool requestSent;

        public readonly ManualResetEvent startRequest;

        public readonly ManualResetEvent requestFinished;

        protected readonly Jigfdt.Fdt100.IFdtCommunication fdtCommunication;

        protected readonly string invokeId;

        protected readonly Jigfdt.Fdt100.IFdtCommunicationEvents launcher;

        protected readonly string systemTag;
        #endregion Fields   

        #region Constructor
        public RequestParameters(Jigfdt.Fdt100.IFdtCommunication comDtm, 
                                 string invokeId,
                                 Jigfdt.Fdt100.IFdtCommunicationEvents launcher,
                                 string systemTag)
        {
            this.fdtCommunication = comDtm;
            this.invokeId = invokeId;
            this.systemTag = systemTag;
            this.launcher = launcher;

            // Both events start unset: a request blocks until startRequest is set, and anyone
            // waiting on requestFinished blocks until the request ends.
            this.startRequest = new ManualResetEvent(false);
            this.requestFinished = new ManualResetEvent(false);
            this.requestSent = false;
        }
        #endregion Constructor

        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether the request has been sent successfully or not.
        /// </summary>
        public bool RequestSent
        {
            get
            {
                return this.requestSent;
            }
            set
            {
                this.requestSent = value;
            }
        }
        #endregion Properties

        #region Public method
        /// <summary>
        /// The signature matches WaitCallback, so this can be queued on the thread pool; state is
        /// ignored.
        /// </summary>
        public void Request(Object state)
        {
            // Wait for others requests to end this one
            // For example, if there is two connexions, we don't want to send the two request at the same times.
            // One set must aslo be sent, because the launch of one request could be done if others was already finished.
            this.startRequest.WaitOne();

            try
            {
                // The subclass's send result decides the flag; any exception from it counts as not
                // sent.
                this.requestSent = this.SendRequest();
            }
            catch (Exception)
            {
                // If an error occured, we cannot wait indefinitly, we have to leave.
                this.requestSent = false;
            }

            // If an error has occured.
            if (!this.requestSent)
            {
                // Would be waited by the manual reset event later, it has to be sent because no other manualreset event will
                requestFinished.Set();
            }
        }
        
        #endregion Public method
        #region Protected method
        protected abstract bool SendRequest();
        #endregion Protected method
    }
}
