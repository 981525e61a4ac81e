using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ArchitectureLayer.Services;
using static GUILibraryInterfaces.Common.PropertyModel;
using ParametersManager.Valorizations.Configurations;
using Servo4CommandServices;
using Servo4CommandServices.Constants;

namespace Servo4.Zones
{
    /// <summary>
    ///     AccessZone
    ///     Zone of commands used to grab/release control on drive
    /// </summary>
    public class AccessZone : CommandZone, IAsynchronousServiceLauncher
    {
        #region Constructor

        /// <summary>
        ///     Constructor
        /// </summary>
        public AccessZone()
        {
            InitializeComponent();
        }

        #endregion Constructor

        #region Public methods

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
        public override void InitializeFromConf(IConfiguration zoneConf, ICommandPanel cmdPanel, ICommandManager cmdManager)
        {
            // Both buttons are created disabled, so the UpdateButtons call after this base call
            // gives them their first usable state.
            base.InitializeFromConf(zoneConf, cmdPanel, cmdManager);

            /// update panel
            UpdateButtons(currentState);
        }

        /// <summary>
        ///     Method used call back when the asyncho service started by ServicesManager done.
        /// </summary>
        /// <param name="serviceId">service identifer</param>
        /// <param name="owner">IServiceOwner that declare this service</param>
        /// <param name="result">array of object that contain the result of the service</param>
        public void NotifyAsynchronousServiceExecutionFinished(string serviceId, IServiceOwner owner, object[] result)
        {
            /// Reactivate Zone
            UpdateButtons(currentState);
        }

        #endregion Public methods

        #region Protected methods

        /// <summary>
        /// Buttons follow every control state change, not only the ones triggered from this zone.
        /// </summary>
        protected override void NotifyCurrentStateChanged(COMMAND_STATES newState)
        {
            base.NotifyCurrentStateChanged(newState);
            UpdateButtons(newState);
        }

        /// <summary>
        ///     Update buttons states depending of the current control state
        /// </summary>
        /// <param name="newState"></param>
        private void UpdateButtons(COMMAND_STATES newState)
        {
            bool enableEnableButton = false;
            bool enableDisableButton = false;
            // RELEASED_SETTABLE allows only Enable; both CONTROLLED states allow only Disable, so
            // control can be released even when not settable. RELEASED_NOT_SETTABLE and any
            // unlisted state leave both disabled.
            switch (newState)
            {
                case COMMAND_STATES.RELEASED_SETTABLE:
                    enableEnableButton = true;
                    break;
                case COMMAND_STATES.CONTROLLED_SETTABLE:
                case COMMAND_STATES.CONTROLLED_NOT_SETTABLE:
                    enableDisableButton = true;
                    break;
                case COMMAND_STATES.RELEASED_NOT_SETTABLE:
                default:
                    break;
            }

            EnableControl(enableButton, enableEnableButton);
            EnableControl(disableButton, enableDisableButton);
        }

        #endregion Protected methods

        #region Private methods

        /// <summary>
        ///     Lauch the Disable state of the command manager using a Service
        /// </summary>
        /// <param name="sender">control</param>
        /// <param name="e">event's arguments</param>
        private void disableButton_Click(object sender, EventArgs e)
        {
            // Both buttons are disabled while the service runs so a second grab or release cannot
            // be launched. They are restored from currentState in
            // NotifyAsynchronousServiceExecutionFinished, since this zone is passed as the
            // launcher.
            EnableControl(enableButton, false);
            EnableControl(disableButton, false);

            // launch Release command as service
            if (!kernel.ServicesManager.Start("Servo4ExclusiveAccess", this, new object[] { "ReleaseControl", commandManager }))
            {
                // Start returned false, so the buttons are restored here instead of staying
                // disabled.
                UpdateButtons(currentState);
            }
        }

        /// <summary>
        ///     Lauch the Enable state of the command manager using a Service
        /// </summary>
        /// <param name="sender">control</param>
        /// <param name="e">event's arguments</param>
        private void enableButton_Click(object sender, EventArgs e)
        {
            // Same lockout as disableButton_Click; only the command name passed to the service
            // differs.
            EnableControl(enableButton, false);
            EnableControl(disableButton, false);

            // launch grab command as service
            if (!kernel.ServicesManager.Start("Servo4ExclusiveAccess", this, new object[] { "GrabControl", commandManager }))
            {
                UpdateButtons(currentState);
            }
        }

        #endregion Private methods

        #region Designer

        private IContainer components;
        private TableLayoutPanel buttonsLayout;
        private Button enableButton;
        private Button disableButton;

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
        /// Row 0 is a fixed 12-pixel spacer; the buttons share the remaining height equally.
        /// </summary>
        private void InitializeComponent()
        {
            buttonsLayout = new TableLayoutPanel();
            enableButton = new Button();
            disableButton = new Button();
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
            buttonsLayout.Controls.Add(enableButton, 0, 1);
            buttonsLayout.Controls.Add(disableButton, 0, 2);
            buttonsLayout.Dock = DockStyle.Fill;
            buttonsLayout.Location = new Point(3, 16);
            buttonsLayout.Name = "buttonsLayout";
            buttonsLayout.RowCount = 3;
            buttonsLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 12F));
            buttonsLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            buttonsLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            buttonsLayout.Size = new Size(365, 298);
            buttonsLayout.TabIndex = 2;
            //
            // enableButton
            //
            enableButton.Dock = DockStyle.Fill;
            enableButton.Enabled = false;
            enableButton.Location = new Point(5, 17);
            enableButton.Margin = new Padding(5);
            enableButton.Name = "enableButton";
            enableButton.Size = new Size(355, 133);
            enableButton.TabIndex = 0;
            enableButton.Tag = "ATB#Label0";
            enableButton.Text = "Enable";
            enableButton.UseVisualStyleBackColor = true;
            enableButton.Click += enableButton_Click;
            //
            // disableButton
            //
            disableButton.Dock = DockStyle.Fill;
            disableButton.Enabled = false;
            disableButton.Location = new Point(5, 160);
            disableButton.Margin = new Padding(5);
            disableButton.Name = "disableButton";
            disableButton.Size = new Size(355, 133);
            disableButton.TabIndex = 1;
            disableButton.Tag = "ATB#Label1";
            disableButton.Text = "Disable";
            disableButton.UseVisualStyleBackColor = true;
            disableButton.Click += disableButton_Click;
            //
            // AccessZone
            //
            AutoScaleDimensions = new SizeF(6F, 13F);
            Name = "AccessZone";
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
