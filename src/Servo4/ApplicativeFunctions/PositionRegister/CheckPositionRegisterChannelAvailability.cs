/*
 * Supplies the shared channel-availability check with its position-register data. That data is the
 * path of the availableChannels attribute in the extra-data model and the paths of the start
 * parameters of channels 1 to 4 in the drive's RAM parameters. Each override only returns a
 * constant, so the class keeps no state of its own.
 */
using ParametersManager.Architecture;
using ArchitectureLayer.Architecture;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.Device;
using Servo4.ApplicativeFunctions.CheckFunctionChannelsAvailabilty;
using ArchitectureLayer.Services;

namespace Servo4.ApplicativeFunctions.PositionRegister
{
    public class CheckPositionRegisterChannelAvailability : CheckChannelsAvailability
    {

        /// <summary>
        /// Ends in an ATB# segment, so it names an attribute, while the channel paths below stop at
        /// a PRM# parameter.
        /// </summary>
        private const string availableChannelsAttributePath = "MDL#ExtraDataPM|CFG#APPLICATIVE_FUNCTIONS|CFG#PositionRegister" +
            "|ATB#availableChannels";
        /// <summary>
        /// Declared out of channel order; each property below returns the constant for its own
        /// channel.
        /// </summary>
        private const string channelFourRelatedParameterPath = "MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_PREG_CH4START";
        private const string channelOneRelatedParameterPath = "MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_PREG_CH1START";
        private const string channelThreeRelatedParameterPath = "MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_PREG_CH3START";
        private const string channelTwoRelatedParameterPath = "MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_PREG_CH2START";

        /// <summary>
        /// The string given to the base is the id of this service.
        /// </summary>
        public CheckPositionRegisterChannelAvailability(IServiceOwner serviceOwner) :
            base("CheckPositionRegisterChannelAvailability", serviceOwner)
        {

        }

        #region CheckChannelsAvailability Members

        /// <summary>
        /// Points into the PositionRegister configuration of the extra-data model.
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
