/*
 * Supplies the position-capture paths to the shared channel availability check: the four capture
 * configuration parameters, probed in order, and the extra-data attribute that receives how many
 * of them exist. The base class does all the probing under the service id
 * "CheckCaptureChannelAvailability".
 */
namespace Servo4.ApplicativeFunctions.Capture
{
    public class CheckCaptureChannelAvailability : CheckFunctionChannelsAvailabilty.CheckChannelsAvailability
    {
        /// <summary>
        /// Attribute in the extra-data parameters manager, not the device parameters, that is set
        /// to the channel count.
        /// </summary>
        private const string availableChannelsAttributePath = "MDL#ExtraDataPM|CFG#APPLICATIVE_FUNCTIONS|CFG#PositionCapture|ATB#availableChannels";
        private const string channelFourRelatedParameterPath = "MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_CAPT_CAP4CONFIG";
        /// <summary>
        /// Channel one is probed first; if it is absent, the base reports zero channels without
        /// looking at the others.
        /// </summary>
        private const string channelOneRelatedParameterPath = "MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_CAPT_CAP1CONFIG";
        private const string channelThreeRelatedParameterPath = "MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_CAPT_CAP3CONFIG";
        private const string channelTwoRelatedParameterPath = "MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_CAPT_CAP2CONFIG";

        public CheckCaptureChannelAvailability(ArchitectureLayer.Services.IServiceOwner serviceOwner) :
            base("CheckCaptureChannelAvailability", serviceOwner)
        {
        }

        public override string AvailableChannelsAttributePath
        {
            get { return availableChannelsAttributePath; }
        }

        public override string ChannelFourRelatedParameterPath
        {
            get { return channelFourRelatedParameterPath; }
        }

        public override string ChannelOneRelatedParameterPath
        {
            get { return channelOneRelatedParameterPath; }
        }

        public override string ChannelThreeRelatedParameterPath
        {
            get { return channelThreeRelatedParameterPath; }
        }

        public override string ChannelTwoRelatedParameterPath
        {
            get { return channelTwoRelatedParameterPath; }
        }
    }
}
