/*
 * Drives the comfort auto-tune tab. It keeps the tune-cycle, distance, axis and S-curve smoothing
 * controls in step with device parameters and sends each user change to the drive with an
 * asynchronous download. InitializeFromConf must run first: it resolves the cycle attribute,
 * forces it to the bidirectional code, and subscribes to it and to the two distance attributes
 * taken from the edit controls. From then on, a change to either distance or to the cycle goes
 * through updateLinkedDistance, which writes the mirrored value into the other distance. The
 * AT-mode combo turns its displayed value into valueATMODE, and Destroy drops the three
 * subscriptions so a later InitializeFromConf can attach them again.
 */
using System;
using System.Drawing.Imaging;
using System.Resources;
using System.Windows.Forms;
using GUIDeviceLibrary;
using Servo4CommandServices;
using static GUILibraryInterfaces.Common.PropertyModel;
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Valorizations;
using static Servo4.OpModes.AutoTune.AutoTuneEasyPanel;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Descriptors.DataTypes.Enums;

namespace Servo4.TabPanel
{
    public partial class AutoTuneTabPanelComfort : AutoTuneTabSubPanel
    {
        /// <summary>
        /// Hex-string code of the tune cycle that means a bidirectional cycle. updateLinkedDistance
        /// compares against it to decide whether the linked distance is negated, and
        /// InitializeFromConf writes it as the starting cycle.
        /// </summary>
        private const string BIDIRECTIONAL_VALUE = "0";

        /// <summary>
        /// Same parameter as the hdTuneCycleComboControl Tag with the Value attribute appended, so
        /// it can be resolved directly through the parameters manager.
        /// </summary>
        protected const string HDTUNECYCLE_PATH = "MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_P9_20|ATB#Value";

        /// <summary>
        /// These three fields double as subscription flags: InitializeFromConf looks them up and
        /// subscribes only while they are null, and Destroy unsubscribes and resets them to null.
        /// </summary>
        protected IAttribute positiveDistanceAtb = null;
        protected IAttribute negativeDistanceAtb = null;
        protected IAttribute hdTuneCycleAtb = null;

        /// <summary>
        /// Returns the path of the attribute containing the AT MODE in the device model
        /// </summary>
        protected override string vATMODEID_PATH => "MDL#DeviceParameters|CFG#Main|CFG#CommandPanel|CFG#Zones|CFG#OpModeZone|CFG#OpModeManualTuning|CFG#OpModeManualTuningComfort|PRM#ID_ATUNE|ATB#AtModeId";

        /// <summary>
        /// Constructor
        /// </summary>
        public AutoTuneTabPanelComfort()
            : base()
        {
            //
            // The InitializeComponent() call is required for Windows Forms designer support.
            //
            InitializeComponent();
        }

    
        /// <summary>
        /// Destroy method
        /// </summary>
        public override void Destroy()
        {
            if (positiveDistanceAtb != null)
            {
                positiveDistanceAtb.ValueChanged -= positiveDistanceAtb_ValueChanged;
                positiveDistanceAtb = null;
            }
            if (negativeDistanceAtb != null)
            {
                negativeDistanceAtb.ValueChanged -= negativeDistanceAtb_ValueChanged;
                negativeDistanceAtb = null;
            }
            if (hdTuneCycleAtb != null)
            {
                hdTuneCycleAtb.ValueChanged -= hdTuneCycleAtb_ValueChanged;
                hdTuneCycleAtb = null;
            }
            base.Destroy();
        }

        /// <summary>
        /// Initialize the widgets from a configuration
        /// </summary>
        /// <param name="opModeConf">Configuration</param>
        /// <param name="cmdPanel">CommandPanel</param>
        /// <param name="cmdManager">Command manager</param>
        public override void InitializeFromConf(IConfiguration opModeConf, ICommandPanel cmdPanel, ICommandManager cmdManager)
        {
            // The base call comes first because the rest of this method reads commandManager and
            // the controls' value attributes.
            base.InitializeFromConf(opModeConf, cmdPanel, cmdManager);

            RegisterBitmapLink(typeOfMovementPictureBox, "Label1");
            // Computes valueATMODE once from the combo's current value, so it is set even before
            // the user touches the combo.
            ATModeServo4ComboControl_ValueChanged();

            if (hdTuneCycleAtb == null)
            {
                hdTuneCycleAtb = commandManager.Drive.parametersManager.GetAttribute(HDTUNECYCLE_PATH);
                if (hdTuneCycleAtb != null)
                {
                    hdTuneCycleAtb.ValueChanged += hdTuneCycleAtb_ValueChanged;
                    // Whenever the attribute is freshly resolved, the cycle is reset to
                    // bidirectional and sent to the drive, overwriting any earlier choice. On a
                    // first initialization the distance fields are still null here, so the
                    // explicit updateLinkedDistance call at the end is what aligns the distances.
                    hdTuneCycleAtb.ChangeFromHexString(this, BIDIRECTIONAL_VALUE);
                    commandManager.DownloadParameterAsynchronously(hdTuneCycleAtb);
                }
            }

            if (positiveDistanceAtb == null)
            {
                // The distance attributes come from the edit controls, which are bound through
                // their Tags, rather than from a path lookup.
                positiveDistanceAtb = hdTuneDistPosEditControl.ValueAttribute;
                if (positiveDistanceAtb != null)
                {
                    positiveDistanceAtb.ValueChanged += positiveDistanceAtb_ValueChanged;
                }
            }

            if (negativeDistanceAtb == null)
            {
                negativeDistanceAtb = hdTuneDistNegEditControl.ValueAttribute;
                if (negativeDistanceAtb != null)
                {
                    negativeDistanceAtb.ValueChanged += negativeDistanceAtb_ValueChanged;
                }
            }
            updateLinkedDistance(positiveDistanceAtb, negativeDistanceAtb);
            // Applies the S-curve checkbox state, so the smoothing controls start visible only
            // when it is checked.
            showCustomSettingsOfSCurve(setSCurveCheckBox.Checked);
        }

        /// <summary>
        /// HD tune cycle attribute value changed
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="attribute">Attribute</param>
        private void hdTuneCycleAtb_ValueChanged(object sender, IAttribute attribute)
        {
            // A new cycle changes the sign rule, so the negative distance is recomputed from the
            // positive one.
            updateLinkedDistance(positiveDistanceAtb, negativeDistanceAtb);
        }

        /// <summary>
        /// Negative distance attribute value changed method
        /// </summary>
        /// <param name="negativeAttribute">Negative distance attribute</param>
        private void negativeDistanceAtb_ValueChanged(object sender, IAttribute negativeAttribute)
        {
            // The roles are swapped here: the negative value drives the positive distance.
            updateLinkedDistance(negativeAttribute, positiveDistanceAtb);
        }

        /// <summary>
        /// Positive distance attribute value changed method
        /// </summary>
        /// <param name="positiveAttribute">Positive distance attribute</param>
        private void positiveDistanceAtb_ValueChanged(object sender, IAttribute positiveAttribute)
        {
            updateLinkedDistance(positiveAttribute, negativeDistanceAtb);
        }




        /// <summary>
        /// Update the linked distance
        /// </summary>
        /// <param name="updatedAttribute">The attribute that was modified</param>
        /// <param name="attributeToUpdate">The attribute to update</param>
        private void updateLinkedDistance(IAttribute updatedAttribute, IAttribute attributeToUpdate)
        {
            // The cycle is read from the combo's own value attribute, not from the hdTuneCycleAtb
            // field.
            IAttribute hdTuneCycleAtbFromControl = hdTuneCycleComboControl.ValueAttribute;

            // If the cycle attribute or either distance is missing, nothing is written or
            // downloaded.
            if (hdTuneCycleAtbFromControl != null &&
                updatedAttribute != null && 
                attributeToUpdate != null)
            { 
                // Expects the attribute's boxed value to be an int; any other boxed type makes
                // this cast throw.
                int updatedDistance = (int)updatedAttribute.AsObject();

                // Example: an updated distance of 500 with cycle code "0" writes -500 to the other
                // distance; any other code writes 500 unchanged.
                if (hdTuneCycleAtbFromControl.AsHexString() == BIDIRECTIONAL_VALUE)
                {
                    attributeToUpdate.ChangeFrom(this, -updatedDistance);
                }
                else
                {
                    attributeToUpdate.ChangeFrom(this, updatedDistance);
                }

                // Only the written attribute is downloaded here; the changed one is downloaded by
                // its edit control's ValueChanged handler.
                commandManager.DownloadParameterAsynchronously(attributeToUpdate);
            }
        }

        /// <summary>
        /// HdTuneCycle combobook value changed method
        /// </summary>
        private void hdTuneCycleComboControl_ValueChanged()
        {
            updateLinkedDistance(positiveDistanceAtb, negativeDistanceAtb);
            // The cycle is downloaded after the distances have been rewritten for it.
            commandManager.DownloadParameterAsynchronously(hdTuneCycleComboControl.ValueAttribute);
        }

        /// <summary>
        /// HdTuneDistNeg editcontrol value changed method
        /// </summary>
        private void hdTuneDistNegEditControl_ValueChanged()
        {
            commandManager.DownloadParameterAsynchronously(hdTuneDistNegEditControl.ValueAttribute);
        }

        /// <summary>
        /// HdTuneDistPos editcontrol value changed method
        /// </summary>
        private void hdTuneDistPosEditControl_ValueChanged()
        {
            commandManager.DownloadParameterAsynchronously(hdTuneDistPosEditControl.ValueAttribute);
        }


        /// <summary>
        /// Sends the axis checkbox value, which the designer maps to "1" when checked and "0" when
        /// unchecked.
        /// </summary>
        private void ZAxeCheckBox_CheckedChanged (bool newChecked, string newCode)
        {
            commandManager.DownloadParameterAsynchronously(ZAxeCheckBox.ValueAttribute);
        }


        private void setSCurveCheckBox_CheckedChanged (bool newChecked, string newCode)
        {
            // Sends the new S-curve flag, then shows or hides the three smoothing controls to
            // match.
            commandManager.DownloadParameterAsynchronously(setSCurveCheckBox.ValueAttribute);
            showCustomSettingsOfSCurve(newChecked);
        }

        private void showCustomSettingsOfSCurve(bool check)
        {
            moveSmoothAvgEditControl.Visible = check;
            moveSmoothLpfhzEditControl.Visible = check;
            moveSmoothModeComboControl.Visible = check;
        }

        /// <summary>
        /// Method called when the command AT mode changes.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="attribute"></param>
        protected override void cmdATModeAtb_ValueChanged(object sender, IAttribute attribute)
        {
            base.cmdATModeAtb_ValueChanged(sender, attribute);

            // Copies the command attribute's displayed text into the combo's attribute, so the
            // combo follows the command value.
            ATModeServo4ComboControl.ValueAttribute.ChangeFromDisplayedString(sender, attribute.AsDisplayedValue());
        }

        protected override void driveATModeAtb_ValueChanged(object sender, IAttribute baseAttribute)
        {
            base.driveATModeAtb_ValueChanged(sender, baseAttribute);

            // The drive value's displayed text is mapped through the combo's GetDisplayedValue
            // before being written into the command attribute.
            this.cmdATModeAtb.ChangeFromDisplayedString
                (sender, this.ATModeServo4ComboControl.GetDisplayedValue(baseAttribute.AsDisplayedValue()));
        }


        private void ATModeServo4ComboControl_ValueChanged()
        {
            // Runs only when the combo's attribute is a ushort enumeration. If the type is not
            // that enum, the displayed text is empty, the code is unknown or no value is found,
            // valueATMODE keeps its previous value.
            EnumType<ushort> et = (ATModeServo4ComboControl.ValueAttribute.DataType as EnumType<ushort>);
            if (et != null)
            {
                string dispValue = ATModeServo4ComboControl.ValueAttribute.AsDisplayedValue();
                if (!string.IsNullOrEmpty(dispValue))
                {
                    string code = et.GetCodeFromDisplayedValue(dispValue);
                    if (!string.IsNullOrEmpty(code))
                    {
                        IAttribute atb = et.GetValueByCode(code);
                        if (atb != null)
                        {
                            // The enum entry's boxed ushort is unboxed and then cast to ATMODE.
                            valueATMODE = (ATMODE)(ushort)atb.AsObject();
                        }
                    }

                }
            }
        }

        private void moveSmoothAvgEditControl_ValueChanged()
        {
            // Each smoothing handler only downloads its control's attribute. These controls are
            // visible only while the S-curve box is checked.
            commandManager.DownloadParameterAsynchronously(moveSmoothAvgEditControl.ValueAttribute);
        }

        private void moveSmoothLpfhzEditControl_ValueChanged()
        {
            commandManager.DownloadParameterAsynchronously(moveSmoothLpfhzEditControl.ValueAttribute);
        }

        private void moveSmoothModeComboControl_ValueChanged()
        {
            commandManager.DownloadParameterAsynchronously(moveSmoothModeComboControl.ValueAttribute);
        }
    }
}
