using ParametersManager.Architecture;

namespace RENLAVO.SysDev.Scope.ScopeInterface
{
    /// <summary>
    /// Attributes of the links of the scope trace channels
    /// </summary>
    public class ScopeTraceChannelLinksAttributes : ScopeAttributes
    {
        /// <summary>
        /// Links of the trace channels
        /// </summary>
        private readonly ScopeTraceChannelLinkAttributes[] channelsLinksArray = new ScopeTraceChannelLinkAttributes[10];

        /// <summary>
        /// Gets the links of the trace channels
        /// </summary>
        public ScopeTraceChannelLinkAttributes[] ChannelsLinksArray
        {
            get
            {
                return channelsLinksArray;
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="scopeIntPM">Scope interface parameters manager</param>
        public ScopeTraceChannelLinksAttributes(IParametersManagerPort scopeIntPM)
            : base(scopeIntPM)
        {
        }

        /// <summary>
        /// Reads the attributes of every channel link
        /// </summary>
        /// <returns>true if all the attributes have been read</returns>
        public override bool GetAttributes()
        {
            // Stays false when there is no scope model, and the array is left unchanged.
            bool success = false;
            if (ScopeModel != null)
            {
                ScopeModel.GetConfiguration("ScopeTraceChannelLinks");
                success = true;
                // Channel numbers are 1-based while array slots are 0-based, so channel 1 goes to
                // slot 0.
                for (int channelIndex = 1; channelIndex <= 10; channelIndex++)
                {
                    ScopeTraceChannelLinkAttributes channelLink = new ScopeTraceChannelLinkAttributes(ScopeInterfacePM, channelIndex);
                    // Every channel is still read and stored after a failure; success only records
                    // whether all ten succeeded.
                    success &= channelLink.GetAttributes();
                    channelsLinksArray[channelIndex - 1] = channelLink;
                }
            }
            return success;
        }
    }
}
