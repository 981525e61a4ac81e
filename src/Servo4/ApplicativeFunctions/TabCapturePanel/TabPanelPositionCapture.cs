/*
 * Builds a fixed grid for the drive's first capture channel: a label and combo bound to its
 * configuration parameter, a label and value bound to the captured position, and a close button.
 * SetPropertyValue with "KERNEL" must come before BuildLayout, since it resolves the device brick
 * that BuildLayout reads from. Without a brick the controls stay unbound and the button keeps its
 * default text. A committed configuration change starts an asynchronous download of that parameter
 * to the device. DestroyLayout releases the bound controls before the base teardown.
 */
using System;
using System.Windows.Forms;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;
using GUILibraryInterfaces.FunctionalPanel;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;
using RENLAVO.SysDev.Architecture;
using Servo4GraphicControls.Base;
using Servo4GraphicControls.Combos;
using Servo4GraphicControls.Labels;

namespace Servo4.ApplicativeFunctions.TabCapturePanel
{
    /// <summary>
    /// The position capture tab (the drive's panel "TabPositionCapturePanel") that the
    /// TabCaptureFunction adds to the device view: the capture channel's configuration, sent to the
    /// drive when chosen, and the position it captured. Close clears the function's checked state,
    /// which removes the tab, as the position register tab does.
    /// </summary>
    public class TabPanelPositionCapture : FunctionalPanel, IAsynchronousServiceLauncher
    {
        /// <summary>
        /// Paths into the device's parameter managers. The close label path ends at an attribute,
        /// so it is read with GetAttribute rather than GetElement.
        /// </summary>
        private const string CONFIGURATION_PATH = "MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_CAPT_CAP1CONFIG";
        private const string POSITION_PATH = "MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_CAPT_CAP1POS";
        private const string CLOSE_LABEL_PATH = "MDL#ExtraDataPM|CFG#APPLICATIVE_FUNCTIONS|CFG#InformationMessages|PRM#CloseLabel|ATB#area1Value";

        private readonly TableLayoutPanel layout = new TableLayoutPanel();
        private readonly LabelControl configurationLabel = new LabelControl { AttributeId = "ShortLabel", Dock = DockStyle.Fill };
        private readonly ComboControl configurationCombo = new ComboControl { Name = "configurationCombo", Dock = DockStyle.Fill };
        private readonly LabelControl positionLabel = new LabelControl { AttributeId = "ShortLabel", Dock = DockStyle.Fill };
        private readonly LabelControl positionValue = new LabelControl { Name = "positionValue", AttributeId = "Value", Dock = DockStyle.Fill };
        private readonly Button closeButton = new Button { Name = "closeButton", Text = "Close", Dock = DockStyle.Fill };
        private DeviceBrick deviceBrick;

        public TabPanelPositionCapture()
        {
            layout.Dock = DockStyle.Fill;
            // Two columns and three rows of fixed size, the last column and row taking what is left.
            layout.ColumnCount = 3;
            layout.RowCount = 4;
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 200));
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 200));
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            for (int row = 0; row < 3; row++)
            {
                layout.RowStyles.Add(new RowStyle(SizeType.Absolute, 30));
            }
            layout.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            // Cells are given as (column, row): labels sit in column 0 and their editors in column
            // 1, and the close button is alone on the third row, so the last column and row stay
            // empty.
            layout.Controls.Add(configurationLabel, 0, 0);
            layout.Controls.Add(configurationCombo, 1, 0);
            layout.Controls.Add(positionLabel, 0, 1);
            layout.Controls.Add(positionValue, 1, 1);
            layout.Controls.Add(closeButton, 0, 2);
            Controls.Add(layout);
            closeButton.Click += closeButton_Click;
            configurationCombo.ValueChanged += configurationCombo_ValueChanged;
        }

        public override void SetPropertyValue(string propertyName, object propertyValue)
        {
            base.SetPropertyValue(propertyName, propertyValue);
            // The kernel is stored in the base's kernel field, and the drive device is looked up
            // at once under the domain id. A result that is not a DeviceBrick leaves deviceBrick
            // null, which BuildLayout and the combo handler check.
            if (propertyName == "KERNEL")
            {
                kernel = propertyValue as IKernel;
                deviceBrick = kernel.ElementsProvider.GetElement(kernel.DomainId + "#DEV#Drive#DeviceModule.DD.Device") as DeviceBrick;
            }
        }

        public override void BuildLayout(string context)
        {
            if (deviceBrick != null)
            {
                IParameter configuration = deviceBrick.ParametersManager.GetElement(CONFIGURATION_PATH) as IParameter;
                IParameter position = deviceBrick.ParametersManager.GetElement(POSITION_PATH) as IParameter;
                // One parameter feeds both the label and the combo, and the position feeds both
                // its label and its value. The AttributeId given at construction decides which
                // attribute each label shows: ShortLabel for the titles, Value for the captured
                // position.
                configurationLabel.InitializeFromParameter(configuration);
                configurationCombo.InitializeFromParameter(configuration);
                positionLabel.InitializeFromParameter(position);
                positionValue.InitializeFromParameter(position);
                IAttribute closeLabel = deviceBrick.ExtraDataParametersManager.GetAttribute(CLOSE_LABEL_PATH);
                // Without that attribute the button keeps its literal "Close" text.
                if (closeLabel != null)
                {
                    closeButton.Text = closeLabel.AsDisplayedValue();
                }
            }
            // The base layout runs last, after the controls are bound.
            base.BuildLayout(context);
        }

        public override void DestroyLayout()
        {
            // Only the four parameter-bound controls are destroyed; the close button is not a
            // BaseControl and is left to the base teardown.
            foreach (BaseControl control in new BaseControl[] { configurationLabel, configurationCombo, positionLabel, positionValue })
            {
                control.Destroy();
            }
            base.DestroyLayout();
        }

        public void NotifyAsynchronousServiceExecutionFinished(string serviceId, IServiceOwner owner, Object[] result)
        {
        }

        private void configurationCombo_ValueChanged(object sender, bool changeIsOk)
        {
            // A false changeIsOk means the combo did not accept the change, so nothing is sent to
            // the device.
            if (changeIsOk && deviceBrick != null && configurationCombo.RelatedParameter != null)
            {
                // This panel is passed as the service owner, so completion is reported back
                // through its IAsynchronousServiceLauncher method.
                deviceBrick.ExecuteAsynchronousDeviceService("StartSynchronous", this, "DownloadParameter", configurationCombo.RelatedParameter);
            }
        }

        /// <summary>
        /// The function's checked state lives on the parent device's function manager, not on the
        /// drive brick itself. The value is sent as false.ToString(), which is "False".
        /// </summary>
        private void closeButton_Click(object sender, EventArgs e)
        {
            ((DeviceBrick)deviceBrick.ParentDevice).functionManager.ChangeFunctionState("DEV#DriveFunctions", "TabCaptureFunction", "Status.checked", false.ToString());
        }
    }
}
