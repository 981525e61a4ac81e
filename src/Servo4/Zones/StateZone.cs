using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using static GUILibraryInterfaces.Common.PropertyModel;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using Servo4.Properties;
using Servo4CommandServices;
using Servo4CommandServices.Constants;
using Servo4Debug;
using Servo4GraphicControls.SegmentDisplay;

namespace Servo4.Zones
{
    /// <summary>
    ///     StateZone
    ///     Zone of commands used to know state and perform reset
    /// </summary>
    public partial class StateZone : CommandZone
    {
        #region Private members

        private IAttribute driveComAttribute;
        private bool enableResetButton;
        private IAttribute alarmAttribute;
        private IAttribute segmentDisplay1324Attribute;
        private IAttribute segmentDisplay5Attribute;

        #endregion Private members

        #region Constructor

        /// <summary>
        ///     Constructor
        /// </summary>
        public StateZone()
        {
            InitializeComponent();
        }

        #endregion Constructor

        #region Public methods

        /// <summary>
        ///     This method is used to release resources used by the instance
        ///     This method MUST be called before release reference on the instance
        /// </summary>
        /// <remarks>
        ///     WARNING: this method MUST be implemented to handle subscriptions and prevent memory leak
        /// </remarks>
        public override void Destroy()
        {
            // Unsubscribe events
            if(driveComAttribute != null)
            {
                // Unsubscribe before dropping the reference; otherwise the attribute's handler
                // list keeps this zone reachable and it keeps reacting to DRIVECOM after Destroy.
                driveComAttribute.ValueChanged -= driveComAttribute_ValueChanged;
                driveComAttribute = null;
            }

            // alarmAttribute is only written from resetButton_Click and has no subscription, so
            // dropping the reference is enough.
            alarmAttribute = null;

            if (segmentDisplay1324Attribute != null)
            {
                // Both segment display attributes share one handler, so each must be detached on
                // its own.
                segmentDisplay1324Attribute.ValueChanged -= segmentDisplayAttribute_ValueChanged;
                segmentDisplay1324Attribute = null;
            }

            if (segmentDisplay5Attribute != null)
            {
                segmentDisplay5Attribute.ValueChanged -= segmentDisplayAttribute_ValueChanged;
                segmentDisplay5Attribute = null;
            }

            // base call
            base.Destroy();
        }

        /// <summary>
        ///     Method that initialize the instance after its creation.
        ///     The minimum interface to use a CommandZone is:
        ///     a CommandManager, a configuration.
        ///     It instantiates CommandZone using their child classes that describes
        ///     the configuration elements to put where
        /// </summary>
        /// <param name="zoneConf">Zone configuration</param>
        /// <param name="cmdPanel">command panel</param>
        /// <param name="cmdManager">command manager</param>
        /// <remarks>
        ///     WARNING: this method MUST be implemented to initialize the instance from its configuration
        /// </remarks>
        public override void InitializeFromConf(IConfiguration zoneConf, ICommandPanel cmdPanel, ICommandManager cmdManager)
        {
            base.InitializeFromConf(zoneConf, cmdPanel, cmdManager);

            alarmAttribute = commandManager.DriveDevicePM.GetAttribute("MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_P0_01|ATB#Value");
            driveComAttribute = commandManager.DriveDevicePM.GetAttribute("MDL#DeviceParameters|CFG#Main|CFG#States|PRM#DRIVECOM|ATB#Value");

            // Unlike the segment display attributes, this one is dereferenced without a null
            // check, so the DRIVECOM path must resolve or initialization throws.
            driveComAttribute.ValueChanged += driveComAttribute_ValueChanged;

            segmentDisplay1324Attribute = commandManager.DriveDevicePM.GetAttribute("MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_P10_01|ATB#Value");

            // The segment display attributes are optional; the display only updates when both
            // resolve.
            if (segmentDisplay1324Attribute != null)
            {
                segmentDisplay1324Attribute.ValueChanged += segmentDisplayAttribute_ValueChanged;
            }

            segmentDisplay5Attribute = commandManager.DriveDevicePM.GetAttribute("MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_P10_02|ATB#Value");

            if (segmentDisplay5Attribute != null)
            {
                segmentDisplay5Attribute.ValueChanged += segmentDisplayAttribute_ValueChanged;
                // One initial paint is enough here because the handler reads both attributes, not
                // just the one passed in.
                segmentDisplayAttribute_ValueChanged(this, segmentDisplay5Attribute);
            }

            // Primes the reset button text, image and enable flag without waiting for the first
            // DRIVECOM change.
            driveComAttribute_ValueChanged(this, driveComAttribute);
            UpdateHMI();
        }

        #endregion Public methods

        private void segmentDisplayAttribute_ValueChanged(object sender, IAttribute attribute)
        {
            if (segmentDisplay1324Attribute != null && segmentDisplay5Attribute != null)
            {
                // The (uint) unboxing requires each attribute to hold a boxed uint; any other
                // boxed type throws InvalidCastException. The P10_01 value is passed first, then
                // P10_02.
                sevenSegmentArray.Value = convertDisplayValuesToSegments(new[] { (uint)segmentDisplay1324Attribute.AsObject(), (uint)segmentDisplay5Attribute.AsObject() });
            }
        }

        /// <summary>
        /// One segment pattern per digit: P10_01 holds digits 1 to 4, one byte each from its high
        /// byte down, and the low byte of P10_02 holds digit 5.
        /// </summary>
        private static int[] convertDisplayValuesToSegments(uint[] values)
        {
            return new[] { (int)(values[0] >> 24) & 0xFF, (int)(values[0] >> 16) & 0xFF, (int)(values[0] >> 8) & 0xFF, (int)values[0] & 0xFF, (int)values[1] & 0xFF };
        }

        /// <summary>
        /// Both state and synchronization changes feed into the reset button's enabled state, so
        /// both notifications refresh it.
        /// </summary>
        protected override void NotifyCurrentStateChanged(COMMAND_STATES newState)
        {
            base.NotifyCurrentStateChanged(newState);
            UpdateHMI();
        }

        protected override void NotifySynchronizedStateChanged(bool newSynchronized)
        {
            base.NotifySynchronizedStateChanged(newSynchronized);
            UpdateHMI();
        }

        private void UpdateHMI()
        {
            // Reset is usable only while synchronized, in a controlled state, and after at least
            // one DRIVECOM update.
            EnableControl(resetButton, nowSynchronized && CurrentStateIsControlled && (enableResetButton));
        }

        /// <summary>
        ///     Refresh the reset button text and image and allow its use
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="attribute">DRIVECOM</param>
        private void driveComAttribute_ValueChanged(object sender, IAttribute attribute)
        {
            // Text and image are reapplied on every DRIVECOM change.
            ChangeText(resetButton, Resources.FaultReset_Text);
            ChangeButtonImage(resetButton, Resources.FaultReset_img);

            enableResetButton = true;
            UpdateHMI();
        }

        /// <summary>
        ///     Apply the value ZERO (0) to the alarms register of the drive
        /// </summary>
        /// <param name="sender">control</param>
        /// <param name="e">event's arguments</param>
        private void resetButton_Click(object sender, EventArgs e)
        {
            //Fault reset action
            if (commandManager.DownloadOnlyValue(alarmAttribute, 0))
            {
                // Only the outcome is logged; the button state does not change on success or
                // failure.
                DebugOutput.WriteDebug("Servo4.Zones.StateZone.resetButton_Click : written in the drive");
            }
            else
            {
                DebugOutput.WriteError("Servo4.Zones.StateZone.resetButton_Click : can't be written in the drive");
            }
        }

        #region Designer

        private IContainer components;
        private TableLayoutPanel buttonsLayout;
        private Button resetButton;
        private SevenSegmentArray sevenSegmentArray;

        /// <summary>
        ///     Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Row 0 holds the segment display and row 1 the reset button, each taking half the height.
        /// </summary>
        private void InitializeComponent()
        {
            buttonsLayout = new TableLayoutPanel();
            resetButton = new Button();
            sevenSegmentArray = new SevenSegmentArray();
            mainArea.SuspendLayout();
            buttonsLayout.SuspendLayout();
            SuspendLayout();
            //
            // mainArea
            //
            mainArea.Controls.Add(buttonsLayout);
            //
            // buttonsLayout
            //
            buttonsLayout.ColumnCount = 1;
            buttonsLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            buttonsLayout.Controls.Add(resetButton, 0, 1);
            buttonsLayout.Controls.Add(sevenSegmentArray, 0, 0);
            buttonsLayout.Dock = DockStyle.Fill;
            buttonsLayout.Location = new Point(3, 16);
            buttonsLayout.Name = "buttonsLayout";
            buttonsLayout.RowCount = 2;
            buttonsLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            buttonsLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            buttonsLayout.Size = new Size(365, 298);
            buttonsLayout.TabIndex = 2;
            //
            // resetButton
            //
            buttonsLayout.SetColumnSpan(resetButton, 2);
            resetButton.Dock = DockStyle.Fill;
            resetButton.Location = new Point(5, 154);
            resetButton.Margin = new Padding(5);
            resetButton.Name = "resetButton";
            resetButton.Size = new Size(355, 139);
            resetButton.TabIndex = 9;
            resetButton.Tag = "ATB#Label0";
            resetButton.Text = "Fault Reset";
            resetButton.TextImageRelation = TextImageRelation.ImageBeforeText;
            resetButton.UseVisualStyleBackColor = true;
            resetButton.Click += resetButton_Click;
            //
            // sevenSegmentArray
            //
            sevenSegmentArray.Anchor = AnchorStyles.None;
            sevenSegmentArray.ArrayCount = 5;
            sevenSegmentArray.ColorBackground = Color.FromArgb(64, 64, 64);
            sevenSegmentArray.ColorDark = Color.DimGray;
            sevenSegmentArray.ColorLight = Color.SpringGreen;
            sevenSegmentArray.ElementPadding = new Padding(4);
            sevenSegmentArray.ElementWidth = 10;
            sevenSegmentArray.ItalicFactor = 0F;
            sevenSegmentArray.Location = new Point(132, 62);
            sevenSegmentArray.Name = "sevenSegmentArray";
            sevenSegmentArray.Size = new Size(100, 25);
            sevenSegmentArray.TabIndex = 10;
            sevenSegmentArray.TabStop = false;
            //
            // StateZone
            //
            AutoScaleDimensions = new SizeF(6F, 13F);
            Name = "StateZone";
            PSBackColor.AttributeName = "";
            PSBackColor.AttributeType = "";
            PSBackColor.Operation = default(OperationValue);
            PSVisible.AttributeName = "";
            PSVisible.AttributeType = "";
            PSVisible.Operation = default(OperationValue);
            PSWidgetIdentifer.AttributeName = "";
            PSWidgetIdentifer.AttributeType = "";
            PSWidgetIdentifer.Operation = default(OperationValue);
            mainArea.ResumeLayout(false);
            buttonsLayout.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion Designer
    }
}
