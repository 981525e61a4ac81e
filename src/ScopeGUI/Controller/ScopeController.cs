/*
 * Acts as the presenter for the scope window and covers four jobs. First, once a view is attached
 * it creates presenters for the capture, settings, trace, trigger and channel widgets, and links
 * the channel and trace presenters to each other. Second, it exposes the active scope's capability
 * flags and switches between slow and fast scope, keeping the device parameter service, the shared
 * scope configuration and the view in step. Third, it saves the configuration to an XML file and
 * loads it back. Loading validates the file against a schema, checks the device identity and
 * sub-devices, and fills the shared model from the SlowScope, FastScope and UserPreference nodes.
 * Fourth, it imports and exports traces, edits FFT settings and reports whether any trace holds
 * data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using ArchitectureLayer.Architecture;
using RENLAVO.FM;
using GUILibraryInterfaces.DialogBox;
using ScopeGUI.Architecture;
using ScopeGUI.Architecture.ScopeModel;
using ScopeGUI.IView;
using ScopeGUI.Properties;
using ScopeGUI.ScopeData;
using ScopeGUI.Services;
using ScopeData = ScopeGUI.ScopeData;

namespace ScopeGUI.Controller
{
    /// <summary>
    /// The base class supplies the View and servicesManager members used throughout; View may be
    /// null, and most members that use it check for that first.
    /// </summary>
    public class ScopeController : Controller<IScopeView>
    {
        /// <summary>
        /// Relative location of the XSD. The constructor joins it once to the kernel's absolute
        /// data path, and every load then reuses the result.
        /// </summary>
        private const string _ScopeConfigSchemaPath = ".\\data\\Schemas\\DtmFmk\\DeviceDomain\\ScopeGUI\\ScopeConfig.xsd";

        /// <summary>
        /// Supplies the slow, fast and active scope capabilities and the root device model used to
        /// resolve parameter paths. Its OnChanged event is subscribed in the constructor.
        /// </summary>
        private readonly IDeviceParameterService iDeviceParameterService;
        /// <summary>
        /// Shared scope model. Loading writes into it, saving serialises it, and trace
        /// import/export and FFT editing read or replace parts of it.
        /// </summary>
        private readonly IScopeConfiguration iScopeConfiguration;
        private readonly ScopeGUIBrick scopeGUIBrick;
        /// <summary>
        /// Each of these data objects is created in the constructor and later handed to the
        /// matching widget presenter in OnViewSet.
        /// </summary>
        private readonly ScopeData.CaptureData captureData;
        private readonly ScopeData.ChannelData channelData;
        private readonly SettingsData settingsData;
        private readonly ScopeData.TriggerData triggerData;
        /// <summary>
        /// Cached copy of the active scope type. The SelectedScopeType getter resynchronises it
        /// from the configuration, and OpenConfiguration overwrites it directly from the file.
        /// </summary>
        private ScopeType selectedScopeType;
        /// <summary>
        /// Absolute schema path computed once in the constructor and passed to the validator on
        /// every load.
        /// </summary>
        private readonly string scopeConfigurationFileSchemaPath;
        /// <summary>
        /// Created in OnViewSet, so it stays null until a view is attached.
        /// </summary>
        private ChannelController channelController;
        /// <summary>
        /// Created in OnViewSet and shared with the trigger and channel presenters.
        /// GetFftConfiguration checks it for null before redrawing.
        /// </summary>
        private TraceController traceController;
        /// <summary>
        /// Panel layout read by the last OpenConfiguration that found a ScopeConfig root. It is
        /// replaced as a whole on each such load.
        /// </summary>
        private UserPreference userPreferenceData;

        /// <summary>
        ///     Scope controller constructor.
        /// </summary>
        /// <param name="scopeGUIBrick">ScopeBrick instance</param>
        /// <param name="servicesManager">Services manager.</param>
        public ScopeController(ScopeGUIBrick scopeGUIBrick, ServiceManager servicesManager)
            : base(servicesManager)
        {
            // Checked first because scopeGUIBrick.Kernel is dereferenced below to build the schema
            // path; servicesManager gets no equivalent check here.
            if (scopeGUIBrick == null)
            {
                throw new ArgumentNullException(Resources.Exception_NullArgs);
            }
            this.scopeGUIBrick = scopeGUIBrick;
            iDeviceParameterService = servicesManager.GetService<IDeviceParameterService>();
            // Device interface changes from now on trigger View.ReloadData. The handler ignores
            // events while no view is attached.
            iDeviceParameterService.OnChanged += DeviceParameterService_OnChanged;
            iScopeConfiguration = servicesManager.GetService<IScopeConfiguration>();
            // All four data objects receive the same services manager, so they work against the
            // same services as this controller.
            channelData = new ScopeData.ChannelData(servicesManager);
            settingsData = new SettingsData(servicesManager);
            triggerData = new ScopeData.TriggerData(servicesManager);
            captureData = new ScopeData.CaptureData(servicesManager);
            // Resolved once here so OpenConfiguration does not have to query the kernel for every
            // file.
            scopeConfigurationFileSchemaPath = Path.Combine(scopeGUIBrick.Kernel.GetFullAbsoluteDataPath(null, ""), _ScopeConfigSchemaPath);
        }

        /// <summary>
        ///     When the device interface has changed ( child brick ) we need to ask the view to reload the whole HMI. ( the scope
        ///     capability will be asked again)
        /// </summary>
        /// <param name="sender"></param>
        private void DeviceParameterService_OnChanged(object sender)
        {
            // The service can raise OnChanged before OnViewSet has run, so a missing view is
            // simply skipped.
            if (View != null)
            {
                View.ReloadData();
            }
        }
        
        /// <summary>
        /// Reads the fast scope capabilities directly, whichever scope is currently active.
        /// </summary>
        public bool FastScopeSupported
        {
            get { return iDeviceParameterService.FastScopeCapabilities.ScopeTypeSupported; }
        }

        /// <summary>
        /// Reads the slow scope capabilities directly, whichever scope is currently active.
        /// </summary>
        public bool SlowScopeSupported
        {
            get { return iDeviceParameterService.SlowScopeCapabilities.ScopeTypeSupported; }
        }
        
        /// <summary>
        /// The getter always returns the configuration's active type. The setter pushes a change to
        /// the view, the device service and the configuration in a fixed order.
        /// </summary>
        public ScopeType SelectedScopeType
        {
            get
            {
                //In Case value loaded from configuration file, sniffing has change the selected scope
                //We need to assure that iDeviceParameterService is aligned with selected scope 
                if (selectedScopeType != iScopeConfiguration.ActiveScopeType)
                {
                    // Keeps the cached field equal to the configuration, so the setter's change
                    // check compares against the value actually in force after a file load.
                    selectedScopeType = iScopeConfiguration.ActiveScopeType;
                }
                return iScopeConfiguration.ActiveScopeType;
            }
            set
            {
                // Assigning the current value does nothing, so the trace area is not cleared and
                // the view is not notified needlessly.
                if (selectedScopeType != value)
                {
                    selectedScopeType = value;
                    if (View != null)
                    {
                        // The order is fixed: the trace display is cleared, then the device
                        // service and the configuration switch to the new type, and only then is
                        // the view told about the change.
                        View.ClearTraceHMI();
                    }
                    // The device service and the configuration receive the same value, so both
                    // agree on the active scope before the view reacts.
                    iDeviceParameterService.SetActiveScope(selectedScopeType);
                    iScopeConfiguration.ActiveScopeType = selectedScopeType;
                    if (View != null)
                    {
                        View.ScopeTypeChanged(selectedScopeType);
                    }
                }
            }
        }

        /// <summary>
        ///     Sets the slow scope display.
        /// </summary>
        public void SelectSlowScope()
        {
            // Forwards to the view without a null check, so calling it before a view is attached
            // throws NullReferenceException.
            View.SelectSlowScope();
        }

        /// <summary>
        ///     Sets the fast scope display.
        /// </summary>
        public void SelectFastScope()
        {
            // Forwards to the view without a null check, like SelectSlowScope.
            View.SelectFastScope();
        }

        /// <summary>
        /// This and the three flags below return false when the device service has no active scope
        /// capabilities; otherwise they return the matching capability of the active scope.
        /// </summary>
        public bool CaptureSupported
        {
            get
            {
                if (iDeviceParameterService.ActiveScopeCapabilities == null)
                {
                    return false;
                }
                return iDeviceParameterService.ActiveScopeCapabilities.CaptureDataSupported;
            }
        }

        public bool ForceTriggerSupported
        {
            get
            {
                if (iDeviceParameterService.ActiveScopeCapabilities == null)
                {
                    return false;
                }
                return iDeviceParameterService.ActiveScopeCapabilities.ForceTriggerSupported;
            }
        }

        public bool TriggerDisableSupported
        {
            get
            {
                if (iDeviceParameterService.ActiveScopeCapabilities == null)
                {
                    return false;
                }
                return iDeviceParameterService.ActiveScopeCapabilities.TriggerDisableSupported;
            }
        }

        public bool SupportedRemainingRecordingTime
        {
            get
            {
                if (iDeviceParameterService.ActiveScopeCapabilities == null)
                {
                    return false;
                }
                return iDeviceParameterService.ActiveScopeCapabilities.RemainingTimeSupported;
            }
        }

        /// <summary>
        /// Holds the preferences from the last OpenConfiguration that found a ScopeConfig root; it
        /// can also be replaced from outside.
        /// </summary>
        public UserPreference UserPreferenceData
        {
            get { return userPreferenceData; }
            set { userPreferenceData = value; }
        }

        #region Widget

        protected override void OnViewSet()
        {
            // Each widget gets a new presenter over the data object created in the constructor.
            // The trace presenter is created before the trigger and channel presenters because
            // both take it as a constructor argument.
            var captureView = View.GetWidget<ICaptureView>(WidgetType.CaptureData);
            captureView.Presenter = new CaptureDataController(captureData, servicesManager);

            var settingsView = View.GetWidget<ISettingsView>(WidgetType.Settings);
            settingsView.Presenter = new SettingsController(settingsData, servicesManager);

            var traceView = View.GetTraceWidget();
            traceController = new TraceController(servicesManager);
            traceView.Presenter = traceController;

            var triggerView = View.GetWidget<ITriggerView>(WidgetType.Trigger);
            triggerView.Presenter = new TriggerController(triggerData, traceController, servicesManager);

            var channelView = View.GetWidget<IChannelView>(WidgetType.Channel);
            // The channel presenter is kept in a field because it is assigned to the trace
            // presenter's Channel property just below, which completes the two-way link.
            channelController = new ChannelController(channelData, traceController, servicesManager);
            channelView.Presenter = channelController;

            // cross dependency channel/trace
            traceController.Channel = channelController;

            // The base behaviour runs only after every widget has its presenter and the
            // channel/trace link exists.
            base.OnViewSet();
        }

        #endregion

        #region BDD Keywords

        /// <summary>
        /// Save current scope configuration
        /// </summary>
        /// <param name="owner"></param>
        /// <returns>true if no error</returns>
        public bool SaveConfig(IWin32Window owner)
        {
            // A null owner means no window hosts the tool, so panel visibility and width are not
            // collected during the save.
            bool isHMILoaded = owner != null;

            // Opens a save dialog on the desktop folder with the untitled default name and the
            // scope configuration filter. A null result means the user cancelled.
            var fileName = Utility.GetFileOfTypeDialog(scopeGUIBrick.functionManager, scopeGUIBrick.Kernel, new FileDialogSettings(
                "SaveFileDialog", Environment.GetFolderPath(Environment.SpecialFolder.Desktop), Resources.Setting_Untitled_FileName, Resources.ScopeConfig_FileFilter, false));
            //If file dialog is cancelled then fileName is null then return true
            if (fileName == null || SaveConfig(fileName, isHMILoaded))
            {
                // Reached both on cancel, where the short-circuit skips the save, and after a
                // successful save; only a failed save reaches the false return below.
                return true;
            }

            return false;
        }

        /// <summary>
        /// Save current scope configuration
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="fileName">out : file name used to save configuration</param>
        /// <returns>true if no error</returns>
        public bool SaveConfig(IWin32Window owner, ref string fileName)
        {
            // Same hosting rule as the other overload: panel layout is saved only when an owner
            // window is given.
            bool isHMILoaded = owner != null;

            string tempFileName = Utility.GetFileOfTypeDialog(scopeGUIBrick.functionManager, scopeGUIBrick.Kernel, new FileDialogSettings(
                "SaveFileDialog", Environment.GetFolderPath(Environment.SpecialFolder.Desktop), Resources.Setting_Untitled_FileName, Resources.ScopeConfig_FileFilter, false));

            //If file dialog is cancelled then fileName is null then return true
            if (tempFileName != null)
            {
                // The caller's variable is overwritten only when a file was chosen. On cancel it
                // keeps its incoming value.
                fileName = tempFileName;
                return SaveConfig(tempFileName, isHMILoaded);
            }

            // A cancelled dialog counts as success, matching the overload above.
            return true;
        }

        /// <summary>
        /// Save current scope configuration in the file
        /// </summary>
        /// <param name="fileName">target file name</param>
        /// <returns></returns>
        public bool SaveConfiguration(string fileName)
        {
            // Passes false, so the file always gets a default-constructed UserPreference rather
            // than the current panel layout.
            return SaveConfig(fileName, false);
        }
        
        /// <summary>
        ///     Save the scope configuration in the file.
        ///     If the file is already open or read-only an error message is shown and nothing is saved.
        /// </summary>
        /// <param name="fileName">The name of the configuration file.</param>
        /// <param name="isHMILoaded">Indicator for the tool launch mode.</param>
        /// <returns>True if saving the configuration was successful, otherwise False.</returns>
        public bool SaveConfig(string fileName, bool isHMILoaded)
        {
            // A null or empty name fails at once, without a message box or any file access.
            if (String.IsNullOrEmpty(fileName))
            {
                return false;
            }

            // Save Panel Visibility using the user preference class
            var userPreference = new UserPreference();
            // When hosted, the visibility of the capture, trigger, channel and settings panels and
            // the settings panel width are read from the view. Otherwise the default-constructed
            // preferences are written.
            if (isHMILoaded)
            {
                userPreference.CaptureVisible = View.GetWidget<ICaptureView>(WidgetType.CaptureData).IsVisible;
                userPreference.TriggerVisible = View.GetWidget<ITriggerView>(WidgetType.Trigger).IsVisible;
                userPreference.ChannelVisible = View.GetWidget<IChannelView>(WidgetType.Channel).IsVisible;
                userPreference.SettingsVisible = View.GetWidget<ISettingsView>(WidgetType.Settings).IsVisible;
                userPreference.SettingPanelWidth = View.SettingPanelWidth;
            }
            
            // Element 0 of the returned array is read as a bool that blocks the save, and element
            // 1 as the detail text for the user. fileName is passed by ref, so the check below
            // uses whatever name the helper leaves in it.
            object[] statusFile = Utility.IsFileOpenOrReadOnly(ref fileName);
            // The block applies only to a file that already exists; a new file goes straight to
            // saving.
            if (File.Exists(fileName) && (bool)statusFile[0])
            {
                // The message is the save-failed resource text, a line break and the helper's
                // detail. It is shown in an error box with a single OK button, and the method then
                // returns false without writing.
                List<string> modalArguments = new List<string>();
                modalArguments.Add(Resources.Exception_SaveConfig_Failed + '\n' + (string)statusFile[1]);
                MsgConf msgConf = new MsgConf(MsgIco.Error, MsgStyle.OK, MsgBt.MsgBtNone, Resources.Message_Title_Error);
                DialogService.DisplayMessageDialogBox(msgConf,scopeGUIBrick.Kernel, modalArguments);
                return false;
            }

            // Writes the scope configuration together with the collected preferences; the helper's
            // result becomes this method's result.
            return Utility.SaveScopeConfiguration(iScopeConfiguration, fileName, userPreference);
        }

        /// <summary>
        ///     Loads a scope configuration and all trace data from a file.
        /// </summary>
        /// <param name="ownerWindow">The owner window.</param>
        /// <returns>
        ///     False if no file was selected, True in any other case.
        /// </returns>
        public bool OpenConfig(IWin32Window ownerWindow)
        {
            // A null owner window means the view is not refreshed after loading.
            bool isHMILoaded = ownerWindow != null;
            
            // Opens a file dialog on the desktop folder with no default name and the scope
            // configuration filter.
            string fileName = Utility.GetFileOfTypeDialog(scopeGUIBrick.functionManager, scopeGUIBrick.Kernel, new FileDialogSettings(
                "OpenFileDialog", Environment.GetFolderPath(Environment.SpecialFolder.Desktop), "", Resources.ScopeConfig_FileFilter, false));
            //If file dialog is cancelled then fileName is null then return true
            if (fileName == null || OpenConfig(fileName, isHMILoaded))
            {
                // Returned on cancel as well as after loading. Device mismatch and invalid-file
                // exceptions from the load are not caught here and reach the caller.
                return true;
            }

            return false;
        }

        /// <summary>
        ///     Loads a scope configuration and all trace data from a file.
        /// </summary>
        /// <param name="fileName">The file name.</param>
        /// <param name="updateHMI">if set to <c>true</c> update Hmi.</param>
        /// <returns>
        ///     False if no file was selected, True in any other case.
        /// </returns>
        public bool OpenConfig(string fileName, bool updateHMI)
        {
            // Open configuration and reconfigure capabilities and parameters
            bool result = OpenConfiguration(fileName);
            
            // Refresh view automatically if we have previously associated this tool with our View. 
            // In BehaviorDriven this is never associated. Cannot use IsHostedHMI because when we reopen a new file, this flag hasn't been processed yet.
            if (updateHMI)
            {
                // The view is refreshed only when a file was actually read; an empty or missing
                // file name returns false and leaves the HMI as it is.
                if (result)
                {
                    // The reload happens first, and only then is ReconfigureKeepTrace called, when
                    // KeepTrace is set on the configuration.
                    View.ReloadData();
                    if(iScopeConfiguration.KeepTrace)
                    {
                        iScopeConfiguration.ReconfigureKeepTrace();
                    }
                }
            }
            
            // update al services contextualized for a Domain.
            ConfigureScopeService();
            // Returns true even when OpenConfiguration returned false. If OpenConfiguration
            // throws, ConfigureScopeService is not reached.
            return true;
        }

        /// <summary>
        ///     Loads the configuration.
        /// </summary>
        /// <param name="fileName">The file name.</param>
        /// <returns>
        ///     True if File exist and open is successful, otherwise False.
        /// </returns>
        /// <exception cref="DeviceMismatchException">
        ///     When the device DTMId or usedDevice don't matched.
        /// </exception>
        /// <exception cref="DD.FM.InvalidScopeConfigFileException">
        ///     When the format of channels nodes is different with the model definition.
        /// </exception>
        public bool OpenConfiguration(string fileName)
        {
            // An empty name or a file that does not exist returns false without throwing. Every
            // later failure is reported by exception instead.
            if (String.IsNullOrEmpty(fileName))
            {
                return false;
            }
            if (!File.Exists(fileName))
            {
                // file not found - fileName wrong!
                return false;
            }

            // Inside this block, a DeviceMismatchException passes through unchanged. Any other
            // exception, such as an XML load error, an absent node or attribute (which surfaces as
            // NullReferenceException) or an unknown enum name, becomes
            // InvalidScopeConfigFileException.
            try
            {
                //Validate XML file by schema 
                var schemaValidator = new SchemaValidator(fileName, scopeConfigurationFileSchemaPath);
                if (schemaValidator.Validate())
                {
                    throw new InvalidScopeConfigFileException();
                }

                // load configuration
                var xmlDoc = new XmlDocument();
                // With XmlResolver set to null, XmlDocument does not fetch external DTDs or
                // entities referenced by the file while loading.
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(fileName);

                // Only a document whose root element is ScopeConfig is read. Without that root,
                // all model updates are skipped, but trace links are still reset below and true is
                // returned.
                XmlNode configurationNode = xmlDoc.SelectSingleNode("ScopeConfig");

                if (configurationNode != null)
                {
                    //Check if scope supports the device
                    if (!iScopeConfiguration.DtmId.Equals(configurationNode["DtmId"].Attributes["value"].Value))
                    {
                        //No match Device DTMId for scope configurations.
                        throw new DeviceMismatchException(iScopeConfiguration.DtmId, iScopeConfiguration.UsedDevices);
                    }
                    //Used sub devices in scope configuration are supported
                    string[] usedSubDevices = iScopeConfiguration.UsedDevices.Split(',');
                    // The current sub-device names are copied into a list so each name from the
                    // file can be checked with Contains.
                    List<string> usedSubDevicesList = new List<string>(usedSubDevices.Length);

                    foreach (string subDevice in usedSubDevices)
                    {
                        usedSubDevicesList.Add(subDevice);
                    }

                    // Both lists are split on commas only, without trimming. With current devices
                    // "A,B,C", a file listing "A,C" matches. A file listing "A,D" fails on D, and
                    // "A, C" fails on " C".
                    string[] subDevicesFromConfig = configurationNode["UsedDevices"].Attributes["value"].Value.ToString().Split(',');

                    bool isMatched = true;
                    // Every device named in the file must exist in the current set; the current
                    // set may contain extra devices that the file does not mention.
                    foreach (string deviceInConfig in subDevicesFromConfig)
                    {
                        if (!usedSubDevicesList.Contains(deviceInConfig))
                        {
                            isMatched = false;
                        }
                    }

                    if (!isMatched)
                    {
                        //No match UsedDevices for scope configurations.
                        throw new DeviceMismatchException(iScopeConfiguration.DtmId, iScopeConfiguration.UsedDevices);
                    }
                    
                    //Match UsedDevices for scope configurations.
                    iScopeConfiguration.UsedDevices = configurationNode["UsedDevices"].Attributes["value"].Value;

                    // set selectedScopeType
                    selectedScopeType = (ScopeType) Enum.Parse(typeof (ScopeType), configurationNode["SelectedScopeType"].Attributes["value"].Value);
                    // The file's scope type is written to the field, the configuration and the
                    // device service directly, bypassing the SelectedScopeType setter. The view is
                    // therefore not notified here; the trace display is cleared at the end
                    // instead.
                    iScopeConfiguration.ActiveScopeType = selectedScopeType;
                    iDeviceParameterService.SetActiveScope(selectedScopeType);

                    // load Scope parameters
                    XmlNode slowScopeData = configurationNode["SlowScope"];
                    // SlowScope children are dispatched by element name, and unknown names are
                    // ignored. A missing SlowScope node makes this loop throw, which the catch
                    // turns into InvalidScopeConfigFileException.
                    foreach (XmlNode childNode in slowScopeData.ChildNodes)
                    {
                        switch (childNode.Name)
                        {
                            case "Sampling":
                                GetSampling(iScopeConfiguration.SlowScope.Sampling, childNode, ScopeType.SlowScope);
                                break;

                            case "ParametersSetting":
                                GetSettingsData(iScopeConfiguration.SlowScope.SettingsData, childNode);
                                break;

                            case "CaptureData":
                                GetCaptureData(iScopeConfiguration.SlowScope.Capture, childNode);
                                break;

                            case "SlowChannels":
                                // The slow scope's channel properties are reinitialised before
                                // GetChannels fills the list from the file.
                                iScopeConfiguration.ReInitializeChannelProperties(ScopeType.SlowScope);
                                GetChannels(iScopeConfiguration.SlowScope.Channels, childNode, ScopeType.SlowScope);
                                break;

                            case "SlowTriggers":
                                GetTriggers(iScopeConfiguration.SlowScope.Triggers, childNode, ScopeType.SlowScope);
                                break;
                        }
                    }
                    // Same dispatch as for SlowScope, except that the channel and trigger nodes
                    // are named FastChannels and FastTriggers and target the fast scope model.
                    XmlNode fastScopeData = configurationNode["FastScope"];
                    foreach (XmlNode childNode in fastScopeData.ChildNodes)
                    {
                        switch (childNode.Name)
                        {
                            case "Sampling":
                                GetSampling(iScopeConfiguration.FastScope.Sampling, childNode, ScopeType.FastScope);
                                break;

                            case "ParametersSetting":
                                GetSettingsData(iScopeConfiguration.FastScope.SettingsData, childNode);
                                break;

                            case "CaptureData":
                                GetCaptureData(iScopeConfiguration.FastScope.Capture, childNode);
                                break;

                            case "FastChannels":
                                // The fast scope's channel properties are reinitialised before
                                // GetChannels fills the list from the file.
                                iScopeConfiguration.ReInitializeChannelProperties(ScopeType.FastScope);
                                GetChannels(iScopeConfiguration.FastScope.Channels, childNode, ScopeType.FastScope);
                                break;

                            case "FastTriggers":
                                GetTriggers(iScopeConfiguration.FastScope.Triggers, childNode, ScopeType.FastScope);
                                break;
                        }
                    }
                    //load UserPreference
                    var userPreference = new UserPreference();
                    // Optional node. When it is absent, the default-constructed preferences are
                    // stored.
                    XmlNode userPreferenceData = configurationNode["UserPreference"];
                    if (userPreferenceData != null)
                    {
                        // Each known child sets one preference from its attributes. Unknown child
                        // names are ignored.
                        foreach (XmlNode childNode in userPreferenceData)
                        {
                            switch (childNode.Name)
                            {
                                case "SettingPanel":
                                    // A width that cannot be parsed becomes 0, because GetInt
                                    // falls back to zero.
                                    userPreference.SettingPanelWidth = GetInt(childNode.Attributes["Width"].Value);
                                    break;
                                
                                case "Channels":
                                    userPreference.ChannelVisible = GetBoolean(childNode.Attributes["Visible"].Value);
                                    // Channel nodes map to ActiveScope.Channels by position, and
                                    // ActiveScope is the scope selected above. Child n goes to
                                    // index n, and a channel without parameter info is skipped but
                                    // still uses up its index. For example, with children 0, 1 and
                                    // 2 where channel 1 has no info, only channels 0 and 2 change.
                                    // More children than channels raise an out-of-range exception,
                                    // reported as an invalid file.
                                    int i = 0;
                                    foreach (XmlNode channelNode in childNode)
                                    {
                                        if (iScopeConfiguration.ActiveScope.Channels[i].ChannelParamInfo != null)
                                        {
                                            iScopeConfiguration.ActiveScope.Channels[i].ChannelParamInfo.ChannelEnabled = GetBoolean(channelNode.Attributes["Enabled"].Value);
                                            // The colour is stored as a single ARGB integer. For
                                            // example, -16776961 (0xFF0000FF) gives opaque blue,
                                            // and an unparsable value gives 0, which is fully
                                            // transparent black.
                                            iScopeConfiguration.ActiveScope.Channels[i].ChannelParamInfo.ChannelColor = Color.FromArgb(GetInt(channelNode.Attributes["Color"].Value));
                                        }
                                        i++;
                                    }

                                    break;

                                case "Trigger":
                                    userPreference.TriggerVisible = GetBoolean(childNode.Attributes["Visible"].Value);
                                    break;

                                case "ParametersSetting":
                                    userPreference.SettingsVisible = GetBoolean(childNode.Attributes["Visible"].Value);
                                    break;
                            
                                case "Capture":
                                    userPreference.CaptureVisible = GetBoolean(childNode.Attributes["Visible"].Value);
                                    break;
                            }
                        }
                    }

                    // Replaces the stored preferences only on this path, that is, when the
                    // ScopeConfig root was found.
                    this.userPreferenceData = userPreference;
                }

                // clear internal link trace
                foreach (var selectChannelData in iScopeConfiguration.ChannelLinkList)
                {
                    // Every non-null channel link is reset to ActiveTrace 0. HasTrace therefore
                    // reports false after a load until a link gets an active trace again.
                    if (selectChannelData != null)
                    {
                        selectChannelData.ActiveTrace = 0;
                    }
                }
                // Every non-null trace is marked Free. GetFftConfiguration skips Free traces, so
                // after a load an FFT settings change redraws nothing until traces are filled
                // again.
                foreach (var trace in iScopeConfiguration.TraceDataList)
                {
                    if (trace != null)
                    {
                        trace.Type = TraceType.Free;
                    }
                }
                
                // Must clean Trace HMI to avoid Dirty binding tos iScopeConfiguration
                if (View != null)
                {
                    // Done after the model has been reset, so the display drops any binding to the
                    // traces it showed before the load.
                    View.ClearTraceHMI();
                }
            }
            catch (DeviceMismatchException)
            {
                // Rethrown with its original stack, so callers can tell a device mismatch apart
                // from a malformed file. This catch must stay above the general one, because C#
                // rejects a specific catch placed after catch (Exception).
                throw;
            }
            catch (Exception)
            {
                // The caught exception is not attached, so callers see only
                // InvalidScopeConfigFileException.
                throw new InvalidScopeConfigFileException();
            }
            // Also returned when the document had no ScopeConfig root, after the trace reset and
            // view clearing above.
            return true;
        }

        #region Scope configuration

        /// <summary>
        /// Falls back to zero on failure: "12" gives 12, while "abc", "" or null give 0.
        /// </summary>
        private static int GetInt(string value)
        {
            int outValue;
            Int32.TryParse(value, out outValue);
            return outValue;
        }

        /// <summary>
        ///     Gets the triggers data from the configuration file.
        /// </summary>
        /// <param name="triggers">The Triggers.</param>
        /// <param name="node">The new node.</param>
        /// <param name="scopeType">Type of the scope (fast/slow).</param>
        /// <exception cref="DD.FM.ParameterNotFoundException">
        ///     When the parameter path describe in the configuration file don't match with the device
        ///     parameter model.
        /// </exception>
        /// <exception cref="DD.FM.InvalidScopeConfigFileException">
        ///     When the format of triggers's nodes is different with the model definition.
        /// </exception>
        private void GetTriggers(Architecture.ScopeModel.Triggers triggers, XmlNode node, ScopeType scopeType)
        {
            // The slow and fast variants of the expert and standard nodes write into the same
            // Expert and Standard objects. Only the scopeType passed along tells the scopes apart,
            // and it is used for parameter lookup.
            foreach (XmlNode childNodes in node)
            {
                switch (childNodes.Name)
                {
                    case "SelectedDisplay":
                        // Enum.Parse is case-sensitive here, so a name that does not match a
                        // TriggerType member exactly throws and the load fails as an invalid file.
                        triggers.SelectedDisplay = (TriggerType) GetEnumValue(typeof (TriggerType), childNodes.Attributes["value"].Value);
                        break;
                    case "SlowExpertTriggers":
                        GetExpertTrigger(triggers.Expert, childNodes, scopeType);
                        break;
                    case "SlowStandardTriggers":
                        GetStandardTrigger(triggers.Standard, childNodes, scopeType);
                        break;
                    case "FastExpertTriggers":
                        GetExpertTrigger(triggers.Expert, childNodes, scopeType);
                        break;
                    case "FastStandardTriggers":
                        GetStandardTrigger(triggers.Standard, childNodes, scopeType);
                        break;
                }
            }
        }

        /// <summary>
        ///     Gets the expert triggers data.
        /// </summary>
        /// <param name="standardExpertTrigger">The standard expert trigger.</param>
        /// <param name="triggerNode">The trigger node.</param>
        /// <param name="scopeType">Type of the scope.</param>
        /// <exception cref="DD.FM.InvalidScopeConfigFileException">
        ///     When the format of trigger's nodes is different with the model definition.
        /// </exception>
        private void GetExpertTrigger(StandardExpertTrigger standardExpertTrigger, XmlNode triggerNode, ScopeType scopeType)
        {
            // A Trigger1 node, slow or fast, fills TriggerList[0], and a Trigger2 node fills
            // TriggerList[1]. Inside each, SelectedDelay and SelectedFilter set numeric values,
            // and any other child is treated as a condition id.
            foreach (XmlNode firstNode in triggerNode)
            {
                switch (firstNode.Name)
                {
                    case "SelectedMode":
                        // An id that is not in FmkTriggerModeList makes GetEnumDataObject return
                        // null, so Mode becomes null instead of the load failing.
                        standardExpertTrigger.Mode = GetEnumDataObject(iScopeConfiguration.FmkTriggerModeList, firstNode.Attributes["value"].Value);
                        break;
                    case "SlowExpertTrigger1":
                        foreach (XmlNode triggerNode1 in firstNode)
                        {
                            switch (triggerNode1.Name)
                            {
                                case "SelectedDelay":
                                    standardExpertTrigger.TriggerList[0].Delay = GetDouble(triggerNode1.Attributes["value"].Value);
                                    // continue advances the foreach to the next child, which skips
                                    // the AddCondition call below for delay and filter nodes.
                                    continue;
                                case "SelectedFilter":
                                    standardExpertTrigger.TriggerList[0].Filter = GetDouble(triggerNode1.Attributes["value"].Value);
                                    continue;                                
                            }

                            // The child's element name is the condition id. For example, a child
                            // named C1 fills the condition whose Id is "C1" in TriggerList[0]; a
                            // name with no matching condition makes AddCondition throw.
                            AddCondition(triggerNode1.Name, triggerNode1, standardExpertTrigger.TriggerList[0], scopeType);
                        }
                        break;
                    case "SlowExpertTrigger2":
                        foreach (XmlNode triggerNode1 in firstNode)
                        {
                            switch (triggerNode1.Name)
                            {
                                case "SelectedDelay":
                                    standardExpertTrigger.TriggerList[1].Delay = GetDouble(triggerNode1.Attributes["value"].Value);
                                    continue;
                                case "SelectedFilter":
                                    standardExpertTrigger.TriggerList[1].Filter = GetDouble(triggerNode1.Attributes["value"].Value);
                                    continue;
                            }

                            AddCondition(triggerNode1.Name, triggerNode1, standardExpertTrigger.TriggerList[1], scopeType);
                        }
                        break;
                    case "FastExpertTrigger1":
                        foreach (XmlNode triggerNode1 in firstNode)
                        {
                            switch (triggerNode1.Name)
                            {
                                case "SelectedDelay":
                                    standardExpertTrigger.TriggerList[0].Delay = GetDouble(triggerNode1.Attributes["value"].Value);
                                    continue;
                                case "SelectedFilter":
                                    standardExpertTrigger.TriggerList[0].Filter = GetDouble(triggerNode1.Attributes["value"].Value);
                                    continue;
                            }

                            AddCondition(triggerNode1.Name, triggerNode1, standardExpertTrigger.TriggerList[0], scopeType);
                        }
                        break;
                    case "FastExpertTrigger2":
                        foreach (XmlNode triggerNode1 in firstNode)
                        {
                            switch (triggerNode1.Name)
                            {
                                case "SelectedDelay":
                                    standardExpertTrigger.TriggerList[1].Delay = GetDouble(triggerNode1.Attributes["value"].Value);
                                    continue;
                                case "SelectedFilter":
                                    standardExpertTrigger.TriggerList[1].Filter = GetDouble(triggerNode1.Attributes["value"].Value);
                                    continue;
                            }

                            AddCondition(triggerNode1.Name, triggerNode1, standardExpertTrigger.TriggerList[1], scopeType);
                        }
                        break;
                }
            }
        }

        /// <summary>
        ///     Gets the standard triggers data.
        /// </summary>
        /// <param name="standardExpertTrigger">The standard expert trigger.</param>
        /// <param name="triggerNode">The trigger node.</param>
        /// <param name="scopeType">Type of the scope.</param>
        /// <exception cref="DD.FM.InvalidScopeConfigFileException">
        ///     When the format of trigger's nodes is different with the model definition.
        /// </exception>
        private void GetStandardTrigger(StandardExpertTrigger standardExpertTrigger, XmlNode triggerNode, ScopeType scopeType)
        {
            // Same layout as GetExpertTrigger, keyed on the Standard node names. Trigger1 nodes
            // fill TriggerList[0] and Trigger2 nodes fill TriggerList[1].
            foreach (XmlNode firstNode in triggerNode)
            {
                switch (firstNode.Name)
                {
                    case "SelectedMode":
                        // An unknown mode id also yields a null Mode here.
                        standardExpertTrigger.Mode = GetEnumDataObject(iScopeConfiguration.FmkTriggerModeList, firstNode.Attributes["value"].Value);
                        break;
                    case "SlowStandardTrigger1":
                        foreach (XmlNode triggerNode1 in firstNode)
                        {
                            switch (triggerNode1.Name)
                            {
                                case "SelectedDelay":
                                    standardExpertTrigger.TriggerList[0].Delay = GetDouble(triggerNode1.Attributes["value"].Value);
                                    continue;
                                case "SelectedFilter":
                                    standardExpertTrigger.TriggerList[0].Filter = GetDouble(triggerNode1.Attributes["value"].Value);
                                    continue;
                            }

                            // Any child that is neither a delay nor a filter is looked up as a
                            // condition of the first trigger by its element name.
                            AddCondition(triggerNode1.Name, triggerNode1, standardExpertTrigger.TriggerList[0], scopeType);
                        }
                        break;
                    case "SlowStandardTrigger2":
                        foreach (XmlNode triggerNode1 in firstNode)
                        {
                            switch (triggerNode1.Name)
                            {
                                case "SelectedDelay":
                                    standardExpertTrigger.TriggerList[1].Delay = GetDouble(triggerNode1.Attributes["value"].Value);
                                    continue;
                                case "SelectedFilter":
                                    standardExpertTrigger.TriggerList[1].Filter = GetDouble(triggerNode1.Attributes["value"].Value);
                                    continue;
                            }

                            AddCondition(triggerNode1.Name, triggerNode1, standardExpertTrigger.TriggerList[1], scopeType);
                        }
                        break;
                    case "FastStandardTrigger1":
                        foreach (XmlNode triggerNode1 in firstNode)
                        {
                            switch (triggerNode1.Name)
                            {
                                case "SelectedDelay":
                                    standardExpertTrigger.TriggerList[0].Delay = GetDouble(triggerNode1.Attributes["value"].Value);
                                    continue;
                                case "SelectedFilter":
                                    standardExpertTrigger.TriggerList[0].Filter = GetDouble(triggerNode1.Attributes["value"].Value);
                                    continue;
                            }

                            AddCondition(triggerNode1.Name, triggerNode1, standardExpertTrigger.TriggerList[0], scopeType);
                        }
                        break;
                    case "FastStandardTrigger2":
                        foreach (XmlNode triggerNode1 in firstNode)
                        {
                            switch (triggerNode1.Name)
                            {
                                case "SelectedDelay":
                                    standardExpertTrigger.TriggerList[1].Delay = GetDouble(triggerNode1.Attributes["value"].Value);
                                    continue;
                                case "SelectedFilter":
                                    standardExpertTrigger.TriggerList[1].Filter = GetDouble(triggerNode1.Attributes["value"].Value);
                                    continue;
                            }

                            AddCondition(triggerNode1.Name, triggerNode1, standardExpertTrigger.TriggerList[1], scopeType);
                        }
                        break;
                }
            }
        }

        /// <summary>
        ///     Adds the triggers condition.
        /// </summary>
        /// <param name="triggerId">The trigger identifier.</param>
        /// <param name="trigger1">The trigger1.</param>
        /// <param name="trigger">The  actual trigger.</param>
        /// <param name="scopeType">Type of the scope.</param>
        /// <exception cref="DD.FM.ParameterNotFoundException">
        ///     When the parameter path describe in the configuration file don't match with the device
        ///     parameter model.
        /// </exception>
        /// <exception cref="DD.FM.InvalidScopeConfigFileException">
        ///     When the format of trigger's condition nodes is different with the model definition.
        /// </exception>
        private void AddCondition(string triggerId, XmlNode trigger1, Architecture.ScopeModel.TriggerData trigger, ScopeType scopeType)
        {
            // An element name with no matching condition in this trigger stops the load with
            // InvalidScopeConfigFileException.
            TriggerCondition triggerCondition = GetTriggerCondition(triggerId, trigger);

            if (triggerCondition == null)
            {
                throw new InvalidScopeConfigFileException();
            }

            // Children are processed in document order. ParameterDeviceName must come before
            // ParameterPath, because the device model lookup runs only if both are non-empty when
            // ParameterPath is read.
            foreach (XmlNode triggerNode in trigger1)
            {
                switch (triggerNode.Name)
                {
                    case "ParameterDeviceName":
                        triggerCondition.ParameterDeviceName = triggerNode.Attributes["value"].Value;
                        break;
                    case "ParameterPath":
                        triggerCondition.ParameterPath = triggerNode.Attributes["value"].Value;
                        
                        // ParameterValue can be empty
                        if (!string.IsNullOrEmpty(triggerCondition.ParameterPath) 
                            && !string.IsNullOrEmpty(triggerCondition.ParameterDeviceName))
                        {
                            // Resolves the device name and path against the root device model for
                            // the given scope type.
                            var trigParameterInfo =
                                (TriggerParameterInfo) Utility.GetParameterInfoFromDeviceModel<TriggerParameterInfo>(iDeviceParameterService.RootDeviceModel, scopeType,
                                                                     triggerCondition.ParameterDeviceName, triggerCondition.ParameterPath);

                            // change this because we need a newInstance and not a the trigger passed by reference
                            if (trigParameterInfo != null)
                            {
                                // Only Id, Parameter, ScopeMapping and DeviceName are carried over
                                // into the condition's new TriggerParameterInfo.
                                var tempParameterInfo = new TriggerParameterInfo(trigParameterInfo.Id, trigParameterInfo.Parameter, trigParameterInfo.ScopeMapping);
                                tempParameterInfo.DeviceName = trigParameterInfo.DeviceName;
                                triggerCondition.TriggerParameter = tempParameterInfo;
                            }
                            else
                            {
                                // Raised when the device model cannot resolve the path; the
                                // message carries the path from the file.
                                throw new ParameterNotFoundException(triggerCondition.ParameterPath);
                            }
                        }
                        break;
                    case "Selected":
                        // Anything other than a true/false string sets the condition to disabled.
                        triggerCondition.Enabled = GetBoolean(triggerNode.Attributes["value"].Value);
                        break;
                    case "Type":
                        
                        // An unknown type id leaves Type null, since GetEnumDataObject returns
                        // null when nothing matches.
                        triggerCondition.Type = GetEnumDataObject(iScopeConfiguration.FmkTriggerConditionTypeList,
                                                                  triggerNode.Attributes["value"].Value);
                        break;
                    case "LinkedWithCondition":
                        // LinkType is set only when link types exist and the attribute is
                        // non-empty; otherwise it keeps its previous value.
                        if (iScopeConfiguration.FmkTriggerMultiConditionLinksList.Count > 0
                            && !string.IsNullOrEmpty(triggerNode.Attributes["value"].Value))
                        {
                            triggerCondition.LinkType = GetEnumDataObject(iScopeConfiguration.FmkTriggerMultiConditionLinksList,
                                                                      triggerNode.Attributes["value"].Value);
                        }
                        break;
                    case "Value1":
                        // Both values are stored as raw strings without parsing.
                        triggerCondition.Value1 = triggerNode.Attributes["value"].Value;
                        break;
                    case "Value2":
                        triggerCondition.Value2 = triggerNode.Attributes["value"].Value;
                        break;
                }
            }
        }

        /// <summary>
        ///     Gets the trigger condition.
        /// </summary>
        /// <param name="triggerId">The trigger identifier.</param>
        /// <param name="trigger">The trigger.</param>
        /// <returns>
        ///     The actual trigger, null if not found.
        /// </returns>
        private TriggerCondition GetTriggerCondition(string triggerId, Architecture.ScopeModel.TriggerData trigger)
        {
            // The first condition whose Id equals the given id, compared case-sensitively, is
            // returned; null means none matched.
            foreach (TriggerCondition triggerCondition in trigger.Conditions)
            {
               if(triggerCondition.Id.Equals(triggerId))
               {
                   return triggerCondition;
               }
            }
            return null;
        }

        /// <summary>
        ///     Gets the enum value.
        /// </summary>
        /// <param name="type">The type of the enum.</param>
        /// <param name="value">The value of the enum.</param>
        /// <returns>The enum value.</returns>
        private object GetEnumValue(Type type, string value)
        {
            // Enum.Parse with a type and a string is case-sensitive and throws ArgumentException
            // for names that are not members.
            return Enum.Parse(type, value);
        }

        /// <summary>
        ///     Gets the channels data from the configuration file.
        /// </summary>
        /// <param name="list">The channel information list.</param>
        /// <param name="nodes">The node of the channel.</param>
        /// <param name="scopeType">Type of the scope.</param>
        /// <exception cref="DD.FM.ParameterNotFoundException">
        ///     When the parameter path describe in the configuration file don't match with the device parameter
        ///     model.
        /// </exception>
        /// <exception cref="DD.FM.InvalidScopeConfigFileException">
        ///     When the format of channel's nodes is different with the model definition.
        /// </exception>
        private void GetChannels(List<ChannelInfo> list, XmlNode nodes, ScopeType scopeType)
        {
            // i tracks the position in list, and each node advances it by one whether or not it
            // has a path. With paths "P1", "" and "P3", list[0] and list[2] get parameter info and
            // list[1] has its info cleared. More nodes than list entries raise an out-of-range
            // exception.
            int i = 0;
            foreach (XmlNode node in nodes)
            {
                // A node missing either attribute throws NullReferenceException here, which the
                // caller reports as an invalid file.
                string path = node.Attributes["ParameterPath"].Value;
                string deviceName = node.Attributes["ParameterDeviceName"].Value;

                if (!string.IsNullOrEmpty(path))
                {
                    // Unlike trigger conditions, the resolved channel info object is stored
                    // directly.
                    var chParameterInfo = (ChannelParameterInfo) Utility.GetParameterInfoFromDeviceModel<ChannelParameterInfo>(iDeviceParameterService.RootDeviceModel, scopeType, deviceName, path);

                    if (chParameterInfo != null)
                    {
                        list[i].DeviceName = deviceName;
                        list[i].ParameterPath = path;
                        list[i].ChannelParamInfo = chParameterInfo;
                    }
                    else
                    {
                        // Thrown before i advances; the load stops at the first channel the device
                        // model cannot resolve.
                        throw new ParameterNotFoundException(path);
                    }

                    i++;
                }
                else
                {
                    // For an empty path only ChannelParamInfo is cleared; DeviceName and
                    // ParameterPath keep their earlier values.
                    list[i].ChannelParamInfo = null;
                    i++;
                }
            }
        }

        /// <summary>
        ///     Gets the capture data from the configuration file.
        /// </summary>
        /// <param name="capture">The capture.</param>
        /// <param name="nodes">The node of the capture.</param>
        private void GetCaptureData(Architecture.ScopeModel.CaptureData capture, XmlNode nodes)
        {
            // Each known child sets one field and unknown names are ignored. continue here behaves
            // like break, since nothing follows the switch.
            foreach (XmlNode node in nodes)
            {
                switch (node.Name)
                {
                    case "CaptureDataEnable":
                        // A value that is not a true/false string disables capture, because
                        // GetBoolean falls back to false.
                        capture.CaptureEnable = GetBoolean(node.Attributes["value"].Value);
                        continue;
                    case "ParameterDeviceNamesList":
                        // The three list values are copied as single raw strings; splitting them
                        // into entries is left to the capture model.
                        capture.ModelParameterDeviceNamesList = node.Attributes["value"].Value;
                        continue;
                    case "ParametersList":
                        capture.ModelParametersList = node.Attributes["value"].Value;
                        continue;
                    case "ParametersValues":
                        capture.ModelParametersValues = node.Attributes["value"].Value;
                        continue;
                }
            }
        }

        /// <summary>
        ///     Gets the settings data from configuration file.
        /// </summary>
        /// <param name="scopeParameterSettingsData">The scope parameter settings data.</param>
        /// <param name="nodes">The node of the settings.</param>
        private void GetSettingsData(ScopeParameterSettingsData scopeParameterSettingsData, XmlNode nodes)
        {
            // Copies the three list strings unparsed. Any other child element is ignored.
            foreach (XmlNode node in nodes)
            {
                switch (node.Name)
                {
                    case "ParameterDeviceNamesList":
                        scopeParameterSettingsData.ModelParameterDeviceNamesList = node.Attributes["value"].Value;
                        continue;
                    case "ParametersList":
                        scopeParameterSettingsData.ModelParametersList = node.Attributes["value"].Value;
                        continue;
                    case "ParametersValues":
                        scopeParameterSettingsData.ModelParametersValues = node.Attributes["value"].Value;
                        continue;
                }
            }
        }

        /// <summary>
        ///     Gets the sampling data from the configuration file.
        /// </summary>
        /// <param name="samplingData">The sampling data.</param>
        /// <param name="nodes">The nodes.</param>
        /// <param name="scopeType">Type of the scope.</param>
        private void GetSampling(SamplingData samplingData, XmlNode nodes, ScopeType scopeType)
        {
            // NbOfPoints, Duration and Rate are parsed as doubles, falling back to 0; for example,
            // "250" gives 250.0 and "" gives 0. PresetRate is kept as the raw string.
            foreach (XmlNode node in nodes)
            {
                switch (node.Name)
                {
                    case "SelectedNbOfPoints":
                        samplingData.NbOfPoints = GetDouble(node.Attributes["value"].Value);
                        continue;
                    case "SelectedDuration":
                        samplingData.Duration = GetDouble(node.Attributes["value"].Value);
                        continue;
                    case "SelectedRate":
                        samplingData.Rate = GetDouble(node.Attributes["value"].Value);
                        continue;
                    case "SelectedPresetRate":
                        samplingData.PresetRate = node.Attributes["value"].Value;
                        continue;
                }
            }
        }

        /// <summary>
        /// Boolean.TryParse ignores case and surrounding spaces: "True" and " false " parse, while
        /// "1", "yes" and null give false.
        /// </summary>
        private static bool GetBoolean(string value)
        {
            bool outValue;
            Boolean.TryParse(value, out outValue);
            return outValue;
        }

        private static double GetDouble(string value)
        {
            // Falls back to 0.0 on failure, so malformed numbers do not abort the load.
            double outValue;
            Double.TryParse(value, out outValue);
            return outValue;
        }

        /// <summary>
        ///     Gets the selected enum data.
        /// </summary>
        /// <param name="list">The enum list.</param>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        private EnumDataObject GetEnumDataObject(IEnumerable<EnumDataObject> list, string value)
        {
            // Ids are compared ignoring case with invariant rules, so "abc" matches an entry with
            // Id "ABC". The first match wins, and null is returned when nothing matches.
            EnumDataObject enumDataObject = null;
            foreach (EnumDataObject dataObject in list)
            {
                if (dataObject.Id.Equals(value, StringComparison.InvariantCultureIgnoreCase))
                {
                    enumDataObject = dataObject;
                    break;
                }
            }
            return enumDataObject;
        }

        #endregion Scope configuration

        /// <summary>
        ///     Imports a trace from a file.
        /// </summary>
        /// <param name="fileName">The input file name with path.</param>
        /// <returns>True if the import was successful.</returns>
        public bool ImportTrace(string fileName)
        {
            // Delegates entirely to the scope configuration and returns its result.
            return iScopeConfiguration.ImportTrace(fileName);
        }

        /// <summary>
        ///     Exports the trace.
        /// </summary>
        /// <param name="domainId">The domain id.</param>
        /// <param name="fileName">The output file name with path.</param>
        public void ExportTrace(string domainId, string fileName)
        {
            // Fetches the configuration service again into a local variable, which is then used
            // for the export below.
            IScopeConfiguration iScopeConfiguration = servicesManager.GetService<IScopeConfiguration>();

            // Same blocking check as SaveConfig, but with the trace-specific message. When it
            // applies, nothing is written and the method returns silently after the message box.
            object[] statusFile = Utility.IsFileOpenOrReadOnly(ref fileName);
            if (File.Exists(fileName) && (bool)statusFile[0])
            {
                List<string> modalArguments = new List<string>();
                modalArguments.Add(Resources.Exception_SaveTraces_Failed + '\n' + (string)statusFile[1]);
                MsgConf msgConf = new MsgConf(MsgIco.Error, MsgStyle.OK, MsgBt.MsgBtNone, Resources.Message_Title_Error);
                DialogService.DisplayMessageDialogBox(msgConf, scopeGUIBrick.Kernel, modalArguments);
                return;
            }

            // The export writes the domain id, the device DtmId, the used sub-devices and the
            // whole trace list.
            ExportTraceData.WriteFile(domainId, iScopeConfiguration.DtmId, iScopeConfiguration.UsedDevices, iScopeConfiguration.TraceDataList, fileName);
        }

        /// <summary>
        ///     Gets the FFT configuration.
        /// </summary>
        public void GetFftConfiguration()
        {
            IScopeConfiguration iScopeConfiguration = servicesManager.GetService<IScopeConfiguration>();
            // A new FftSettings built from the current setting is passed as the dialog's only
            // argument.
            FftSettings fftSettingData = new FftSettings(iScopeConfiguration.FftSetting);
            object[] viewResponse = DialogService.ShowDialog("FftConfiguration", scopeGUIBrick.Kernel, new object[]
            {
                fftSettingData
            });

            // A null response is treated as the dialog not being defined and raises
            // InvalidOperationException naming FftConfiguration.
            if (viewResponse == null)
            {
                throw new InvalidOperationException(string.Format(Resources.Exception_DialogPanelNotDefined, "FftConfiguration"));
            }
            // The first element must be an object array holding the button text at [0] and the
            // edited FftSettings at [1]. A non-array first element, or an empty array, leaves
            // everything unchanged.
            object[] okCancelArgument = viewResponse[0] as object[];
            if (okCancelArgument == null)
            {
                return;
            }

            if (okCancelArgument.Length > 0)
            {
                string okCancel = (string)okCancelArgument[0];

                // Any text other than "OK" counts as cancel, so nothing is changed.
                if (okCancel.Equals("OK"))
                {
                    // When the returned settings compare equal with == to the current ones,
                    // nothing is updated or redrawn.
                    if (iScopeConfiguration.FftSetting == (FftSettings)okCancelArgument[1])
                    {
                        return;
                    }

                    iScopeConfiguration.FftSetting = (FftSettings)okCancelArgument[1];
                    // A redraw happens only while the FFT display is active and a trace presenter
                    // exists, that is, after OnViewSet has run.
                    if (iScopeConfiguration.ActiveDisplayType == TraceDisplayType.FFT && traceController != null)
                    {
                        // The existing points are cleared first; each non-Free trace then has FFT
                        // reapplied and is pushed to the view by id, and auto-scaling runs once
                        // after all traces are done.
                        traceController.View.ClearDataPoints();
                        // gets all valid trace which are defined.
                        foreach (var trace in this.iScopeConfiguration.TraceDataList)
                        {
                            // Free is not valid data stored
                            if (trace.Type != TraceType.Free)
                            {
                                trace.ApplyFFT();
                                traceController.View.UpdateTraceData(trace.Id, trace.Data);
                            }
                        }
                        traceController.View.AutoScale();
                    }
                }
            }
        }

        #endregion
        /// <summary>
        ///     Reload the HMI.
        /// </summary>
        public void ReloadScopeHmi()
        {
            // Guarded like the device change handler, so calling it before a view is attached does
            // nothing.
            if (View != null)
            {
                View.ReloadData();
            }
        }

        /// <summary>
        /// Indicator to know if a trace is present.
        /// </summary>
        public bool HasTrace
        {
            // True when some channel link has ActiveTrace above 0 and its first trace holds
            // points. For example, links with ActiveTrace 0 and 2, where the second link's
            // Traces[0] has 10 points, give true. Right after OpenConfiguration every link is 0,
            // so the result is false.
            get
            {
                bool traceExist = false;
                IScopeConfiguration iScopeConfiguration = servicesManager.GetService<IScopeConfiguration>();
                foreach (var item in iScopeConfiguration.ChannelLinkList)
                {
                    if (item.ActiveTrace > 0)
                    {
                        if (item.Traces[0].Data.Count > 0)
                        {
                            traceExist = true;
                        }
                    }
                }
                return traceExist;
            }
        }
    }
}
