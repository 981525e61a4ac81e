/*
 * Holds the fixed identity and parameter strings of one communication channel and returns them
 * through the IFdtChannel members. GetChannelPath joins the system tag and channel id with a
 * slash, and GetChannelParameters picks one of two stored parameter strings by protocol id.
 */
using System;
using Jigfdt.Fdt100;

namespace TechnologicalKernel.Communication
{
    internal class Channel:IFdtChannel
    {
        private readonly string channelId;
        private readonly string channelParameters;
        private readonly string systemTag;
        private readonly string protocolId;
        private string basicChannelParameter;

        public Channel(string channelId,string channelParameters,string systemTag,string protocolId,string basicChannelParameter)
        {
            this.channelId = channelId;
            this.channelParameters = channelParameters;
            this.systemTag = systemTag;
            this.protocolId = protocolId;
            this.basicChannelParameter = basicChannelParameter;
        }

        public string GetChannelParameters(string parameterPath, string protocolId)
        {
            // The match ignores case under the invariant culture, so "Abc" selects
            // channelParameters when the stored id is "ABC"; any other id gets
            // basicChannelParameter, and a null argument throws at Equals.
            if (protocolId.Equals(this.protocolId, StringComparison.InvariantCultureIgnoreCase)) {
                return channelParameters;
            }
            else {
                return basicChannelParameter;
            }
        }

        public string GetChannelPath()
        {
            // For example, systemTag "S1" and channelId "C2" give "S1/C2".
            return systemTag + "/" + channelId;
        }

        public bool SetChannelParameters(string parameterPath, string protocolId, string XmlDocument)
        {
            return true;
        }
    }
}
