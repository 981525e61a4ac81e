using System.Collections.Generic;
using ArchitectureLayer.Architecture;
using RENLAVO.FM;
using RENLAVO.FM.Architecture;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.Device;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using Servo4CommonUtils;

namespace Servo4.ApplicativeFunctions.ReleaseHoldingBrake
{
    /// <summary>
    /// Function that opens the release holding brake dialog for the owning drive. Its texts and
    /// the drive's brake attribute (1 released, 0 applied) are read from the device's
    /// CFG#APPLICATIVE_FUNCTIONS|CFG#ReleaseHoldingBrake configuration. The brake is applied
    /// again when the dialog is left.
    /// </summary>
    public class ReleaseHoldingBrakeManager : FunctionService
    {
        public const string _FunctionModelId = "ReleaseHoldingBrakeFunction";
        public const string _ServiceId = "ReleaseHoldingBrakeFunction";
        private const string _ConfigurationPath = "MDL#ExtraDataPM|CFG#APPLICATIVE_FUNCTIONS|CFG#ReleaseHoldingBrake";

        public delegate void ActionMessageChangedEvent(string newMessage);

        public event ActionMessageChangedEvent ActionMessageChanged;

        private readonly DeviceBrick deviceBrick;
        private BrakeStates brakeState = BrakeStates.Undefined;

        public ReleaseHoldingBrakeManager(IArchitectureElement serviceOwner)
            : base(_FunctionModelId, _ServiceId, serviceOwner)
        {
            this.deviceBrick = (DeviceBrick)serviceOwner;
        }

        public string GetTitle() { return this.GetText("Title"); }

        public string GetHazardStatement() { return this.GetText("Hazard"); }

        public string GetAvoidanceStatement() { return this.GetText("Avoidance"); }

        public string GetConsequenceStatement() { return this.GetText("Consequence"); }

        public string GetExitMessage() { return this.GetText("Exit"); }

        /// <summary>
        /// The caption of the action button: release while the brake is applied, apply while it is
        /// released.
        /// </summary>
        public string GetActionMessage()
        {
            return this.GetText(this.brakeState == BrakeStates.Released ? "Apply" : "Release");
        }

        /// <summary>
        /// Writes the other brake state to the drive; the caption follows when the drive took it.
        /// </summary>
        public void ApplyOrReleaseBrake()
        {
            this.WriteBrakeState(this.brakeState == BrakeStates.Released ? BrakeStates.Applied : BrakeStates.Released);
        }

        /// <summary>
        /// Asked before the dialog is left. While the brake is released the user is asked whether
        /// to stay (Yes); otherwise, or on No, the brake is applied and No is returned.
        /// </summary>
        public MsgBt ConfirmBrakeBeforeClosing()
        {
            if (this.brakeState == BrakeStates.Released)
            {
                MsgBt answer = this.deviceBrick.FunctionManager.DisplayMessageDialogBox(
                    new MsgConf(MsgIco.Warning, MsgStyle.YesNo, MsgBt.No, this.GetTitle()),
                    new List<string> { this.GetText("Confirm") });
                if (answer == MsgBt.Yes)
                {
                    return MsgBt.Yes;
                }
                this.WriteBrakeState(BrakeStates.Applied);
            }
            return MsgBt.No;
        }

        protected override bool ExecuteFunction()
        {
            IAttribute brake = this.GetBrakeAttribute();
            ConvertionResult value = Converters.GetInt64ValueInvariant(brake != null ? brake.AsObject() : null);
            this.brakeState = value.Success ? (value.Value != 0 ? BrakeStates.Released : BrakeStates.Applied) : BrakeStates.Undefined;
            this.deviceBrick.FunctionManager.DisplayComplexDialogBox("ReleaseHoldingBrakePanel", this);
            return true;
        }

        private void WriteBrakeState(BrakeStates newState)
        {
            IAttribute brake = this.GetBrakeAttribute();
            if (brake == null || !brake.ChangeFrom(this, newState == BrakeStates.Released ? 1 : 0))
            {
                return;
            }
            object[] result = this.deviceBrick.ExecuteSynchronousDeviceService("DownloadParameter", brake.Parent);
            if (result != null && result.Length > 0 && result[0] is bool && (bool)result[0])
            {
                this.brakeState = newState;
                if (this.ActionMessageChanged != null)
                {
                    this.ActionMessageChanged(this.GetActionMessage());
                }
            }
        }

        private IAttribute GetBrakeAttribute()
        {
            string path = this.GetText("BrakeAttribute");
            return path.Length > 0 ? this.deviceBrick.ParametersManager.GetAttribute(path) : null;
        }

        private string GetText(string attributeId)
        {
            IConfiguration configuration = this.deviceBrick.ExtraDataParametersManager != null ? this.deviceBrick.ExtraDataParametersManager.GetElement(_ConfigurationPath) as IConfiguration : null;
            IAttribute attribute = configuration != null ? configuration.GetAttribute(attributeId) : null;
            return attribute != null ? attribute.AsString() : string.Empty;
        }
    }
}
