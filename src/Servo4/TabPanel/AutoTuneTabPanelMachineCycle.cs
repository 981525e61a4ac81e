/*
 * Runs the machine-cycle auto-tune panel. InitializeFromConf binds the designer's labels, edit box
 * and rich text box to drive parameters, using the paths set in the designer. It also subscribes
 * to a progress attribute, whose changes are clamped and pushed into the progress bar. Edits made
 * in the external profile box are sent to the drive asynchronously. Destroy removes the progress
 * subscription, so InitializeFromConf must run before any progress updates arrive.
 */
using System;
using System.Windows.Forms;
using Servo4CommandServices;
using ParametersManager.Valorizations.Attributes;
using Servo4GraphicControls.Base;
using ParametersManager.Valorizations.Parameters;
using Servo4GraphicControls.Properties;
using ParametersManager.Valorizations.Configurations;
using Syncfusion.Windows.Forms;

namespace Servo4.TabPanel
{
    public partial class AutoTuneTabPanelMachineCycle : AutoTuneTabSubPanel
    {
        /// <summary>
        /// Same parameter, ID_P9_34, that the progress labels display, with its Value attribute
        /// selected.
        /// </summary>
        protected const string PROGRESSBAR_PATH = @"MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_P9_34|ATB#Value";

        /// <summary>
        /// Stays null until InitializeFromConf finds a UInt32Attribute at PROGRESSBAR_PATH. It also
        /// stays null if the lookup returns nothing or an attribute of another type.
        /// </summary>
        protected ParametersManager.Valorizations.Attributes.UInt32Attribute progressAttribute;

        /// <summary>
        /// Unlike the RAM paths used elsewhere here, this points into the machine-cycle manual
        /// tuning branch of the command panel configuration.
        /// </summary>
        protected override string vATMODEID_PATH
        {
            get
            {
                return @"MDL#DeviceParameters|CFG#Main|CFG#CommandPanel|CFG#Zones|CFG#OpModeZone|CFG#OpModeManualTuning|CFG#OpModeManualTuningMachineCycle|PRM#ID_ATUNE|ATB#AtModeId";
            }
        }

        #region C'tor

        /// <summary>
        /// The designer controls are created here; InitializeFromConf reads their ParameterFullPath
        /// values, so it only works after this constructor.
        /// </summary>
        public AutoTuneTabPanelMachineCycle()
        {
            InitializeComponent();
        }

        #endregion

        #region Methods

        public override void BuildLayout(string context)
        {
            base.BuildLayout(context);
        }

        /// <summary>
        /// Detached before the base teardown; the null check covers a panel that was never
        /// initialised or whose attribute lookup failed.
        /// </summary>
        public override void Destroy()
        {
            if (progressAttribute != null)
                progressAttribute.ValueChanged -= progressAttribute_ValueChanged;
            base.Destroy();
        }

        public override void DestroyLayout()
        {
            base.DestroyLayout();
        }




        /// <summary>
        /// The base call comes first; commandManager, used throughout below, is not assigned
        /// anywhere in this class.
        /// </summary>
        public override void InitializeFromConf(IConfiguration opModeConf, ICommandPanel cmdPanel, ICommandManager cmdManager)
        {
            base.InitializeFromConf(opModeConf, cmdPanel, cmdManager);

            RegisterBitmapLink(this.tuningPictureBox, "Label1");

            // Removing the old handler first means a repeated call neither subscribes twice nor
            // leaves a subscription on a previously fetched attribute.
            if (progressAttribute != null)
                progressAttribute.ValueChanged -= progressAttribute_ValueChanged;
            progressAttribute = commandManager.DriveDevicePM.GetAttribute(PROGRESSBAR_PATH) as UInt32Attribute;
            if (progressAttribute != null)
            {
                // The handler is attached here and detached in Destroy or before a reload, so the
                // attribute keeps a reference to the panel only while it is live.
                progressAttribute.ValueChanged += progressAttribute_ValueChanged;
            }


            #region <Init AutoTune params>

            // Each block below resolves one parameter from a designer path and hands it to every
            // control showing it. If the lookup fails or is not an IParameter, those controls keep
            // their designer placeholder text.
            if (this.tuningProgressPrmLabel != null && !String.IsNullOrEmpty(this.tuningProgressPrmLabel.ParameterFullPath))
            {
                IParameter tuningProgressParameter = commandManager.DriveDevicePM.GetElement(this.tuningProgressPrmLabel.ParameterFullPath) as IParameter;
                if (tuningProgressParameter != null)
                {
                    this.tuningProgressPrmLabel.InitializeFromParameter(tuningProgressParameter);


                    if (this.tuningProgressLblLabel != null)
                        this.tuningProgressLblLabel.InitializeFromParameter(tuningProgressParameter);
                }
            }

            // The edit box bound here also raises ValueChanged, which downloads the edited value
            // to the drive.
            if (this.externalProfilePrmlabel != null && !String.IsNullOrEmpty(this.externalProfilePrmlabel.ParameterFullPath))
            {
                IParameter externalProfileParameter = commandManager.DriveDevicePM.GetElement(this.externalProfilePrmlabel.ParameterFullPath) as IParameter;
                if (externalProfileParameter != null)
                {
                    this.externalProfilePrmlabel.InitializeFromParameter(externalProfileParameter);

                    if (this.externalProfileValTextBox != null)
                        this.externalProfileValTextBox.InitializeFromParameter(externalProfileParameter);
                }
            }

            if (this.tuningInfoPrmlabel != null && !String.IsNullOrEmpty(this.tuningInfoPrmlabel.ParameterFullPath))
            {
                IParameter tuningInfoParameter = commandManager.DriveDevicePM.GetElement(this.tuningInfoPrmlabel.ParameterFullPath) as IParameter;
                if (tuningInfoParameter != null)
                {
                    this.tuningInfoPrmlabel.InitializeFromParameter(tuningInfoParameter);

                    if (this.tuningInfoLblLabel != null)
                        this.tuningInfoLblLabel.InitializeFromParameter(tuningInfoParameter);

                    if (this.tuningInfoRichTextBox != null)
                        this.tuningInfoRichTextBox.InitializeFromParameter(tuningInfoParameter);
                }
            }

            // ID_P9_18 feeds three labels: mnemonic, long label and the large bold displayed
            // value.
            if (this.tuningResultPrmLabel != null && !String.IsNullOrEmpty(this.tuningResultPrmLabel.ParameterFullPath))
            {
                IParameter tuningResultParameter = commandManager.DriveDevicePM.GetElement(this.tuningResultPrmLabel.ParameterFullPath) as IParameter;
                if (tuningResultParameter != null)
                {
                    this.tuningResultPrmLabel.InitializeFromParameter(tuningResultParameter);

                    if (this.tuningResultLblLabel != null)
                        this.tuningResultLblLabel.InitializeFromParameter(tuningResultParameter);

                    if (this.tuningResultValLabel != null)
                        this.tuningResultValLabel.InitializeFromParameter(tuningResultParameter);
                }
            }

            #endregion
        }

        #endregion

        #region Slots

        /// <summary>
        /// Clamps the attribute value to the progress bar's default 0 to 100 range before
        /// converting it: 150 gives 100, 0 gives 0, 37 gives 37. The clamp also keeps
        /// Convert.ToInt32 from overflowing on large values. This is reached only through the
        /// handler attached to a non-null progressAttribute.
        /// </summary>
        private void UpdateValueLabel()
        {
            if (progressAttribute.Value >= 100)
            {
                ChangeValue(this.progressBar, 100);          
                return;
            }
            else if (progressAttribute.Value <= 0)
            {
                ChangeValue(this.progressBar, 0);
                return;
            }
            ChangeValue(this.progressBar, Convert.ToInt32(progressAttribute.Value));
        
        }

        private void progressAttribute_ValueChanged(Object sender, IAttribute attribute)
        {
            UpdateValueLabel();
        }

        private void saveButton_Click(object sender, EventArgs e)
        {
        }

        private void discardButton_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Wired in the designer; every change to the external profile box downloads its value
        /// attribute without waiting for the drive.
        /// </summary>
        private void externalProfileValTextBox_ValueChanged()
        {
            commandManager.DownloadParameterAsynchronously(externalProfileValTextBox.ValueAttribute);
        }

        #endregion
    }
}
