/*
 * Counts how many capture channels a drive offers by looking up to four channel parameters whose
 * paths subclasses supply. It stores the count in an extra-data attribute and returns it with
 * per-channel flags. The owning drive is resolved on first execution and cached in a field that
 * subclasses reach through Drive. Lookups stop at the first missing channel, so only a leading run
 * of channels is counted.
 */
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;
using Servo4Debug;

namespace Servo4.ApplicativeFunctions.CheckFunctionChannelsAvailabilty
{
    public abstract class CheckChannelsAvailability : SynchronousService
    {
        /// <summary>
        /// Null until the first DoExecute with a DeviceBrick owner; Drive returns this same field.
        /// </summary>
        protected DeviceBrick drive;

        public abstract string AvailableChannelsAttributePath { get; }
        public abstract string ChannelFourRelatedParameterPath { get; }
        public abstract string ChannelOneRelatedParameterPath { get; }
        public abstract string ChannelThreeRelatedParameterPath { get; }
        public abstract string ChannelTwoRelatedParameterPath { get; }

        public CheckChannelsAvailability(string serviceId, IServiceOwner serviceOwner) :
            base(serviceId, serviceOwner)
        {
        }

        public DeviceBrick Drive
        {
            get { return this.drive; }
        }

        protected override object[] DoExecute(params object[] arguments)
        {
            // Stays true when the owner is not a DeviceBrick; the result then reports zero
            // channels with every flag false.
            bool executionResult = true;
            int channelsCount = 0;
            bool channel1Available = false, channel2Available = false, channel3Available = false, channel4Available = false;
            IParameter channel1Paramater, channel2Paramater, channel3Paramater, channel4Paramater;
            IAttribute availableChannelsAttribute;
            try
            {
                if (this.drive == null)
                {
                    this.drive = this.owner as DeviceBrick;
                }

                if (this.drive != null)
                {
                    // Each channel is looked up only if the previous one exists. Example: channels
                    // 1 and 2 found, 3 missing and 4 present gives a count of 2 and
                    // channel4Available false.
                    channel1Paramater = this.drive.parametersManager.GetElement(this.ChannelOneRelatedParameterPath) as IParameter;
                    if (channel1Paramater != null)
                    {
                        channelsCount++;
                        channel1Available = true;

                        channel2Paramater = this.drive.parametersManager.GetElement(this.ChannelTwoRelatedParameterPath) as IParameter;
                        if (channel2Paramater != null)
                        {
                            channelsCount++;
                            channel2Available = true;

                            channel3Paramater = this.drive.parametersManager.GetElement(this.ChannelThreeRelatedParameterPath) as IParameter;
                            if (channel3Paramater != null)
                            {
                                channelsCount++;
                                channel3Available = true;

                                channel4Paramater = this.drive.parametersManager.GetElement(this.ChannelFourRelatedParameterPath) as IParameter;
                                if (channel4Paramater != null)
                                {
                                    channelsCount++;
                                    channel4Available = true;
                                }
                            }
                        }
                    }

                    // Read from the extra-data parameters manager; a missing attribute skips the
                    // write, but the count is still returned.
                    availableChannelsAttribute = this.drive.extraDataParametersManager.GetAttribute(this.AvailableChannelsAttributePath);
                    if (availableChannelsAttribute != null)
                    {
                        // The count is written even when it is zero.
                        availableChannelsAttribute.ChangeFrom(this, channelsCount);
                    }
                }
            }
            catch (System.Exception ex)
            {
                Servo4Debug.DebugOutput.WriteException(ex);
                // Count and flags keep whatever was set before the exception, so the caller still
                // gets a partial answer with success false.
                executionResult = false;
            }

            // Result layout: [0] success, [1] count, [2..5] flags for channels one to four.
            return new object[] { executionResult, channelsCount, channel1Available, channel2Available, channel3Available, channel4Available };
        }
    }
}
