/*
 * Code-behind for a scaling sketch panel that hosts a mechanics sub-panel, shows drive rescaling
 * status and lets the user start a rescale. Setting the KERNEL property hands RetrieveObjects to
 * MethodStarter.Start. That call resolves the drive, its rescale command and status attributes,
 * and the scaling and fraction parameter attributes. It then hooks status handlers and registers
 * Linker keys. BuildLayout loads the sub-panel named by the mechanics combo value and starts slow
 * monitoring of the two status parameters; DestroyLayout undoes all of this. The rescale button
 * either downloads the scaling values alone or runs a command sequence, and it is enabled only
 * while the linked synchronized state equals 1.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Servo4GraphicControls;
using static GUILibraryInterfaces.Common.PropertyModel;
using Servo4utils;
using Servo4utils.Services;
using ArchitectureLayer.Services;
using GUILibraryInterfaces.FunctionalPanel;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using Servo4.SketchViews.Properties;
using ParametersManager;
using Servo4CommonUtils;

namespace Servo4.SketchViews.CodedViews.Scaling
{
    public partial class ScalingMainSketch : GenericSketchViewPanel
    {
        #region Constants

        /// <summary>
        /// Linker key for the drive command state parameter; NotificationLinkedDataHasChanged does
        /// not react to it, and DestroyLayout unregisters it.
        /// </summary>
        private const string EXCLUSIVE_ACCESS = "ExclusiveAccess";
        /// <summary>
        /// Value attribute of the rescale command parameter; RescaleUsrValues writes 1 to start the
        /// sequence and 2 after the scaling values are downloaded.
        /// </summary>
        private const string PARAM_USRRESCALECMD_PATH = 
            @"MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_PARAM_USRRESCALECMD|ATB#Value";
        /// <summary>
        /// Value attribute of the rescale status parameter; its low three bits are decoded into
        /// lblScaleInfo text.
        /// </summary>
        private const string PARAM_USRRESCALEINFO_PATH = 
            @"MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_PARAM_USRRESCALEINFO|ATB#Value";
        /// <summary>
        /// Value attribute of the rescale error parameter; low 16 bits hold an address and the
        /// upper 16 bits an extra signed identifier.
        /// </summary>
        private const string PARAM_USRRESCALERRINFO_PATH = 
            @"MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_PARAM_USRRESCALERRINFO|ATB#Value";
        /// <summary>
        /// Set id used by both MonitorParameters and UnmonitorParameters, so the two must keep the
        /// same string.
        /// </summary>
        private const string SLOWMONITORING_SETID = "SkalingMainSketch";
        /// <summary>
        /// Linker key for the synchronized state; NotificationLinkedDataHasChanged compares
        /// incoming ids against this exact object.
        /// </summary>
        private const string SynchronizedState = "SynchronizedState";

        #endregion

        #region Fields

        /// <summary>
        /// True only when the last synchronized-state value converted to 1;
        /// UpdateButtonEnabledState copies it into btnRescale.Enabled.
        /// </summary>
        private bool IsInSynchronizedMode;
        /// <summary>
        /// The three rescale attributes are filled by RetrieveObjects and stay null until KERNEL is
        /// set or when a path is not found in the drive's parameter manager.
        /// </summary>
        private IAttribute PARAM_USRRESCALECMD_Attribute;
        private IAttribute PARAM_USRRESCALEINFO_Attribute;
        private IAttribute PARAM_USRRESCALERRINFO_Attribute;
        /// <summary>
        /// Drive device from the kernel; used by every upload, download and by MonitorParameters.
        /// </summary>
        private IDeviceBrick drive;
        /// <summary>
        /// Sub-panel currently docked in MechanicsPanelContainer, or null; this class builds,
        /// destroys and removes it.
        /// </summary>
        private FunctionalPanel mechanicsPanel;
        /// <summary>
        /// Fraction attributes keyed by their parent parameter Id; DownloadScaling sends these
        /// before the scaling attributes.
        /// </summary>
        private Dictionary<string, IAttribute> fractionAttributes = new Dictionary<string, IAttribute>();
        /// <summary>
        /// Set after a rescale command sequence succeeds; the status handler consumes it to request
        /// one system refresh.
        /// </summary>
        private bool needsRefresh;
        /// <summary>
        /// Scaling attributes keyed by parent parameter Id; the same dictionary instance is handed
        /// to each mechanics panel, so RetrieveObjects refilling it changes what a loaded panel
        /// sees.
        /// </summary>
        private Dictionary<string, IAttribute> scalingAttributes = new Dictionary<string, IAttribute>();
        /// <summary>
        /// Created per BuildLayout and destroyed in UnmonitorParameters; null while no layout is
        /// built.
        /// </summary>
        private SlowMonitoring slowMonitoring;
        #endregion

        #region Constructors

        public ScalingMainSketch()
        {
            InitializeComponent();
        }

        #endregion
        
        #region Overrided

        /// <summary>
        /// Order matters: base layout first, then the sub-panel for the current combo value, then
        /// monitoring; the combo is hidden afterwards so the panel follows the stored value only.
        /// </summary>
        public override void BuildLayout(string context)
        {
            base.BuildLayout(context);

            UpdateCurrentMechanicsPanel();
            MonitorParameters();

            GuiHelper.ChangeControlVisible(this, cmbMechanicsSelection, false);
        }

        public override void DestroyLayout()
        {
            // Reverses BuildLayout and RetrieveObjects: stop monitoring, drop the sub-panel,
            // release links and handlers, and call the base last.
            UnmonitorParameters();

            UnloadCurrentMechanicsPanel();

            // What RetrieveObjects linked and hooked is released with the layout, so no change
            // reaches the panel once it is gone.
            if (Linker != null)
            {
                Linker.UnRegisterLink(SynchronizedState);
                Linker.UnRegisterLink(EXCLUSIVE_ACCESS);
            }
            // Unhooks the status handlers so attribute changes no longer write to labels of a
            // destroyed layout.
            if (PARAM_USRRESCALEINFO_Attribute != null)
            {
                PARAM_USRRESCALEINFO_Attribute.ValueChanged -= PARAM_USRRESCALEINFO_Attribute_ValueChanged;
            }
            if (PARAM_USRRESCALERRINFO_Attribute != null)
            {
                PARAM_USRRESCALERRINFO_Attribute.ValueChanged -= PARAM_USRRESCALERRINFO_Attribute_ValueChanged;
            }

            base.DestroyLayout();
        }

        public override void NotificationLinkedDataHasChanged(object objectId, object newValue)
        {
            // Both arguments are converted with ToString before anything else.
            Servo4Debug.DebugOutput.WriteDebug(string.Format("NotificationLinkedData: {0}:{1}", objectId.ToString(), newValue.ToString()));
            // Matches only when the linker passes back the same string object registered in
            // RetrieveObjects, not merely equal text.
            if (ReferenceEquals(objectId, SynchronizedState))
            {
                // Reset first so a value that fails to convert leaves the button disabled.
                IsInSynchronizedMode = false;
                try
                {
                    // Convert.ToUInt32 throws on non-numeric or negative input; the catch keeps
                    // the mode false. For example 1 enables the button, while 0 or 2 disables it.
                    UInt32 currentSynchMode = Convert.ToUInt32(newValue);
                    IsInSynchronizedMode = (currentSynchMode == 1) ? true : false;
                }
                catch (Exception ex)
                {
                    Servo4Debug.DebugOutput.WriteException(ex);
                }
                // Runs after both success and failure, so the button always reflects the latest
                // notification.
                UpdateButtonEnabledState();
            }
        }

        public override void SetPropertyValue(string propertyName, object propertyValue)
        {
            base.SetPropertyValue(propertyName, propertyValue);
            switch (propertyName)
            {
                // Retrieval starts only after base.SetPropertyValue has processed the property.
                case "KERNEL":
                    MethodStarter.Start(new RetrieveObjectsDelegate(RetrieveObjects));
                    break;
            }
        }

        #endregion

        #region Delegates

        /// <summary>
        /// These delegates let the matching methods re-invoke themselves on the UI thread.
        /// </summary>
        private delegate void UnloadCurrentMechanicsPanelDelegate();

        #region Delegate RetrieveObjects

        /// <summary>
        /// Delegate for the RetrieveObjects method
        /// </summary>
        private delegate void RetrieveObjectsDelegate();

        #endregion

        #region Delegate UpdateCurrentMechanicsPanel

        /// <summary>
        /// Delegate for the UpdateCurrentMechanicsPanel method
        /// </summary>
        private delegate void UpdateCurrentMechanicsPanelDelegate();

        #endregion

        #region ControlInvokers

        protected delegate void ChangeTextDelegate(Control controlToChange, string text);

        /// <summary>
        /// Changes the text of a specified control
        /// </summary>
        /// <param name="controlToChange">Control to change</param>
        /// <param name="text">Text to set to the control</param>
        protected void ChangeText(Control controlToChange, string text)
        {
            // BeginInvoke returns without waiting; the queued call re-enters ChangeText on the UI
            // thread, where it sets the text directly.
            if (InvokeRequired)
            {
                BeginInvoke(new ChangeTextDelegate(ChangeText), new object[] { controlToChange, text });
            }
            else
            {
                controlToChange.Text = text;
            }
        }

        protected delegate void EnableControlDelegate(Control controlToChange, bool newEnable);

        /// <summary>
        /// Changes the enable state of a specified control
        /// </summary>
        /// <param name="controlToChange">Control to change</param>
        /// <param name="newEnable">New enable state to set to the control</param>
        protected void EnableControl(Control controlToChange, Boolean newEnable)
        {
            // Same marshalling as ChangeText: a call off the UI thread is queued and the caller
            // does not wait.
            if (InvokeRequired)
            {
                BeginInvoke(new EnableControlDelegate(EnableControl), new object[] { controlToChange, newEnable });
            }
            else
            {
                controlToChange.Enabled = newEnable;
            }
        }

        #endregion

        #endregion

        #region Private methods

        /// <summary>
        /// Calls the system device service to refresh app states
        /// </summary>
        private void CallSystemRefreshService()
        {
            // Direct cast, so a device of another type under the name System throws
            // InvalidCastException.
            SystemDeviceBrick systemDevice = (SystemDeviceBrick)ServoUtils.GetDevice(kernel, "System");
            // Asynchronous service; this method returns before the refresh finishes.
            systemDevice.ExecuteAsynchronousDeviceService("RefreshConfigurationSystem", this, null);
        }

        /// <summary>
        /// Changes the current mechanics panel to a new one
        /// </summary>
        /// <param name="panel">The mechanics panel to change to</param>
        private void ChangeMechanicsPanel(FunctionalPanel panel)
        {
            // Unloading first keeps at most one sub-panel in the container.
            UnloadCurrentMechanicsPanel();
            LoadNewMechanicsPanel(panel);
        }


        /// <summary>
        /// Downloads an attribute of the device with a new wanted value
        /// </summary>
        /// <param name="valueAttribute">Attribute where the value should be changed</param>
        /// <param name="valueToDownload">The new value to set to the device</param>
        /// <returns>True if successful, false otherwise</returns>
        private bool DownloadParameterFromValue(IAttribute valueAttribute, Object valueToDownload)
        {
            // Stays false when the attribute is null or the service result is missing or not a
            // Boolean.
            Boolean result = false;

            if (valueAttribute != null)
            {
                // A null value downloads the attribute as it currently stands; DownloadScaling
                // relies on this.
                if (valueToDownload != null)
                {
                    valueAttribute.ChangeFrom(this, valueToDownload);
                }
                // The service receives the parent parameter, not the single attribute.
                Object[] resDown = drive.ExecuteSynchronousDeviceService("DownloadParameter", valueAttribute.Parent);
                if (resDown != null && resDown.Length > 0 && resDown[0] is Boolean)
                {
                    result = (Boolean)resDown[0];
                }
            }

            return result;
        }

        /// <summary>
        /// Downloads the scaling attributes to the device
        /// </summary>
        /// <returns>True if successful, false otherwise</returns>
        private Boolean DownloadScaling()
        {
            // Stops at the first failure; if a fraction fails, no scaling attribute is downloaded.
            // An empty dictionary counts as success.
            foreach (KeyValuePair<String, IAttribute> attribute in fractionAttributes)
            {
                if (!DownloadParameterFromValue(attribute.Value, null))
                {
                    Servo4Debug.DebugOutput.WriteDebug(string.Format("Failed to download {0}", attribute.Value.Parent.Id));
                    return false;
                }
            }

            foreach (KeyValuePair<String, IAttribute> attribute in scalingAttributes)
            {
                if (!DownloadParameterFromValue(attribute.Value, null))
                {
                    Servo4Debug.DebugOutput.WriteDebug(string.Format("Failed to download {0}", attribute.Value.Parent.Id));
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Loads a new mechanics panel 
        /// </summary>
        /// <param name="panel">The new mechanics panel</param>
        private void LoadNewMechanicsPanel(FunctionalPanel panel)
        {
            // The panel is added and docked before its properties are set and BuildLayout runs.
            mechanicsPanel = panel;
            MechanicsPanelContainer.Controls.Add(mechanicsPanel);
            mechanicsPanel.Dock = DockStyle.Fill;
            // Set before BuildLayout so the panel has the attributes while building.
            mechanicsPanel.SetPropertyValue("SCALING_ATTRIBUTES", scalingAttributes);
            mechanicsPanel.BuildLayout(string.Empty);
        }

        /// <summary>
        /// Monitors parameters in slowMonitoring
        /// </summary>
        private void MonitorParameters()
        {
            // The drive is cast to DeviceBrick for the monitor.
            slowMonitoring = new SlowMonitoring((DeviceBrick)this.drive);
            // These are parameter paths without the ATB suffix used by the attribute constants.
            List<String> scalingParams = new List<string>(new string[] 
                {
                    "MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_PARAM_USRRESCALEINFO",
                    "MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_PARAM_USRRESCALERRINFO"
                });
            slowMonitoring.MonitorParameters(SLOWMONITORING_SETID, scalingParams);
        }

        /// <summary>
        /// Gets called if the value of PARAM_USRRESCALEINFO is changing
        /// </summary>
        private void PARAM_USRRESCALEINFO_Attribute_ValueChanged(object sender, IAttribute attribute)
        {
            // Stays empty when conversion fails or the masked value is 5 to 7, which clears the
            // label.
            string rescaleInfoText = string.Empty;
            ConvertionResult rescaleInfo = Converters.GetInt64ValueInvariant(attribute.AsObject());
            if (rescaleInfo.Success)
            {
                // Only the low three bits are used: a raw value of 0x0A masks to 2 and shows the
                // end-without-error text.
                const int mask = 0x7;
                long rescaleInfoVal = rescaleInfo.Value & mask;
                switch (rescaleInfoVal)
                {
                    case 0:
                        rescaleInfoText = Resources.Rescaling_Text;
                        break;
                    case 1:
                        rescaleInfoText = Resources.Error_Text;
                        break;
                    case 2:
                        rescaleInfoText = Resources.End_no_error_Text;
                        // Refreshes once per successful RescaleUsrValues; later reports of 2 do
                        // nothing until the flag is set again.
                        if (needsRefresh)
                        {
                            needsRefresh = false;
                            CallSystemRefreshService();
                        }
                        break;
                    case 3:
                        rescaleInfoText = Resources.End_error_Text;
                        break;
                    case 4:
                        rescaleInfoText = Resources.Initialization_successful_Text;
                        break;
                }
            }

            // ChangeText works from any thread, so the label update does not depend on which
            // thread raised the change.
            ChangeText(lblScaleInfo, rescaleInfoText);
        }

        /// <summary>
        /// Gets called if the value of PARAM_USRRESCALERRINFO is changing
        /// </summary>
        private void PARAM_USRRESCALERRINFO_Attribute_ValueChanged(object sender, IAttribute attribute)
        {
            string rescaleRRInfoText = String.Empty;
            ConvertionResult rescaleRRInfo = Converters.GetInt64ValueInvariant(attribute.AsObject());
            if (rescaleRRInfo.Success)
            {
                const int mskError = 0xFFFF;
                // Example: raw 0x0003002A gives address 42 and info 3, producing "Address: 42 MSM
                // #3"; an address of 0 leaves the text empty.
                long errorIdx = rescaleRRInfo.Value & mskError;
                if (errorIdx != 0)
                {
                    rescaleRRInfoText = String.Format("Address: {0}", errorIdx);
                    // codifica informazioni aggiuntive su 16 bit
                    const long mskMsmId = 0xFFFF0000;
                    // The short cast sign-extends, so an upper half of 0xFFFF becomes -1 and the
                    // MSM part is omitted.
                    short infoValue = (short)((rescaleRRInfo.Value & mskMsmId) >> 16);
                    const int noMsmId = -1;
                    if (infoValue != noMsmId)
                    {
                        rescaleRRInfoText += String.Format(" MSM #{0}", infoValue);
                    }
                }
            }


            ChangeText(lblScaleErrorInfo, rescaleRRInfoText);
        }

        /// <summary>
        /// Sends command to rescale the motor parameters to the connected device
        /// </summary>
        /// <returns>True if successful, false otherwise</returns>
        private Boolean RescaleUsrValues()
        {
            // Sequence: write command 1, wait, read status, stop on the error bit, download
            // fractions and scaling, then write command 2; any failed step returns false without
            // undoing earlier ones.
            if (PARAM_USRRESCALECMD_Attribute == null)
            {
                return false;
            }

            if (!DownloadParameterFromValue(PARAM_USRRESCALECMD_Attribute, 1))
            {
                Servo4Debug.DebugOutput.WriteDebug("Failed to download PARAM_USRRESCALECMD!");
                return false;
            }

            if (PARAM_USRRESCALERRINFO_Attribute == null)
            {
                return false;
            }

            // Fixed one-second pause before reading status; it blocks the calling thread, which is
            // the UI thread when started from btnRescale_Click.
            System.Threading.Thread.Sleep(1000);

            if (!UploadParameter(PARAM_USRRESCALEINFO_Attribute))
            {
                Servo4Debug.DebugOutput.WriteDebug("Failed to Upload PARAM_USRRESCALEINFO!");
                return false;
            }

            ConvertionResult rescaleInfo = Converters.GetInt64ValueInvariant(PARAM_USRRESCALEINFO_Attribute.AsObject());

            const long msk = 0x01;
            // Bit 0 is the error bit, so status values 1 and 3 (error and end-with-error in the
            // label decode) abort here.
            if (rescaleInfo.Success && (rescaleInfo.Value & msk) == 0x01)
            {
                Servo4Debug.DebugOutput.WriteDebug("xError-Bit set after Initialisation of Rescaling!");
                return false;
            }

            if (!DownloadScaling())
            {
                return false;
            }

            if (!DownloadParameterFromValue(PARAM_USRRESCALECMD_Attribute, 2))
            {
                Servo4Debug.DebugOutput.WriteDebug("Failed to download PARAM_USRRESCALECMD!");
                return false;
            }

            // The status handler clears it and refreshes once the drive reports an end without error.
            needsRefresh = true;

            return true;
        }

        /// <summary>
        /// Retrieves all the objects of the drive needed in this view
        /// </summary>
        private void RetrieveObjects()
        {
            // Get the devices
            Dictionary<String, DeviceBrick> devices = ServoUtils.GetDevices(kernel, new string[] { "Drive" });
            // If no drive is returned, any previously found drive is kept.
            if (devices.ContainsKey("Drive"))
            {
                drive = devices["Drive"];
            }

            if (drive != null)
            {
                PARAM_USRRESCALECMD_Attribute = drive.ParametersManager.GetAttribute(PARAM_USRRESCALECMD_PATH);
                PARAM_USRRESCALEINFO_Attribute = drive.ParametersManager.GetAttribute(PARAM_USRRESCALEINFO_PATH);
                PARAM_USRRESCALERRINFO_Attribute = drive.ParametersManager.GetAttribute(PARAM_USRRESCALERRINFO_PATH);

                List<String> scalingParams = new List<string>(new string[] 
                {
                    "MDL#DeviceParameters|CFG#Main|CFG#EEPROM|PRM#ID_MOTION_NORMPOSDENOM|ATB#Value",
                    "MDL#DeviceParameters|CFG#Main|CFG#EEPROM|PRM#ID_MOTION_NORMPOSNUM|ATB#Value",
                    "MDL#DeviceParameters|CFG#Main|CFG#EEPROM|PRM#ID_MOTION_SCALSPEEDDENOM|ATB#Value",
                    "MDL#DeviceParameters|CFG#Main|CFG#EEPROM|PRM#ID_MOTION_SCALSPEEDNUM|ATB#Value",
                    "MDL#DeviceParameters|CFG#Main|CFG#EEPROM|PRM#ID_MOTION_SCALRAMPDENOM|ATB#Value",
                    "MDL#DeviceParameters|CFG#Main|CFG#EEPROM|PRM#ID_MOTION_SCALRAMPNUM|ATB#Value"
                });

                // Cleared before refilling so repeated KERNEL settings do not keep entries from an
                // earlier drive; a duplicate parent Id keeps the first attribute.
                scalingAttributes.Clear();
                foreach (var scalingItem in scalingParams)
                {
                    IAttribute scalingAttr = drive.ParametersManager.GetAttribute(scalingItem);
                    if (scalingAttr != null)
                    {
                        if (!scalingAttributes.ContainsKey(scalingAttr.Parent.Id))
                        {
                            scalingAttributes.Add(scalingAttr.Parent.Id, scalingAttr);
                        }
                    }
                    else
                    {
                        Servo4Debug.DebugOutput.WriteError(string.Format("Could not retrieve Attribute for Path {0}", scalingItem));
                    }
                }

                List<String> fractionsParams = new List<string>(new string[] 
                {
                        "MDL#DeviceParameters|CFG#Main|CFG#EEPROM|PRM#ID_MOTION_USRPMF|ATB#Value",
                        "MDL#DeviceParameters|CFG#Main|CFG#EEPROM|PRM#ID_MOTION_USRPPU|ATB#Value",
                        "MDL#DeviceParameters|CFG#Main|CFG#EEPROM|PRM#ID_MOTION_USRVMF|ATB#Value",
                        "MDL#DeviceParameters|CFG#Main|CFG#EEPROM|PRM#ID_MOTION_USRVPU|ATB#Value",
                        "MDL#DeviceParameters|CFG#Main|CFG#EEPROM|PRM#ID_MOTION_USRAMF|ATB#Value",
                        "MDL#DeviceParameters|CFG#Main|CFG#EEPROM|PRM#ID_MOTION_USRAPU|ATB#Value"
                });
                // Filled the same way as scalingAttributes: missing paths are logged and skipped.
                fractionAttributes.Clear();
                foreach (var fractionItem in fractionsParams)
                {
                    IAttribute fractionAttr = drive.ParametersManager.GetAttribute(fractionItem);
                    if (fractionAttr != null)
                    {
                        if (!fractionAttributes.ContainsKey(fractionAttr.Parent.Id))
                        {
                            fractionAttributes.Add(fractionAttr.Parent.Id, fractionAttr);
                        }
                    }
                    else
                    {
                        Servo4Debug.DebugOutput.WriteError(string.Format("Could not retrieve Attribute for Path {0}", fractionItem));
                    }
                }

            }

            // Hooked only when the attribute was found; DestroyLayout unhooks it.
            if (PARAM_USRRESCALEINFO_Attribute != null)
            {
                PARAM_USRRESCALEINFO_Attribute.ValueChanged += PARAM_USRRESCALEINFO_Attribute_ValueChanged;
            }

            if (PARAM_USRRESCALERRINFO_Attribute != null)
            {
                PARAM_USRRESCALERRINFO_Attribute.ValueChanged += PARAM_USRRESCALERRINFO_Attribute_ValueChanged;
            }

            // Both links are prefixed with the kernel DomainId, so they are registered only when a
            // kernel exists.
            if (kernel != null)
            {
                this.Linker.RegisterLink(SynchronizedState, kernel.DomainId + "#SystemDeviceModule#" +
                    "SystemDeviceModule.CD.ExtraData.ParameterModel|MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#Synchronized|ATB#value");
                this.Linker.RegisterLink(EXCLUSIVE_ACCESS, kernel.DomainId + "#DEV#Drive#DeviceModule.CD.ParameterModel|MDL#" +
                    "DeviceParameters|CFG#Main|CFG#States|PRM#Command|ATB#Value");
            }
        }

        /// <summary>
        /// Unloads the current mechanics panel
        /// </summary>
        private void UnloadCurrentMechanicsPanel()
        {
            // Invoke waits for the UI thread, so the panel is gone when this call returns.
            if (InvokeRequired)
            {
                Invoke(new UnloadCurrentMechanicsPanelDelegate(UnloadCurrentMechanicsPanel));
                return;
            }

            // Returns early when nothing is loaded, so repeated calls have no effect.
            if (this.mechanicsPanel == null)
            {
                return;
            }

            this.mechanicsPanel.DestroyLayout();
            this.MechanicsPanelContainer.Controls.Remove(this.mechanicsPanel);
            this.mechanicsPanel = null;
        }

        /// <summary>
        /// Unmonitors parameters in slowMonitoring
        /// </summary>
        private void UnmonitorParameters()
        {
            // Set to null after Destroy, so a second call does nothing.
            if (this.slowMonitoring != null)
            {
                this.slowMonitoring.UnmonitorParameters(SLOWMONITORING_SETID);
                this.slowMonitoring.Destroy();
                this.slowMonitoring = null;
            }
        }

        /// <summary>
        /// Updates the button enabled state
        /// </summary>
        private void UpdateButtonEnabledState()
        {
            // EnableControl marshals to the UI thread because notifications may arrive from
            // elsewhere.
            this.EnableControl(btnRescale, IsInSynchronizedMode);
        }

        /// <summary>
        /// Updates the current mechanic panel
        /// </summary>
        private void UpdateCurrentMechanicsPanel()
        {
            if (InvokeRequired)
            {
                Invoke(new UpdateCurrentMechanicsPanelDelegate(UpdateCurrentMechanicsPanel));
                return;
            }

            // The combo's attribute value names the panel; if GetPanel returns nothing or a
            // non-FunctionalPanel, the container is left empty.
            string mechanics = cmbMechanicsSelection.ValueAttribute.AsString();
            FunctionalPanel panel = base.GetPanel(mechanics) as FunctionalPanel;
            if (panel != null)
            {
                ChangeMechanicsPanel(panel);
            }
            else
            {
                UnloadCurrentMechanicsPanel();
            }
        }

        /// <summary>
        /// Uploads an attribute from the device
        /// </summary>
        /// <param name="valueAttribute">Attribute whose value should be uploaded</param>
        /// <returns>True if successful, false otherwise</returns>
        private bool UploadParameter(IAttribute valueAttribute)
        {
            Boolean result = false;

            if (valueAttribute != null)
            {
                // Refreshes the parent parameter from the device; the caller then reads the
                // attribute's new value.
                Object[] resUp = drive.ExecuteSynchronousDeviceService("UploadParameter", valueAttribute.Parent);
                if (resUp != null && resUp.Length > 0 && resUp[0] is Boolean)
                {
                    result = (Boolean)resUp[0];
                }
            }

            return result;
        }
        #endregion

        #region EventHandlers

        private void btnRescale_Click(object sender, EventArgs e)
        {
            // Checked means download the scaling values only, without the command sequence; the
            // boolean results of both paths are ignored.
            if (chkNoRescale.Checked)
            {
                DownloadScaling();
            }
            else
            {
                RescaleUsrValues();
            }
        }

        private void cmbMechanicsSelection_ValueChanged(object sender, bool sendIsOk)
        {
            // The panel is swapped only when the value change reports success.
            if (sendIsOk)
            {
                UpdateCurrentMechanicsPanel();
            }
        }

        #endregion
    }
}
