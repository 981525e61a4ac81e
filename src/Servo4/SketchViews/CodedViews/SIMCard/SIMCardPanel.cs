/*
 * Shows a memory card's status and offers copy, ignore, write-protection and format actions, with
 * the panel's presenter doing the device work. BuildLayout asks the presenter whether the PM
 * supports SIM cards; if it does, the presenter's links are registered, and if not, the action
 * area is disabled and a not-supported note is shown. SetMemoryCardStatusBits turns a dictionary
 * of status bits into a bulleted status text, a protection display and the buttons' enabled
 * states. It also stores cardIsProtected, which the protection button's click handler later reads
 * to choose between setting and removing protection. Each click handler passes a command name to
 * the presenter's PerformTaskOnClick, and DestroyLayout unregisters the links before the base
 * teardown.
 */
namespace Servo4.SketchViews.CodedViews.SIMCard
{
    using GUILibraryInterfaces.DialogBox;
    using GUILibraryInterfaces.UIPresenter;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using System;
    using System.Collections.Generic;
    using Servo4UIMessagesLibrary.UISpecificMessages;
    using System.Text;

    /// <summary>
    /// Object representing the Coded View.
    /// </summary>
    public partial class SIMCardPanel : PSDialogBoxGeneric
    {
        #region Methods

        /// <summary>
        /// Initializes additional components of the control.
        /// </summary>
        /// <param name="context"></param>
        public override void BuildLayout(string context)
        {
            // The base layout is built first, so the controls exist before InitializeControls
            // links them or changes their text and state.
            base.BuildLayout(context);
            // Initialize the UI components of this class
            this.InitializeControls();
        }

        /// <summary>
        /// Releases all the resources used by this control.
        /// </summary>
        public override void DestroyLayout()
        {
            // Links are unregistered before the base teardown, mirroring RegisterLinks in
            // InitializeControls.
            if (hmiPresenter != null)
            {
                hmiPresenter.UnregisterLinks();
            }

            base.DestroyLayout();
        }

        /// <summary>
        /// Initializes controls
        /// </summary>
        private void InitializeControls()
        {
            // Links are registered only when the PM reports SIM card support, so an unsupported PM
            // never gets presenter links for this panel.
            if (this.CheckPMSupportsSimCard())
            {
                if (hmiPresenter != null)
                {
                    hmiPresenter.RegisterLinks();
                }
            }
            else
            {
                this.disableAllControls = true;
                // Disabling this container also disables every control inside it: the copy group,
                // and the child splitter holding the protection and format groups. The status
                // group sits in the outer splitter's second panel, so it stays enabled and
                // readable.
                SIMCardMainSplitterContainer.Enabled = !this.disableAllControls;
                this.btnProtection.Text = Properties.Resources.SIMCARD_SET_PROTECTION_Text;

                // Each status entry starts with a line break and a bullet, the same format
                // SetMemoryCardStatusBits uses, so the label text begins with an empty line.
                StringBuilder memoryCardControlsStatusText = new StringBuilder();
                memoryCardControlsStatusText.Append(Environment.NewLine);
                memoryCardControlsStatusText.Append("• " + Properties.Resources.SIMCARD_NOT_SUPPORTED_PM_Text);
                this.lblMemoryCardStatus.Text = memoryCardControlsStatusText.ToString();
            }
        }

        /// <summary>
        /// This method makes sure that all the controls are
        /// in initial enabled states. 
        /// </summary>
        private void InitializeControlEnabledStatus()
        {
            // With no presenter there is nothing to query, and the controls keep their current
            // states.
            if (hmiPresenter == null)
            {
                return;
            }

            // Get memory card status bits from the device;
            // populate the local instance.
            object memoryCardStatusBits = hmiPresenter.GetMemoryCardStatusBits();
            // A null result leaves the display untouched. Any other value must be a
            // Dictionary<MemoryCardStatusBits, bool>, or the cast below throws
            // InvalidCastException.
            if (memoryCardStatusBits == null)
            {
                return;
            }

            this.SetMemoryCardStatusBits((Dictionary<MemoryCardStatusBits, bool>)memoryCardStatusBits);
        }

        /// <summary>
        /// Checks whether the PM Supports Sim Card feature.
        /// </summary>
        /// <returns></returns>
        private bool CheckPMSupportsSimCard()
        {
            // Defaults to false, so a missing presenter counts as no SIM card support.
            Boolean pmSupportsSimCard = false;

            if (hmiPresenter != null)
            {
                pmSupportsSimCard = hmiPresenter.CheckPMSupportsSimCard();
            }

            return pmSupportsSimCard;
        }

        /// <summary>
        /// Event handler when "Copy Data" button upon click.
        /// </summary>
        /// <param name="sender">source of event.</param>
        /// <param name="e">Eventargs.</param>
        private void BtnCopyFromCardToDevice_Click(object sender, EventArgs e)
        {
            if (hmiPresenter == null)
            {
                return;
            }

            // The button's Name set in InitializeComponent serves as the command key for the
            // presenter.
            hmiPresenter.PerformTaskOnClick(BtnCopyFromCardToDevice.Name);
        }
        
        /// <summary>
        /// Event Handler when "Copy device to Memory Card" button is clicked. 
        /// </summary>
        /// <param name="sender">source of event.</param>
        /// <param name="e">Eventargs.</param>
        private void BtnCopyFromDeviceToCard_Click(object sender, EventArgs e)
        {
            if (hmiPresenter == null)
            {
                return;
            }

            hmiPresenter.PerformTaskOnClick(BtnCopyFromDeviceToCard.Name);
        }
        
        /// <summary>
        /// Event Handler when "Ignore Memory Card" button is clicked. 
        /// </summary>
        /// <param name="sender">source of event.</param>
        /// <param name="e">Eventargs.</param>
        private void BtnIgnoreCard_Click(object sender, EventArgs e)
        {
            if (hmiPresenter == null)
            {
                return;
            }

            hmiPresenter.PerformTaskOnClick(BtnIgnoreCard.Name);
        }

        /// <summary>
        /// Event Handler when "SetProtection" button is clicked. 
        /// </summary>
        /// <param name="sender">source of event.</param>
        /// <param name="e">Eventargs.</param>
        private void btnProtection_Click(object sender, EventArgs e)
        {
            if (hmiPresenter == null)
            {
                return;
            }

            // The command comes from cardIsProtected as last stored by SetMemoryCardStatusBits,
            // not from the button's text. Before the first status update the flag is false, so a
            // click requests setting protection.
            String protectionCommand = cardIsProtected ? "BtnRemoveProtection" : "btnSetWriteProtection";
            hmiPresenter.PerformTaskOnClick(protectionCommand);
        }

        /// <summary>
        /// Event Handler when "FormattCard" button is clicked. 
        /// </summary>
        /// <param name="sender">source of event.</param>
        /// <param name="e">Eventargs.</param>
        private void btnFormattCard_Click(object sender, EventArgs e)
        {
            if (hmiPresenter == null)
            {
                return;
            }

            hmiPresenter.PerformTaskOnClick(btnFormattCard.Name);
        }

        /// <summary>
        /// This method updates the GUI with the highlighted Memory Card Bits.
        /// </summary>
        /// <param name="memoryCardBitStates">Contains Memory Card Bits with bit state true/false.</param>
        internal void SetMemoryCardStatusBits(Dictionary<MemoryCardStatusBits, bool> memoryCardBitStates)
        {
            // This is reset on every call, even when the dictionary is null. In that case the
            // field changes but no control is updated.
            this.disableAllControls = false;

            Boolean disableProtectionButton = false;

            Boolean disableFormattCardButton = false;

            Boolean noSimCard = false;
            Boolean configurationIdentical = true;
            StringBuilder memoryCardControlsStatusText = new StringBuilder();

            // The dictionary indexer is used for each bit from 0 to 12, so the dictionary must
            // hold all of these keys or KeyNotFoundException is thrown.
            if (memoryCardBitStates != null)
            {
                // The card counts as absent when this entry is false. That also marks noSimCard,
                // which later clears the protection display and suppresses the
                // configuration-identical line.
                if (!memoryCardBitStates[MemoryCardStatusBits.Bit0_NoCardPresent])
                {
                    memoryCardControlsStatusText.Append(Environment.NewLine);
                    memoryCardControlsStatusText.Append("• " + Properties.Resources.SIMCARD_STATUS_BIT0_Text);
                    this.disableAllControls = true;
                    noSimCard = true;
                }

                // An unsupported card disables all actions but still leaves noSimCard false, so
                // the protection display and the configuration-identical line are still shown.
                if (memoryCardBitStates[MemoryCardStatusBits.Bit1_UnsupportedCard])
                {
                    memoryCardControlsStatusText.Append(Environment.NewLine);
                    memoryCardControlsStatusText.Append("• " + Properties.Resources.SIMCARD_STATUS_BIT1_Text);
                    this.disableAllControls = true;
                }

                // An incompatible card is handled like a missing card: everything is disabled and
                // the protection display is cleared.
                if (memoryCardBitStates[MemoryCardStatusBits.Bit3_IncompatibleCard])
                {
                    memoryCardControlsStatusText.Append(Environment.NewLine);
                    memoryCardControlsStatusText.Append("• " + Properties.Resources.SIMCARD_STATUS_BIT3_Text);
                    this.disableAllControls = true;
                    noSimCard = true;
                }

                // Write protection
                this.cardIsProtected = memoryCardBitStates[MemoryCardStatusBits.Bit2_WriteProtected];
                // Protection only adds a status line here. It does not disable all controls; it
                // only blocks formatting further below.
                if (this.cardIsProtected)
                {
                    memoryCardControlsStatusText.Append(Environment.NewLine);
                    memoryCardControlsStatusText.Append("• " + Properties.Resources.SIMCARD_WRITE_PROTECTION_Text);
                }

                // These flags are applied to the copy buttons only when no bit has disabled all
                // controls.
                this.disableCopyFromCardToDeviceButton = !memoryCardBitStates[MemoryCardStatusBits.Bit4_EnableCopyFromCardToDevice];
                this.disableCopyFromDeviceToCardButton = !memoryCardBitStates[MemoryCardStatusBits.Bit5_EnableCopyFromDeviceToCard];

                if (memoryCardBitStates[MemoryCardStatusBits.Bit6_UnableToWriteCardWasWriteProtected])
                {
                    memoryCardControlsStatusText.Append(Environment.NewLine);
                    memoryCardControlsStatusText.Append("• " + Properties.Resources.SIMCARD_STATUS_BIT6_Text);
                    this.disableAllControls = true;
                }

                if (memoryCardBitStates[MemoryCardStatusBits.Bit7_UnableToWriteCardWasFull])
                {
                    memoryCardControlsStatusText.Append(Environment.NewLine);
                    memoryCardControlsStatusText.Append("• " + Properties.Resources.SIMCARD_STATUS_BIT7_Text);
                }

                if (memoryCardBitStates[MemoryCardStatusBits.Bit8_CardInformationIncomplete])
                {
                    memoryCardControlsStatusText.Append(Environment.NewLine);
                    memoryCardControlsStatusText.Append("• " + Properties.Resources.SIMCARD_STATUS_BIT8_Text);
                }
                // Invalid card information blocks both the protection and format buttons but
                // leaves the copy buttons to bits 4 and 5.
                if (memoryCardBitStates[MemoryCardStatusBits.Bit9_CardInformationInvalid])
                {
                    memoryCardControlsStatusText.Append(Environment.NewLine);
                    memoryCardControlsStatusText.Append("• " + Properties.Resources.SIMCARD_STATUS_BIT9_Text);
                    disableProtectionButton = true;
                    disableFormattCardButton = true;
                }

                if (memoryCardBitStates[MemoryCardStatusBits.Bit10_CardFormattingStart])
                {
                    memoryCardControlsStatusText.Append(Environment.NewLine);
                    memoryCardControlsStatusText.Append("• " + Properties.Resources.SIMCARD_STATUS_BIT10_Text);
                }

                if (memoryCardBitStates[MemoryCardStatusBits.Bit11_CardInstallationInterrupted])
                {
                    memoryCardControlsStatusText.Append(Environment.NewLine);
                    memoryCardControlsStatusText.Append("• " + Properties.Resources.SIMCARD_STATUS_BIT11_Text);
                    this.disableAllControls = true;
                }
                
                if (memoryCardBitStates[MemoryCardStatusBits.Bit12_ConfigurationIdentical]) // Inverted Logic
                {
                    // A true bit means the configurations differ, so this flag drops to false and
                    // the "identical" line below is skipped.
                    configurationIdentical = false;
                    memoryCardControlsStatusText.Append(Environment.NewLine);
                    memoryCardControlsStatusText.Append("• " + Properties.Resources.SIMCARD_STATUS_BIT12_Text);
                }

                // Worked example: a card present (bit 0 true) with bit 2 true, bit 4 true, and
                // bits 5 and 12 false gives two lines, write protection and configuration
                // identical. No bit sets disableAllControls, so copy-from-card is enabled,
                // copy-to-card is disabled, protection stays enabled showing the remove text, and
                // format is disabled because the card is protected.
                if ((!noSimCard) && configurationIdentical)
                {
                    memoryCardControlsStatusText.Append(Environment.NewLine);
                    memoryCardControlsStatusText.Append("• " + Properties.Resources.SIMCARD_STATUS_BIT12_Configuration_Identical_Text);
                }

                // The label text is replaced on each call, so lines from an earlier status never
                // carry over.
                this.lblMemoryCardStatus.Text = memoryCardControlsStatusText.ToString();

                //Update the memory card write protection status
                if (this.cardIsProtected)
                {
                    this.btnProtection.Text = Properties.Resources.SIMCARD_REMOVE_PROTECTION_Text;
                    this.lblWriteProtectionStatus.Text = Properties.Resources.SIMCARD_WRITE_PROTECTION_Text;
                    this.picBoxWriteProtection.Image = Properties.Resources.LockImg;
                }
                else
                {
                    this.btnProtection.Text = Properties.Resources.SIMCARD_SET_PROTECTION_Text;
                    this.lblWriteProtectionStatus.Text = Properties.Resources.SIMCARD_NOT_WRITE_PROTECTION_Text;
                    this.picBoxWriteProtection.Image = Properties.Resources.UnlockImg;
                }

                // This runs after the protection branch, so for a missing or incompatible card it
                // overrides the protection text and lock image with empty values.
                if (noSimCard)
                {
                    this.lblWriteProtectionStatus.Text = string.Empty;
                    this.picBoxWriteProtection.Image = null;
                }
                
                // Disabling the container greys out every action at once. The individual Enabled
                // flags below are left as they were, and take effect again once a later call
                // enables the container.
                this.SIMCardMainSplitterContainer.Enabled = !this.disableAllControls;

                if (!this.disableAllControls)
                {
                    this.BtnCopyFromCardToDevice.Enabled = !(this.disableCopyFromCardToDeviceButton);
                    this.BtnCopyFromDeviceToCard.Enabled = !(this.disableCopyFromDeviceToCardButton);
                    this.btnProtection.Enabled = !(disableProtectionButton);
                    // Formatting needs both an unprotected card and valid card information (bit 9
                    // false); the protection button needs only the latter.
                    this.btnFormattCard.Enabled = (!this.cardIsProtected && (!disableFormattCardButton));
                }
            }
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed;
        /// otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Only the designer's components container is disposed here; the rest of the teardown
            // is left to the base class.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Method to initialize all the components
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SIMCardPanel));
            this.SIMCardChildSplitterContainer = new System.Windows.Forms.SplitContainer();
            this.GrpWriteProtection = new System.Windows.Forms.GroupBox();
            this.btnProtection = new Syncfusion.Windows.Forms.ButtonAdv();
            this.label1 = new System.Windows.Forms.Label();
            this.lblWriteProtectionStatus = new System.Windows.Forms.Label();
            this.picBoxWriteProtection = new System.Windows.Forms.PictureBox();
            this.shapeContainer1 = new Microsoft.VisualBasic.PowerPacks.ShapeContainer();
            this.lineShape1 = new Microsoft.VisualBasic.PowerPacks.LineShape();
            this.grpFormattSimCard = new System.Windows.Forms.GroupBox();
            this.btnFormattCard = new Syncfusion.Windows.Forms.ButtonAdv();
            this.SIMCardMainSplitterContainer = new System.Windows.Forms.SplitContainer();
            this.GrpCopyData = new System.Windows.Forms.GroupBox();
            this.BtnCopyFromCardToDevice = new Syncfusion.Windows.Forms.ButtonAdv();
            this.BtnIgnoreCard = new Syncfusion.Windows.Forms.ButtonAdv();
            this.BtnCopyFromDeviceToCard = new Syncfusion.Windows.Forms.ButtonAdv();
            this.lblMemoryCardStatus = new System.Windows.Forms.Label();
            this.SIMCardOuterSplitterPanel = new System.Windows.Forms.SplitContainer();
            this.GrpMemoryCardStatus = new System.Windows.Forms.GroupBox();
            this.MyNameSpace = new System.Windows.Forms.Label();
            this.SIMCardChildSplitterContainer.Panel1.SuspendLayout();
            this.SIMCardChildSplitterContainer.Panel2.SuspendLayout();
            this.SIMCardChildSplitterContainer.SuspendLayout();
            this.GrpWriteProtection.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picBoxWriteProtection)).BeginInit();
            this.grpFormattSimCard.SuspendLayout();
            this.SIMCardMainSplitterContainer.Panel1.SuspendLayout();
            this.SIMCardMainSplitterContainer.Panel2.SuspendLayout();
            this.SIMCardMainSplitterContainer.SuspendLayout();
            this.GrpCopyData.SuspendLayout();
            this.SIMCardOuterSplitterPanel.Panel1.SuspendLayout();
            this.SIMCardOuterSplitterPanel.Panel2.SuspendLayout();
            this.SIMCardOuterSplitterPanel.SuspendLayout();
            this.GrpMemoryCardStatus.SuspendLayout();
            this.SuspendLayout();
            // 
            // SIMCardChildSplitterContainer
            // 
            this.SIMCardChildSplitterContainer.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.SIMCardChildSplitterContainer, "SIMCardChildSplitterContainer");
            this.SIMCardChildSplitterContainer.Name = "SIMCardChildSplitterContainer";
            this.SIMCardChildSplitterContainer.Panel1.Controls.Add(this.GrpWriteProtection);
            this.SIMCardChildSplitterContainer.Panel2.Controls.Add(this.grpFormattSimCard);
            // 
            // GrpWriteProtection
            // 
            this.GrpWriteProtection.Controls.Add(this.btnProtection);
            this.GrpWriteProtection.Controls.Add(this.label1);
            this.GrpWriteProtection.Controls.Add(this.lblWriteProtectionStatus);
            this.GrpWriteProtection.Controls.Add(this.picBoxWriteProtection);
            this.GrpWriteProtection.Controls.Add(this.shapeContainer1);
            resources.ApplyResources(this.GrpWriteProtection, "GrpWriteProtection");
            this.GrpWriteProtection.ForeColor = System.Drawing.Color.SteelBlue;
            this.GrpWriteProtection.Name = "GrpWriteProtection";
            this.GrpWriteProtection.TabStop = false;
            // 
            // btnProtection
            // 
            this.btnProtection.Appearance = Syncfusion.Windows.Forms.ButtonAppearance.Office2003;
            this.btnProtection.BorderStyleAdv = Syncfusion.Windows.Forms.ButtonAdvBorderStyle.FlatThin;
            resources.ApplyResources(this.btnProtection, "btnProtection");
            this.btnProtection.ForeColor = System.Drawing.SystemColors.ControlText;
            this.btnProtection.Name = "btnProtection";
            this.btnProtection.UseVisualStyle = true;
            this.btnProtection.UseVisualStyleBackColor = false;
            this.btnProtection.Click += new System.EventHandler(this.btnProtection_Click);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.ForeColor = System.Drawing.Color.SteelBlue;
            this.label1.Name = "label1";
            // 
            // lblWriteProtectionStatus
            // 
            resources.ApplyResources(this.lblWriteProtectionStatus, "lblWriteProtectionStatus");
            this.lblWriteProtectionStatus.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblWriteProtectionStatus.Name = "lblWriteProtectionStatus";
            // 
            // picBoxWriteProtection
            // 
            resources.ApplyResources(this.picBoxWriteProtection, "picBoxWriteProtection");
            this.picBoxWriteProtection.Name = "picBoxWriteProtection";
            this.picBoxWriteProtection.TabStop = false;
            // 
            // shapeContainer1
            // 
            resources.ApplyResources(this.shapeContainer1, "shapeContainer1");
            this.shapeContainer1.Name = "shapeContainer1";
            this.shapeContainer1.Shapes.AddRange(new Microsoft.VisualBasic.PowerPacks.Shape[] {
            this.lineShape1});
            this.shapeContainer1.TabStop = false;
            // 
            // lineShape1
            // 
            this.lineShape1.Name = "lineShape1";
            resources.ApplyResources(this.lineShape1, "lineShape1");
            // 
            // grpFormattSimCard
            // 
            this.grpFormattSimCard.Controls.Add(this.btnFormattCard);
            resources.ApplyResources(this.grpFormattSimCard, "grpFormattSimCard");
            this.grpFormattSimCard.ForeColor = System.Drawing.Color.SteelBlue;
            this.grpFormattSimCard.Name = "grpFormattSimCard";
            this.grpFormattSimCard.TabStop = false;
            // 
            // btnFormattCard
            // 
            this.btnFormattCard.Appearance = Syncfusion.Windows.Forms.ButtonAppearance.Office2003;
            this.btnFormattCard.BorderStyleAdv = Syncfusion.Windows.Forms.ButtonAdvBorderStyle.FlatThin;
            resources.ApplyResources(this.btnFormattCard, "btnFormattCard");
            this.btnFormattCard.ForeColor = System.Drawing.SystemColors.ControlText;
            this.btnFormattCard.Name = "btnFormattCard";
            this.btnFormattCard.UseVisualStyle = true;
            this.btnFormattCard.UseVisualStyleBackColor = false;
            this.btnFormattCard.Click += new System.EventHandler(this.btnFormattCard_Click);
            // 
            // SIMCardMainSplitterContainer
            // 
            resources.ApplyResources(this.SIMCardMainSplitterContainer, "SIMCardMainSplitterContainer");
            this.SIMCardMainSplitterContainer.Name = "SIMCardMainSplitterContainer";
            this.SIMCardMainSplitterContainer.Panel1.Controls.Add(this.GrpCopyData);
            this.SIMCardMainSplitterContainer.Panel2.Controls.Add(this.SIMCardChildSplitterContainer);
            // 
            // GrpCopyData
            // 
            this.GrpCopyData.Controls.Add(this.BtnCopyFromCardToDevice);
            this.GrpCopyData.Controls.Add(this.BtnIgnoreCard);
            this.GrpCopyData.Controls.Add(this.BtnCopyFromDeviceToCard);
            resources.ApplyResources(this.GrpCopyData, "GrpCopyData");
            this.GrpCopyData.ForeColor = System.Drawing.Color.SteelBlue;
            this.GrpCopyData.Name = "GrpCopyData";
            this.GrpCopyData.TabStop = false;
            // 
            // BtnCopyFromCardToDevice
            // 
            this.BtnCopyFromCardToDevice.Appearance = Syncfusion.Windows.Forms.ButtonAppearance.Office2003;
            this.BtnCopyFromCardToDevice.BorderStyleAdv = Syncfusion.Windows.Forms.ButtonAdvBorderStyle.FlatThin;
            resources.ApplyResources(this.BtnCopyFromCardToDevice, "BtnCopyFromCardToDevice");
            this.BtnCopyFromCardToDevice.ForeColor = System.Drawing.SystemColors.ControlText;
            this.BtnCopyFromCardToDevice.Name = "BtnCopyFromCardToDevice";
            this.BtnCopyFromCardToDevice.UseVisualStyle = true;
            this.BtnCopyFromCardToDevice.Click += new System.EventHandler(this.BtnCopyFromCardToDevice_Click);
            // 
            // BtnIgnoreCard
            // 
            this.BtnIgnoreCard.Appearance = Syncfusion.Windows.Forms.ButtonAppearance.Office2003;
            this.BtnIgnoreCard.BorderStyleAdv = Syncfusion.Windows.Forms.ButtonAdvBorderStyle.FlatThin;
            resources.ApplyResources(this.BtnIgnoreCard, "BtnIgnoreCard");
            this.BtnIgnoreCard.ForeColor = System.Drawing.SystemColors.ControlText;
            this.BtnIgnoreCard.Name = "BtnIgnoreCard";
            this.BtnIgnoreCard.UseVisualStyle = true;
            this.BtnIgnoreCard.UseVisualStyleBackColor = false;
            this.BtnIgnoreCard.Click += new System.EventHandler(this.BtnIgnoreCard_Click);
            // 
            // BtnCopyFromDeviceToCard
            // 
            this.BtnCopyFromDeviceToCard.Appearance = Syncfusion.Windows.Forms.ButtonAppearance.Office2003;
            this.BtnCopyFromDeviceToCard.BorderStyleAdv = Syncfusion.Windows.Forms.ButtonAdvBorderStyle.FlatThin;
            resources.ApplyResources(this.BtnCopyFromDeviceToCard, "BtnCopyFromDeviceToCard");
            this.BtnCopyFromDeviceToCard.ForeColor = System.Drawing.SystemColors.ControlText;
            this.BtnCopyFromDeviceToCard.Name = "BtnCopyFromDeviceToCard";
            this.BtnCopyFromDeviceToCard.UseVisualStyle = true;
            this.BtnCopyFromDeviceToCard.UseVisualStyleBackColor = false;
            this.BtnCopyFromDeviceToCard.Click += new System.EventHandler(this.BtnCopyFromDeviceToCard_Click);
            // 
            // lblMemoryCardStatus
            // 
            resources.ApplyResources(this.lblMemoryCardStatus, "lblMemoryCardStatus");
            this.lblMemoryCardStatus.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblMemoryCardStatus.Name = "lblMemoryCardStatus";
            // 
            // SIMCardOuterSplitterPanel
            // 
            this.SIMCardOuterSplitterPanel.AccessibleRole = System.Windows.Forms.AccessibleRole.None;
            resources.ApplyResources(this.SIMCardOuterSplitterPanel, "SIMCardOuterSplitterPanel");
            this.SIMCardOuterSplitterPanel.Name = "SIMCardOuterSplitterPanel";
            // 
            // SIMCardOuterSplitterPanel.Panel1
            // 
            this.SIMCardOuterSplitterPanel.Panel1.Controls.Add(this.SIMCardMainSplitterContainer);
            // 
            // SIMCardOuterSplitterPanel.Panel2
            // 
            this.SIMCardOuterSplitterPanel.Panel2.Controls.Add(this.GrpMemoryCardStatus);
            // 
            // GrpMemoryCardStatus
            // 
            this.GrpMemoryCardStatus.Controls.Add(this.lblMemoryCardStatus);
            resources.ApplyResources(this.GrpMemoryCardStatus, "GrpMemoryCardStatus");
            this.GrpMemoryCardStatus.ForeColor = System.Drawing.Color.SteelBlue;
            this.GrpMemoryCardStatus.Name = "GrpMemoryCardStatus";
            this.GrpMemoryCardStatus.TabStop = false;
            // 
            // MyNameSpace
            // 
            resources.ApplyResources(this.MyNameSpace, "MyNameSpace");
            this.MyNameSpace.Name = "MyNameSpace";
            this.MyNameSpace.Tag = "";
            // 
            // SIMCardPanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.MyNameSpace);
            this.Controls.Add(this.SIMCardOuterSplitterPanel);
            this.Name = "SIMCardPanel";
            this.PSBackColor.AttributeName = "";
            this.PSBackColor.AttributeType = "";
            this.PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.Set;
            this.PSVisible.AttributeName = "";
            this.PSVisible.AttributeType = "";
            this.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.Set;
            this.PSWidgetIdentifer.AttributeName = "";
            this.PSWidgetIdentifer.AttributeType = "";
            this.PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.Set;
            this.SIMCardChildSplitterContainer.Panel1.ResumeLayout(false);
            this.SIMCardChildSplitterContainer.Panel2.ResumeLayout(false);
            this.SIMCardChildSplitterContainer.ResumeLayout(false);
            this.GrpWriteProtection.ResumeLayout(false);
            this.GrpWriteProtection.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picBoxWriteProtection)).EndInit();
            this.grpFormattSimCard.ResumeLayout(false);
            this.SIMCardMainSplitterContainer.Panel1.ResumeLayout(false);
            this.SIMCardMainSplitterContainer.Panel2.ResumeLayout(false);
            this.SIMCardMainSplitterContainer.ResumeLayout(false);
            this.GrpCopyData.ResumeLayout(false);
            this.SIMCardOuterSplitterPanel.Panel1.ResumeLayout(false);
            this.SIMCardOuterSplitterPanel.Panel2.ResumeLayout(false);
            this.SIMCardOuterSplitterPanel.ResumeLayout(false);
            this.GrpMemoryCardStatus.ResumeLayout(false);
            this.GrpMemoryCardStatus.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
