/*
 * Supplies the shared channel-availability check with the data of the set-encoder-position
 * function. That data is the availableChannels attribute under the SetEncoderPosition
 * configuration of extra data and the SETENCnPOSABSUSR parameters for channels 1 to 4. The class
 * adds no logic: every override returns one of the constants below.
 */
using ParametersManager.Architecture;
using ArchitectureLayer.Architecture;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.Device;
using Servo4.ApplicativeFunctions.CheckFunctionChannelsAvailabilty;
using ArchitectureLayer.Services;

namespace Servo4.ApplicativeFunctions.SetEncoderPosition
{
    public class CheckEncoderPositionChannelAvailabity : CheckChannelsAvailability
    {

        /// <summary>
        /// An attribute path, ending in ATB#; the channel constants are parameter paths ending in
        /// PRM#.
        /// </summary>
        private const string availableChannelsAttributePath = "MDL#ExtraDataPM|CFG#APPLICATIVE_FUNCTIONS|CFG#SetEncoderPosition" +
            "|ATB#availableChannels";
        /// <summary>
        /// Listed four, one, three, two; the matching properties below pick each one by channel.
        /// </summary>
        private const string channelFourRelatedParameterPath = "MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_DEVICE_SETENC4POSABSUSR";
        private const string channelOneRelatedParameterPath = "MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_DEVICE_SETENC1POSABSUSR";
        private const string channelThreeRelatedParameterPath = "MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_DEVICE_SETENC3POSABSUSR";
        private const string channelTwoRelatedParameterPath = "MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_DEVICE_SETENC2POSABSUSR";

        /// <summary>
        /// The string passed to the base is the id of this service.
        /// </summary>
        public CheckEncoderPositionChannelAvailabity(IServiceOwner serviceOwner) :
            base("CheckEncoderPositionChannelAvailabity", serviceOwner)
        {

        }

        #region CheckChannelsAvailability Members

        /// <summary>
        /// Selects the SetEncoderPosition configuration in the extra-data model.
        /// </summary>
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

        #endregion
    }
}
