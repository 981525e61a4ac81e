/*
 * Prepares and opens the panel for setting an encoder's absolute position. The constructor gathers
 * the synchronized-state attribute from the system extra-data parameters manager and the
 * available-channels attribute from the device's own extra-data manager. ExecuteFunction first
 * looks up the two encoder position parameters and opens SetEncoderPositionPanel1 modally with
 * this manager only when the first one exists. The panel reads what it needs through the getters,
 * so the parameter getters return null until GetEncoderPositonParameter has run.
 */
using System;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;
using RENLAVO.FM;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.Device;
using ParametersManager.Architecture;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;

namespace Servo4.ApplicativeFunctions.SetEncoderPosition {
    public class SetEncoderPositionManager : FunctionService {
        // constants
        public  const string _FunctionModelId = "SetEncoderPositionFunction";
        public  const string _ServiceId = "SetEncoderPositionFunction";
        private const string ENCODER_POSITION_PARAMETER1_PATH = "MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_DEVICE_SETENC1POSABSUSR";
        private const string ENCODER_POSITION_PARAMETER2_PATH = "MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_DEVICE_SETENC2POSABSUSR";
        private const string _AvailableChannelsAttributePath = "MDL#ExtraDataPM|CFG#APPLICATIVE_FUNCTIONS|CFG#SetEncoderPosition|ATB#availableChannels";

        // attributes
        private readonly IDeviceBrick deviceBrick;
        private readonly IAttribute synchronizedAttribute;
        private readonly SystemDeviceBrick systemDeviceBrick;
        /// <summary>
        /// Set from the SystemDeviceBrick's extraDataParametersManager, so the synchronized
        /// attribute is read in the system-level data, not the device's own.
        /// </summary>
        private readonly IParametersManagerPort systemExtraDataPm;
        /// <summary>
        /// Read from the device's own extra-data manager under the APPLICATIVE_FUNCTIONS
        /// configuration, so it can differ per device.
        /// </summary>
        private IAttribute availableChannelsAttribute;
        private IParameter encoderPosition2Parameter;
        private IParameter encoderPositionParameter;

        /// <summary>
        /// The order matters. systemExtraDataPm must be assigned before the SystemExtraDataPm
        /// getter is used to read the synchronized attribute. The cast of serviceOwner to
        /// IDeviceBrick throws for any other owner type.
        /// </summary>
        public SetEncoderPositionManager(IArchitectureElement serviceOwner) : base(_ServiceId, _FunctionModelId, serviceOwner) {
            this.deviceBrick = (IDeviceBrick) serviceOwner;
            this.systemDeviceBrick = this.DeviceBrick.ParentDevice as SystemDeviceBrick;
            this.systemExtraDataPm = SystemDeviceBrick.extraDataParametersManager;
            this.synchronizedAttribute = this.SystemExtraDataPm.GetAttribute("MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#Synchronized|ATB#value");
            this.availableChannelsAttribute = deviceBrick.ExtraDataParametersManager.GetAttribute(_AvailableChannelsAttributePath);
        }

        #region Attributes Getters
        public IAttribute AvailableChannelsAttribute {
            get { return this.availableChannelsAttribute; }
        }

        public IDeviceBrick DeviceBrick {
            get { return this.deviceBrick; }
        }

        public IParameter EncoderPosition2Parameter {
            get { return this.encoderPosition2Parameter; }
        }

        public IParameter EncoderPositionParameter {
            get { return this.encoderPositionParameter; }
        }

        public IAttribute SynchronizedAttribute {
            get { return this.synchronizedAttribute; }
        }

        public SystemDeviceBrick SystemDeviceBrick {
            get { return this.systemDeviceBrick; }
        }

        public IParametersManagerPort SystemExtraDataPm {
            get { return this.systemExtraDataPm; }
        }
        #endregion

        /// <summary>
        /// Fetches both parameters again on every call. Only the first decides the result, so a
        /// device without the second encoder still counts as ready, and EncoderPosition2Parameter
        /// is then null.
        /// </summary>
        public bool GetEncoderPositonParameter() {
            this.encoderPositionParameter = this.DeviceBrick.ParametersManager.GetElement(ENCODER_POSITION_PARAMETER1_PATH) as IParameter;
            this.encoderPosition2Parameter = this.deviceBrick.ParametersManager.GetElement(ENCODER_POSITION_PARAMETER2_PATH) as IParameter;
            return this.encoderPositionParameter != null;
        }

        /// <summary>
        /// The panel is opened only after a successful lookup. The value returned here stays false
        /// in every case.
        /// </summary>
        protected override bool ExecuteFunction() {
            bool result = false;
            if (this.GetEncoderPositonParameter()) {
                SetEncoderPositionPanel1.ShowModal(this);
            }
            return result;
        }
    }
}
