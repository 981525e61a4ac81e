namespace ScopeGUI.Controller
{
    using System;
    using ScopeGUI.Architecture;
    using ScopeGUI.Architecture.ScopeModel;
    
    /// <summary>
    /// Represents a ITraceView controller
    /// </summary>
    public class TraceController : Controller<IView.ITraceView>
    {
        /// <summary>
        /// Provides access to the IScopeService
        /// </summary>
        private readonly IScopeServices iScopeServices;

        /// <summary>
        /// Provides access to the Channel.
        /// </summary>
        private ChannelController channel;

        /// <summary>
        /// Provides access to the IScopeConfiguration
        /// </summary>
        private readonly IScopeConfiguration iScopeConfiguration;

        /// <summary>
        /// Initializes a new instance of the <see cref="TraceController"/> class.
        /// </summary>
        /// <param name="serviceManager"> Service manager singleton.</param>
        public TraceController(Services.ServiceManager serviceManager) : base(serviceManager)
        {
            // Channel is not set here; SelectTrace needs it to be assigned first or it throws.
            this.iScopeServices = serviceManager.GetService<IScopeServices>();
            this.iScopeConfiguration = serviceManager.GetService<IScopeConfiguration>();
        }

        /// <summary>
        /// Gets the iScopeConfiguration
        /// </summary>
        public IScopeConfiguration ScopeConfiguration
        {
            get { return this.iScopeConfiguration; }
        }

        /// <summary>
        /// Gets the <c>ChannelController</c>
        /// </summary>
        public ChannelController Channel
        {
            get
            {
                return this.channel;
            }

            set
            {
                this.channel = value;
            }
        }

        /// <summary>
        /// Invoked when the view set
        /// </summary>
        protected override void OnViewSet()
        {
            this.View.LoadData(this.iScopeConfiguration);
            base.OnViewSet();
        }

        /// <summary>
        /// Select a trace of a channel
        /// </summary>
        /// <param name="channelId">channel's the trace belongs to</param>
        /// <param name="traceId">the trace</param>
        public void SelectTrace(string channelId, string traceId)
        {
            // Iterate through the channel list to find which channel the trace belongs to
            bool channelfound = false;
            // The first channel with the given id and a channel parameter is used; if none
            // matches, all channels are unselected.
            foreach (ChannelData channelData in this.iScopeConfiguration.ChannelLinkList)
            {
                if (channelData.Id.Equals(channelId) && channelData.ChannelParamInfo != null)
                {
                    this.channel.View.SelectTrace(channelData.ChannelParamInfo.Path, channelData.ChannelParamInfo.DeviceName, traceId);
                    channelfound = true;
                    break;
                }
            }

            if (!channelfound)
            {
                this.channel.View.UnSelectChannels();
            }
        }

        /// <summary>
        /// Occurs when a trace is deleted.
        /// </summary>
        /// <param name="traceId">Id of the trace</param>
        public void TraceDeleted(string traceId)
        {
            TraceData trace = this.iScopeConfiguration.GetTraceData(traceId);

            if (trace != null)
            {
                // Case where the trace is acquired, we only need to clear the points
                if (trace.Type == TraceType.Acquired)
                {
                    trace.ClearDataPoints();
                }

                // Case where the trace is imported, we need to remove the channel associated to it
                else if (trace.Type == TraceType.Imported)
                {
                    this.View.RemoveChannel(trace.Id);
                    // The channel is removed from the view before the slot is freed, while the
                    // trace id still matches the channel.
                    this.iScopeConfiguration.SetFreeTraceById(traceId);
                }
            }
        }

        /// <summary>
        /// Prepare the start data acquisition.
        /// </summary>
        public void PrepareStartDataAcquisition()
        {
            this.iScopeServices.PrepareStartAcquisition();
        }

        /// <summary>
        /// Begin the acquisition of data
        /// </summary>
        public void StartDataAcquisition()
        {
            this.iScopeServices.StartAcquisition();
        }

        /// <summary>
        /// Stops the data acquisition.
        /// </summary>
        public void StopDataAcquisition()
        {
            this.iScopeServices.StopAcquisition();
        }

        /// <summary>
        /// Force trigger  start.
        /// </summary>
        public void ForceTrigger()
        {
            this.iScopeServices.ForceTriggerStart();
        }

        /// <summary>
        /// Deletes all the traces
        /// </summary>
        public void DeleteAllTrace()
        {
            // Freeing a slot during this loop must not change TraceDataList, or the enumeration
            // throws.
            foreach (TraceData trace in this.iScopeConfiguration.TraceDataList)
            {
                if (trace != null)
                {
                    // Case where the trace is acquired, we only need to clear the points
                    if (trace.Type == TraceType.Acquired)
                    {
                        trace.ClearDataPoints();
                    }

                    // Case where the trace is imported, we need to remove the channel associated to it
                    else if (trace.Type == TraceType.Imported)
                    {
                        this.View.RemoveChannel(trace.Id);
                        this.iScopeConfiguration.SetFreeTraceById(trace.Id);
                    }
                }
            }

            // We have to loop through the channels in order to reset the age of the acquired data
            foreach (ChannelData channel in this.iScopeConfiguration.ChannelLinkList)
            {
                // Channels with an active trace of 0 are left as they are; any other channel is
                // reset to trace 1.
                if (channel.ActiveTrace != 0)
                {
                    // Make channelTrace 1 active
                    channel.ActiveTrace = 1;
                    this.View.ResetTraceAge(channel);
                }
            }

            // The first run flag is activated in order to start a new scope when start/stop is pressed.
            this.View.FirstRun = true;
        }
    }
}
