/*
 * Shows a drive-and-motor information panel: a six-column identification grid (drive row, motor
 * row), a nine-row label/value ratings grid, an editable axis name and the DTM version. Values
 * arrive as Linker notifications: RegisterDriveLinks binds link keys to parameter paths, and
 * NotificationLinkedDataHasChanged looks each key up in linkUpdaters and calls its updater.
 * BuildLayout must run first; it registers the links and subscribes to two extra-data attributes,
 * a supported-protocols list driving a compliance warning and a toggle that recolors cells against
 * the physical topology. DestroyLayout undoes this once per build. The apply button writes the
 * axis name and downloads it to the drive.
 */
#pragma warning disable 1591

using System;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;



using RENLAVO.SysDev;
using RENLAVO.SysDev.Architecture;

using RENLAVO.Servo4Modbus;
using Servo4TopologyPanel.Properties;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Parameters;

namespace Servo4Topology
{
	/// <summary>
	/// Class defining the contents of option "Information" of the topology tree in the project browser
	/// </summary>
	public partial class InformationTopologyPanel : TopologyBase
	{
        #region CONST
        /// <summary>
        /// Number of rows created in grid; it must equal the number of GridRows members, because
        /// SetGridValue indexes rows directly by those enum values.
        /// </summary>
        private const int NB_GRID_ROWS = 2;
        private const String SYNCHRONIZED_STATE = "synchronizedMode";
        /// <summary>
        /// Set by RegisterDriveLinks and cleared by UnregisterDriveLinks; axis name, motor serial
        /// number and motor firmware lookups read through it, and applyAxisNameButton_Click returns
        /// at once while it is null.
        /// </summary>
        protected ParametersManager.Architecture.IParametersManagerPort drivePM = null;
        /// <summary>
        /// Maps each link key to the method that applies its new value.
        /// NotificationLinkedDataHasChanged dispatches through it, and UnregisterDriveLinks walks
        /// the same keys to drop links. A key added here is therefore also unregistered there. With
        /// object keys, the default comparer still calls string's value Equals, so a notified id
        /// with equal text finds its entry.
        /// </summary>
        private readonly Dictionary<Object, LinkUpdaterDelegate> linkUpdaters;
        /// <summary>
        /// Keys are "DEV#" plus a sub-device name; RefreshLinksToAllLoadedDevices calls the entry
        /// for each loaded sub-device, and only "DEV#Drive" is filled in the constructor.
        /// </summary>
        private readonly Dictionary<String, DeviceLinkUnlinkDelegate> registerLinks;
        private readonly Dictionary<String, DeviceLinkUnlinkDelegate> unregisterLinks;
        /// <summary>
        /// Link identifiers handed to the Linker and used as linkUpdaters keys; SID_Vendor and
        /// SID_DriveSerNo are also inserted as attribute names into the connection database path in
        /// RegisterDriveLinks.
        /// </summary>
        internal class LinkKey
        {
            internal const string DRIVE_FIRMWARE = "Drive_Firmware version";
            internal const string DRIVE_REFERENCE = "Drive_Reference";
            internal const string MAND_UNAME1 = "ID_P9_06";
            internal const string MAND_UNAME2 = "ID_P9_07";
            internal const string MAND_UNAME3 = "ID_P9_08";
            internal const string MAND_UNAME4 = "ID_P9_09";
            internal const string MOTACS_NMAXMOTOR = "ID_P13_04";
            internal const string MOTACS_NNOM = "ID_P13_05";
            internal const string MOTACS_SERIAL1 = "ID_P13_27";
            internal const string MOTACS_SERIAL2 = "ID_P13_28";
            internal const string MOTACS_SERIAL3 = "ID_P13_29";
            internal const string MOTACS_SERIAL4 = "ID_P13_30";
            internal const string MOTACS_SERIAL5 = "ID_P13_31";
            internal const string MOTACS_TQNOM = "ID_P13_08";
            internal const string MOTOR_REFERENCE = "Motor_Reference";
            internal const string MOTOR_FAMILY = "Motor_Family";
            internal const string SID_DriveSerNo = "DriveSerialNumber";
            internal const string SID_Vendor = "VendorName";
        }

        /// <summary>
        /// Signature of the per-device register and unregister actions stored in registerLinks and
        /// unregisterLinks.
        /// </summary>
        private delegate void DeviceLinkUnlinkDelegate();

        /// <summary>
        /// Signature of the updaters in linkUpdaters; the argument is the raw value from the Linker
        /// and may be null or a non-string.
        /// </summary>
        private delegate void LinkUpdaterDelegate(Object newValue);

        /// <summary>
        /// Row indexes of grid, matching the two rows the constructor adds and labels "Drive" and
        /// "Motor".
        /// </summary>
        private enum GridRows
        {
            DRIVE = 0,
            MOTOR = 1
        }

        /// <summary>
        /// Column indexes of grid; the order must match the six columns added in
        /// InitializeComponent: device, reference, serial number, firmware number, firmware
        /// version, vendor.
        /// </summary>
        private enum GridColumns
        {
            DEVICE = 0,
            REF = 1,
            SERNO = 2,
            FMW_NO = 3,
            FMW_VERS = 4,
            VENDOR = 5
        }

        /// <summary>
        /// Row indexes of driveMotorSettingsGrid; each value must equal the position at which the
        /// constructor adds that row, or updates land in the wrong row.
        /// </summary>
        private enum driveMotorSettingsGridRow
        {
            FIELDBUSINTERFACE=0, FEEDBACKTYPE=1, VOLTAGE=2, PEAK_CURRENT=3,CONTINUEOUS_CURRENT=4, MAXIMAL_VELOCITY=5, CONTINEOUS_VELOCITY=6, NOMINAL_TORQUE=7, NOMINAL_POWER=8,
        }

        /// <summary>
        /// Column 0 holds the resource label text, column 1 the value that the update methods
        /// overwrite.
        /// </summary>
        private enum driveMotorSettingsGridColumns
        {
            LABEL = 0, VALUE
        }

        /// <summary>
        /// Holds the drive reference and the combined firmware text, which arrive through separate
        /// notifications, so every drive rating can be recomputed when either changes; firmware
        /// number and version are derived on each read.
        /// </summary>
        private class driveIdentification
        {
            internal string reference { get; set; }
            internal string firmwareNumberAndVersion { get; set; }

            /// <summary>
            /// Both start empty so the derived getters and rating lookups never receive null before
            /// the first notification.
            /// </summary>
            public driveIdentification()
            {
                firmwareNumberAndVersion = String.Empty;
                reference = String.Empty;
            }

            /// <summary>
            /// Version including revision, shown in the grid; FirmwareVersion, without revision, is
            /// what the rating lookups receive.
            /// </summary>
            public String FirmwareVersionWithRevision
            {
                get
                {
                    return Servo4utils.ServoUtils.GetFirmwareVersion(firmwareNumberAndVersion, true);
                }
            }

            public String FirmwareVersion
            {
                get
                {
                    return Servo4utils.ServoUtils.GetFirmwareVersion(firmwareNumberAndVersion, false);
                }
            }

            public String FirmwareNumber
            {
                get
                {
                    return Servo4utils.ServoUtils.GetFirmwareNumber(firmwareNumberAndVersion);
                }
            }
        }

        #endregion

        /// <summary>
        /// One shared instance written by UpdateDriveReference and UpdateDriveFirmwareVersion and
        /// read by all drive rating updaters.
        /// </summary>
        private readonly driveIdentification driveIdent = new driveIdentification();
        /// <summary>
        /// Guard making DestroyLayout's teardown run once per BuildLayout; BuildLayout resets it.
        /// </summary>
        private bool alreadyDestroyed;

        private DeviceBrick drive = null;
        

        /// <summary>
        /// Status bar label attribute found by RegisterSupportedCommDtmProtocolAttribute;
        /// supportedProtocolsAtt_ValueChanged writes the compliance warning or an empty text into
        /// it.
        /// </summary>
        private ParametersManager.Valorizations.Attributes.IAttribute warningMessageLabelAttribute;
        /// <summary>
        /// Kept so UpdateDriveReference can rerun the compliance check against the current protocol
        /// list when the drive reference changes.
        /// </summary>
        private ParametersManager.Valorizations.Attributes.IAttribute supportedProtocolsAtt;


		public InformationTopologyPanel() : base()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
            // Creates the two empty rows that GridRows indexes into; every SetGridValue call
            // depends on them existing.
            this.grid.Rows.Add(NB_GRID_ROWS);
            SetGridValue(GridRows.DRIVE, GridColumns.DEVICE, "Drive");
            SetGridValue(GridRows.MOTOR, GridColumns.DEVICE, "Motor");
            

            // add driveMotor View rows
            driveMotorSettingsGrid.Rows.Add(global::Servo4TopologyPanel.Properties.Resources.LABEL_FIELDBUS_INTERFACE_Text, "---");          
            // This row and the ones around it are added in driveMotorSettingsGridRow order,
            // FIELDBUSINTERFACE first; the dashed texts are placeholders until an updater writes a
            // value.
            driveMotorSettingsGrid.Rows.Add(global::Servo4TopologyPanel.Properties.Resources.LABEL_FEEDBACK_TYPE_Text, "---");            
            driveMotorSettingsGrid.Rows.Add(global::Servo4TopologyPanel.Properties.Resources.LABEL_VOLTAGE_Text, "--- V");            
            // The current placeholders show two units, but the updaters replace the whole cell
            // with whatever text the lookup returns.
            driveMotorSettingsGrid.Rows.Add(global::Servo4TopologyPanel.Properties.Resources.LABEL_PEAK_CURRENT_Text, "--- A (--- Arms)");             
            driveMotorSettingsGrid.Rows.Add(global::Servo4TopologyPanel.Properties.Resources.LABEL_CONTINUOUS_CURRENT_Text, "--- A (--- Arms)");
            // The speed and torque updaters write the raw linked value with ToString, so the unit
            // suffix shown in these placeholders is not kept.
            driveMotorSettingsGrid.Rows.Add(global::Servo4TopologyPanel.Properties.Resources.LABEL_MAXIMAL_VELOCITY_Text, "--- rpm");            
            driveMotorSettingsGrid.Rows.Add(global::Servo4TopologyPanel.Properties.Resources.LABEL_CONTINUOUS_VELOCITY_Text, "--- rpm");            
            driveMotorSettingsGrid.Rows.Add(global::Servo4TopologyPanel.Properties.Resources.LABEL_NOMINAL_TORQUE_Text, "--- Nm");            
            driveMotorSettingsGrid.Rows.Add(global::Servo4TopologyPanel.Properties.Resources.LABEL_NOMINAL_POWER_Text, "--- kW");             
            

			// The readonly dictionaries can only be assigned in the constructor, so all keys must
			// be known here.
			registerLinks = new Dictionary<String, DeviceLinkUnlinkDelegate>();
			unregisterLinks = new Dictionary<String, DeviceLinkUnlinkDelegate>();
			registerLinks.Add("DEV#Drive", new DeviceLinkUnlinkDelegate(RegisterDriveLinks));
			unregisterLinks.Add("DEV#Drive", new DeviceLinkUnlinkDelegate(UnregisterDriveLinks));

			linkUpdaters = new Dictionary<object, LinkUpdaterDelegate>();
			// Keys must be distinct: Dictionary.Add throws ArgumentException on a duplicate and
			// construction would fail.
			linkUpdaters.Add(PATH_DRIVE_REFERENCE,              new LinkUpdaterDelegate(UpdateDriveReference));
			linkUpdaters.Add(PATH_DRIVE_FIRMWARE_VERSION,       new LinkUpdaterDelegate(UpdateDriveFirmwareVersion));
			// The four axis name parts share one updater that rereads the whole name, so a change
			// to any part refreshes the full text.
			linkUpdaters.Add(LinkKey.MAND_UNAME1,         new LinkUpdaterDelegate(UpdateAxisName));
			linkUpdaters.Add(LinkKey.MAND_UNAME2,         new LinkUpdaterDelegate(UpdateAxisName));
			linkUpdaters.Add(LinkKey.MAND_UNAME3,         new LinkUpdaterDelegate(UpdateAxisName));
			linkUpdaters.Add(LinkKey.MAND_UNAME4,         new LinkUpdaterDelegate(UpdateAxisName));
			linkUpdaters.Add(ID_MOTACS_NNOM,    new LinkUpdaterDelegate(UpdateMotorRatedSpeed));
			linkUpdaters.Add(ID_MOTACS_TQNOM,   new LinkUpdaterDelegate(UpdateMotorRatedTorque));
			linkUpdaters.Add(ID_MOTACS_NMAXMOTOR, new LinkUpdaterDelegate(UpdateMotorMaximumSpeed));
			// The five serial number parts likewise share one updater that rebuilds the full
			// serial number from drivePM.
			linkUpdaters.Add(LinkKey.MOTACS_SERIAL1, new LinkUpdaterDelegate(UpdateMotorSerialNumber));
			linkUpdaters.Add(LinkKey.MOTACS_SERIAL2, new LinkUpdaterDelegate(UpdateMotorSerialNumber));
			linkUpdaters.Add(LinkKey.MOTACS_SERIAL3, new LinkUpdaterDelegate(UpdateMotorSerialNumber));
			linkUpdaters.Add(LinkKey.MOTACS_SERIAL4, new LinkUpdaterDelegate(UpdateMotorSerialNumber));
			linkUpdaters.Add(LinkKey.MOTACS_SERIAL5, new LinkUpdaterDelegate(UpdateMotorSerialNumber));
			linkUpdaters.Add(PATH_MOTOR_REFERENCE,     new LinkUpdaterDelegate(UpdateMotorReference));
			linkUpdaters.Add(PATH_MOTOR_FAMILY,        new LinkUpdaterDelegate(UpdateMotorFamily));

			// These two keys point into the system connection database rather than the drive
			// model; see RegisterDriveLinks.
			linkUpdaters.Add(LinkKey.SID_Vendor,          new LinkUpdaterDelegate(UpdateSIDVendor));
			linkUpdaters.Add(LinkKey.SID_DriveSerNo,      new LinkUpdaterDelegate(UpdateSIDDriveSerNo));
		}

        /// <summary>
        /// Sets up the panel each time it is shown: resolves the System device, rebinds links,
        /// shows the DTM version, subscribes to the two extra-data attributes and applies the match
        /// colors at once.
        /// </summary>
        public override void BuildLayout(string context)
        {
            // Cleared so a DestroyLayout after this rebuild runs its teardown again.
            alreadyDestroyed = false;

            // hide the "Action on Topology" panel
            panelTopologyActions.Visible = false;

            // Resolves the domain id, the System device and its parameters manager only on the
            // first build; later builds reuse them.
            if (topologyPM == null)
            {
                dtmName = kernel.DomainId;
                system = (SystemDeviceBrick)Servo4utils.ServoUtils.GetDevice(kernel, "System");
                topologyPM = system.ParametersManager;
            }

            // Now re-register links to all loaded devices
            RefreshLinksToAllLoadedDevices();

            // The version label is filled once per build, not through a link.
            UpdateDTMVersion();

            // Check if CDTM supports the device which is connect to the PC
            RegisterSupportedCommDtmProtocolAttribute();

            // Register onto Topology tree color refresh attribute.
            RegisterTopologyGridColorUpdateRequiredToggleAttribute();
            // Direct call with a null attribute, which the handler ignores, so cell colors match
            // the physical topology now rather than only after the next toggle change.
            TopologyGridColorUpdateRequiredToggleAtt_ValueChanged(this, null);
        }

        /// <summary>
        /// Unsubscribes from both extra-data attributes and drops every Linker link; repeated calls
        /// without a BuildLayout in between only trace and return.
        /// </summary>
        public override void DestroyLayout()
        {
            if (alreadyDestroyed)
            {
                TraceInfo("DestroyLayout", "The method has already been called");
                return;
            }

            alreadyDestroyed = true;

            UnRegisterSupportedCommDtmProtocolAttribute();

            //Unregister onto Topology tree color refresh attribute.
            UnRegisterTopologyGridColorUpdateRequiredToggleAttAttribute();

            if (Linker != null)
            {
                // After all links are gone, RefreshLinkerPMs has the Linker rebuild its
                // parameters-manager port map.
                Linker.UnRegisterAllLinks();

                RefreshLinkerPMs();
            }
        }

        /// <summary>
        /// Entry point for linked-value changes: a null id is traced as an error, an id with an
        /// updater is applied, any other id is traced and ignored.
        /// </summary>
        public override void NotificationLinkedDataHasChanged(Object objectId, Object newValue)
        {
            if (objectId == null)
            {
                TraceError("NotificationLinkedDataHasChanged", String.Format("objectId is null, newValue = {0}", newValue));
                return;
            }

            TraceInfo("NotificationLinkedDataHasChanged", String.Format("objectId/newValue = {0}({1})/{2}", objectId, objectId.GetType().Name, newValue));

            if (linkUpdaters.ContainsKey(objectId))
            {
                // The updater receives the value unchanged; each one does its own null and type
                // handling.
                linkUpdaters[objectId](newValue);
            }
        }

        public override void SetPropertyValue(string propertyName, System.Object propertyValue)
        {
            base.SetPropertyValue(propertyName, propertyValue);

            // "DeviceToBeUnloaded" suspends layout and "DeviceLoaded" resumes it and rebinds
            // links, so the panel is not relaid out while a device is being swapped.
            if (propertyName == "DeviceToBeUnloaded")
            {
                // Suspension stays in effect until a "DeviceLoaded" property arrives; the two
                // calls must come in pairs.
                this.SuspendLayout();

                Dictionary<String, String> deviceToBeUnloaded = (propertyValue as Dictionary<String, String>);
                if (deviceToBeUnloaded == null) return;
            }
            else if (propertyName == "DeviceLoaded")
            {
                // ResumeLayout(true) applies pending layout before the links to the newly loaded
                // device are registered again.
                this.ResumeLayout(true);

                RefreshLinksToAllLoadedDevices();
            }
        }

        #region Supported Communication DTM related methods - START

        /// <summary>
        /// Subscribes to the extra-data supported-protocols attribute and caches the status bar
        /// warning attribute; nothing happens when kernel or the extra-data parameters manager is
        /// missing.
        /// </summary>
        private void RegisterSupportedCommDtmProtocolAttribute()
        {
            if (kernel != null)
            {
                // Id of the system device's extra-data parameters manager; the other three
                // subscription helpers build the same string.
                String sdPmName = kernel.DomainId + "#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel";
                ParametersManager.Architecture.ParametersManagerBrick extraDataPMInstance = kernel.ElementsProvider.GetElement<ParametersManager.Architecture.ParametersManagerBrick>(sdPmName);
                if (extraDataPMInstance != null)
                {
                    //get Protocol supported by CommDtm
                    supportedProtocolsAtt = extraDataPMInstance.GetElement("MDL#Environment|CFG#ApplicativeStates|ATB#SupportedProtocols") as ParametersManager.Valorizations.Attributes.IAttribute;
                    if (supportedProtocolsAtt != null)
                    {
                        // Without this subscription, compliance is only checked when the drive
                        // reference changes.
                        supportedProtocolsAtt.ValueChanged += new ParametersManager.Valorizations.Attributes.IAttributeValueChangedHandler(supportedProtocolsAtt_ValueChanged);
                    }
                    
                    //Get warningMessageLabel Attribute.
                    warningMessageLabelAttribute = extraDataPMInstance.GetElement("MDL#Environment|CFG#DTMStatusBar|PRM#WarningMessage_Area|ATB#label.Text") as ParametersManager.Valorizations.Attributes.IAttribute;
                }
            }
        }

        /// <summary>
        /// Looks the attribute up again instead of using the cached field; -= with a new delegate
        /// still removes the handler because delegates compare by target and method.
        /// </summary>
        private void UnRegisterSupportedCommDtmProtocolAttribute()
        {
            
            if (kernel != null)
            {
                String sdPmName = kernel.DomainId + "#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel";
                ParametersManager.Architecture.ParametersManagerBrick extraDataPMInstance = kernel.ElementsProvider.GetElement<ParametersManager.Architecture.ParametersManagerBrick>(sdPmName);
                if (extraDataPMInstance != null)
                {
                    ParametersManager.Valorizations.Attributes.IAttribute supportedProtocolsAtt = extraDataPMInstance.GetElement("MDL#Environment|CFG#ApplicativeStates|ATB#SupportedProtocols") as ParametersManager.Valorizations.Attributes.IAttribute;
                    if (supportedProtocolsAtt != null)
                    {
                        supportedProtocolsAtt.ValueChanged -= new ParametersManager.Valorizations.Attributes.IAttributeValueChangedHandler(supportedProtocolsAtt_ValueChanged);
                    }
                }
            }
        }

        /// <summary>
        /// Subscribes to the extra-data toggle attribute whose changes trigger the
        /// physical-topology color check.
        /// </summary>
        private void RegisterTopologyGridColorUpdateRequiredToggleAttribute()
        {
            if (kernel != null)
            {
                String sdPmName = kernel.DomainId + "#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel";
                ParametersManager.Architecture.ParametersManagerBrick extraDataPMInstance = kernel.ElementsProvider.GetElement<ParametersManager.Architecture.ParametersManagerBrick>(sdPmName);
                if (extraDataPMInstance != null)
                {
                    //GetTopologyGridColorUpdateRequiredToggle
                    ParametersManager.Valorizations.Attributes.IAttribute topologyGridColorUpdateRequiredToggleAtt = extraDataPMInstance.GetElement("MDL#Environment|CFG#ApplicativeStates|ATB#TopologyGridColorUpdateRequiredToggle") as ParametersManager.Valorizations.Attributes.IAttribute;
                    if (topologyGridColorUpdateRequiredToggleAtt != null)
                    {
                        topologyGridColorUpdateRequiredToggleAtt.ValueChanged += new ParametersManager.Valorizations.Attributes.IAttributeValueChangedHandler(TopologyGridColorUpdateRequiredToggleAtt_ValueChanged);
                    }
                }
            }
        }

        /// <summary>
        /// Removes the toggle handler added by
        /// RegisterTopologyGridColorUpdateRequiredToggleAttribute, again by a fresh lookup and a
        /// delegate that compares equal.
        /// </summary>
        private void UnRegisterTopologyGridColorUpdateRequiredToggleAttAttribute()
        {
            
            if (kernel != null)
            {
                String sdPmName = kernel.DomainId + "#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel";
                ParametersManager.Architecture.ParametersManagerBrick extraDataPMInstance = kernel.ElementsProvider.GetElement<ParametersManager.Architecture.ParametersManagerBrick>(sdPmName);
                if (extraDataPMInstance != null)
                {
                    ParametersManager.Valorizations.Attributes.IAttribute topologyGridColorUpdateRequiredToggleAtt = extraDataPMInstance.GetElement("MDL#Environment|CFG#ApplicativeStates|ATB#TopologyGridColorUpdateRequiredToggle") as ParametersManager.Valorizations.Attributes.IAttribute;
                    if (topologyGridColorUpdateRequiredToggleAtt != null)
                    {
                        topologyGridColorUpdateRequiredToggleAtt.ValueChanged -= new ParametersManager.Valorizations.Attributes.IAttributeValueChangedHandler(TopologyGridColorUpdateRequiredToggleAtt_ValueChanged);
                    }
                }
            }
        }

        /// <summary>
        /// Splits the attribute text on ';' and returns the first entry also listed for this DTM's
        /// domain id in protocolsSupportedByDtmID. For "A;B;C" with a DTM list holding B and C, it
        /// returns "B". A null attribute, an empty text, no entry for the domain id or no common
        /// protocol all give an empty string.
        /// </summary>
        private String GetDtmPhysicalProtocolSupportsCommDtm(ParametersManager.Valorizations.Attributes.IAttribute commDtmSupportedProtocolsAtt)
        {    
            String strProtocol = String.Empty;
    
            if (commDtmSupportedProtocolsAtt != null)
            {
                String supportedProtocols = commDtmSupportedProtocolsAtt.AsString();
                if (String.IsNullOrEmpty(supportedProtocols) == false)
                {
                    String[] protocolToAnalyse = supportedProtocols.Split(';');
                    List<String> protocolsSupportedByDtm = new List<String>();
                    if (protocolsSupportedByDtmID != null && protocolsSupportedByDtmID.TryGetValue(kernel.DomainId, out protocolsSupportedByDtm))
                    {
                        // The attribute's order decides which common protocol wins, not the DTM
                        // list order.
                        foreach (String str in protocolToAnalyse)
                        {
                            if (protocolsSupportedByDtm.Contains(str))
                            {
                                strProtocol = str;
                                break;
                            }
                        }
                    }
                }
            }            

            return strProtocol;
        }

        /// <summary>
        /// Returns false only when the parameters manager or drive model is missing, or when a
        /// drive-name list exists for the protocol and omits the current drive reference; every
        /// other case, including an empty reference, empty protocol or missing list, returns true.
        /// </summary>
        private bool CheckForDriveNameSupportsCommDtm(string supportedPhysicalProtocolByDeviceAndCommDtm)
        {
            bool result = true;
            ArrayList supportedDriveNames = new ArrayList();
            
            // topologyPM is reassigned from system on every call, so this also refreshes the
            // shared field.
            topologyPM = this.system.ParametersManager;
            if (topologyPM == null)
            {
                return false;
            }

            // Reads the Drive_Temp configuration, not the Drive_Current configuration that the
            // reference links use.
            ParametersManager.Valorizations.Attributes.IAttribute driveRefenceAttribute = (ParametersManager.Valorizations.Attributes.IAttribute)topologyPM.GetElement("MDL#Topology|CFG#Drive_Temp|PRM#Drive_Identification|ATB#Drive_Reference");
            if ((driveRefenceAttribute != null) && (String.IsNullOrEmpty(driveRefenceAttribute.AsString()) == false))
            {
                ParametersManager.Valorizations.Model.IModel driveModel = topologyPM.GetModel(PM_NAME_OF_DRIVEMODEL);
                if (driveModel == null)
                {
                    return false;
                }

                if (String.IsNullOrEmpty(supportedPhysicalProtocolByDeviceAndCommDtm) == false)
                {
                    ParametersManager.Valorizations.Configurations.IConfiguration commDtmSupportedDriveNamesConfiguration = driveModel.GetConfiguration("CommDtmSupportedDriveNames");
                    if (commDtmSupportedDriveNamesConfiguration != null)
                    {
                        ParametersManager.Valorizations.Attributes.IAttribute supportedDriveNamesAttribute = commDtmSupportedDriveNamesConfiguration.GetAttribute(supportedPhysicalProtocolByDeviceAndCommDtm);

                        // No drive-name list for this protocol counts as compatible.
                        if (supportedDriveNamesAttribute == null)
                        {
                            return result;
                        }
                        String supportedDriveNamesStr = supportedDriveNamesAttribute.AsString();
                        if (String.IsNullOrEmpty(supportedDriveNamesStr) == false)
                        {
                            // The list is '#'-separated; with "X#Y" and reference "Z" the result
                            // becomes false, with reference "Y" it stays true. Matching is exact
                            // and case-sensitive.
                            String[] commDtmSupportedDriveNamesArray = supportedDriveNamesStr.Split('#');
                            foreach (String supportedDriveName in commDtmSupportedDriveNamesArray)
                            {
                                supportedDriveNames.Add(supportedDriveName);
                            }

                            if (supportedDriveNames.Contains(driveRefenceAttribute.AsString()) == false)
                            {
                                result = false;
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Recomputes compliance from the current protocol list and drive reference and writes the
        /// warning text, or clears it, in the status bar attribute.
        /// </summary>
        private void supportedProtocolsAtt_ValueChanged(Object sender, ParametersManager.Valorizations.Attributes.IAttribute attribute)
        {
            if (attribute == null)
            {
                return;
            }

            // First picks the protocol common to the device and the communication DTM, then checks
            // the drive reference against that protocol's supported drive names.
            String supportedPhysicalProtocolsByDeviceAndCommDtm = GetDtmPhysicalProtocolSupportsCommDtm(attribute);
            bool result = CheckForDriveNameSupportsCommDtm(supportedPhysicalProtocolsByDeviceAndCommDtm);

            if (result == false)
            {
                // Display a warning message, Not compliant DTM.
                String warningMessageLabel = global::Servo4TopologyPanel.Properties.Resources.TOPOLOGY_NOT_COMPLAINT_Text;
                warningMessageLabelAttribute.ChangeFromString(this, warningMessageLabel);
            }
            else
            {
                // reseting the Warning Message.
                warningMessageLabelAttribute.ChangeFromString(this, String.Empty);
            }
        }
#endregion  Supported Communication DTVM related methods - END

#region A Few usefull methods definition
        /// <summary>
        /// Error trace prefixed with the class and method name; TraceInfo writes the same format at
        /// debug level.
        /// </summary>
        private static void TraceError(String methodName, String message)
        {
            Servo4Debug.DebugOutput.WriteError(String.Format("InformationTopologyPanel : {0} : {1}", methodName, message));
        }

        private static void TraceInfo(string methodName, String message)
        {
            Servo4Debug.DebugOutput.WriteDebug(String.Format("InformationTopologyPanel : {0} : {1}", methodName, message));
        }
#endregion

        /// <summary>
        /// Reads the version text from TopologyBase for the current kernel.
        /// </summary>
        private void UpdateDTMVersion()
        {
            this.labelDTMVersionValue.Text = TopologyBase.GetDTMVersion(kernel);
        }

        /// <summary>
        /// Rebuilds the Linker's parameters-manager port map so links registered or removed
        /// afterwards resolve against the current managers; skipped when there is no Linker.
        /// </summary>
        private void RefreshLinkerPMs()
        {
            if (Linker != null)
            {
                Linker.RefreshParameterManagerPortMap();
            }
        }

        /// <summary>
        /// Unregisters links for all loaded sub-devices first and only then registers them again,
        /// so rebinding after a reload never leaves an earlier registration in place.
        /// </summary>
        private void RefreshLinksToAllLoadedDevices()
        {
            if (system == null)
            {
                system = (SystemDeviceBrick)Servo4utils.ServoUtils.GetDevice(kernel, "System");
            }

            // Iterates only sub-device names present now; a device already removed from SubDevices
            // does not get its unregister action called here.
            foreach (String key in system.SubDevices.Keys)
            {
                if (unregisterLinks.ContainsKey("DEV#" + key))
                {
                    unregisterLinks["DEV#" + key]();
                }
            }
            foreach (String key in system.SubDevices.Keys)
            {
                if (registerLinks.ContainsKey("DEV#" + key))
                {
                    registerLinks["DEV#" + key]();
                }
            }
        }

        /// <summary>
        /// Binds every drive-related key to its parameter path and, through RegisterSystemLinks,
        /// the reference and family keys to the system topology; each path is the DTM name, a model
        /// id and an attribute path joined by '|'.
        /// </summary>
        private void RegisterDriveLinks()
        {
            // Make sure that the Drive and it's ParametersManager have been instanciated.
            drive = Servo4utils.ServoUtils.GetDevice(kernel, "Drive");
            // The drive manager is stored before the Linker refresh so the new port map includes
            // it when the links below are registered.
            this.drivePM = drive.ParametersManager;

            // Update Linker with an updated drive ParameterManager
            RefreshLinkerPMs();

            // Prefix for every drive parameter path: with dtmName "D" it is
            // "D#DEV#Drive#DeviceModule.CD.ParameterModel|".
            String driveModuleBaseId = this.dtmName + "#DEV#Drive#DeviceModule.CD.ParameterModel" + '|';

            //register links
            this.Linker.RegisterLink(ID_MOTACS_NNOM, driveModuleBaseId + ATB_MOTACS_NNOM);
            this.Linker.RegisterLink(ID_MOTACS_TQNOM, driveModuleBaseId + ATB_MOTACS_TQNOM);
            this.Linker.RegisterLink(ID_MOTACS_NMAXMOTOR, driveModuleBaseId + ATB_MOTACS_NMAXMOTOR);
            // Axis name parts are indexes 0 to 3 of GetAxisNamePath, matching MAND_UNAME1 to
            // MAND_UNAME4.
            this.Linker.RegisterLink(LinkKey.MAND_UNAME1, driveModuleBaseId + TopologyBase.GetAxisNamePath(0));
            this.Linker.RegisterLink(LinkKey.MAND_UNAME2, driveModuleBaseId + TopologyBase.GetAxisNamePath(1));
            this.Linker.RegisterLink(LinkKey.MAND_UNAME3, driveModuleBaseId + TopologyBase.GetAxisNamePath(2));
            this.Linker.RegisterLink(LinkKey.MAND_UNAME4, driveModuleBaseId + TopologyBase.GetAxisNamePath(3));
            // Serial number parts are indexes 0 to 4 of GetMotSerNumPath, matching MOTACS_SERIAL1
            // to MOTACS_SERIAL5.
            this.Linker.RegisterLink(LinkKey.MOTACS_SERIAL1, driveModuleBaseId + TopologyBase.GetMotSerNumPath(0));
            this.Linker.RegisterLink(LinkKey.MOTACS_SERIAL2, driveModuleBaseId + TopologyBase.GetMotSerNumPath(1));
            this.Linker.RegisterLink(LinkKey.MOTACS_SERIAL3, driveModuleBaseId + TopologyBase.GetMotSerNumPath(2));
            this.Linker.RegisterLink(LinkKey.MOTACS_SERIAL4, driveModuleBaseId + TopologyBase.GetMotSerNumPath(3));
            this.Linker.RegisterLink(LinkKey.MOTACS_SERIAL5, driveModuleBaseId + TopologyBase.GetMotSerNumPath(4));

            // {0} is replaced by the key itself, so the vendor link targets attribute "VendorName"
            // of the ModbusConnection parameter.
            String connectionDatabaseModelId = dtmName + "#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel|MDL#ConnectionDatabase|CFG#Infos|PRM#ModbusConnection|ATB#{0}";
            this.Linker.RegisterLink(LinkKey.SID_Vendor, String.Format(connectionDatabaseModelId, LinkKey.SID_Vendor));
            this.Linker.RegisterLink(LinkKey.SID_DriveSerNo, String.Format(connectionDatabaseModelId, LinkKey.SID_DriveSerNo));

            RegisterSystemLinks();
        }

        /// <summary>
        /// Builds the path inside the "_Current" configuration of a slot: for slotId "Drive" and
        /// key K the tail is "CFG#Drive_Current|PRM#Drive_Identification|ATB#K".
        /// </summary>
        private void RegisterLinkToDeviceReference(string stringId, string slotId)
        {
            this.Linker.RegisterLink(stringId, String.Format("{0}#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel|MDL#Topology|CFG#{1}_Current|PRM#{1}_Identification|ATB#{2}", dtmName, slotId, stringId));
        }

        /// <summary>
        /// Drive reference and firmware come from the Drive slot, motor reference and family from
        /// the Motor slot.
        /// </summary>
        private void RegisterSystemLinks()
        {
            RegisterLinkToDeviceReference(PATH_DRIVE_REFERENCE, "Drive");
            RegisterLinkToDeviceReference(PATH_DRIVE_FIRMWARE_VERSION, "Drive");

            RegisterLinkToDeviceReference(PATH_MOTOR_REFERENCE, "Motor");
            RegisterLinkToDeviceReference(PATH_MOTOR_FAMILY, "Motor");
        }

        /// <summary>
        /// Removes every link whose key has an updater, including the system and connection
        /// database links, then refreshes the Linker and forgets the drive.
        /// </summary>
        private void UnregisterDriveLinks()
        {
            // foreach casts each object key to String, so every linkUpdaters key must be a string.
            foreach (String linkId in linkUpdaters.Keys)
            {
                Linker.UnRegisterLink(linkId);
            }

            RefreshLinkerPMs();

            // With drivePM null, the apply button does nothing until the drive links are
            // registered again.
            drive = null;
            this.drivePM = null;
        }

        /// <summary>
        /// Shows the axis name rebuilt from all parts in drivePM; a null notification clears the
        /// text box.
        /// </summary>
        private void UpdateAxisName(Object newValue)
        {
            String axisName = String.Empty;

            if (newValue != null)
            {
                // The notified part is not used directly; the full name is reread so the four
                // parts always show combined.
                axisName = TopologyBase.GetAxisName(this.drivePM);
            }

            this.labelAxisNameValue.Text = axisName;
        }

        /// <summary>
        /// Recomputes every drive-derived cell from driveIdent; both the reference and the firmware
        /// updaters call it because each lookup needs both values.
        /// </summary>
        private void UpdateDriveCharacteristics()
        {
            UpdateDriveFirmwareNumberAndVersion();
            UpdateDriveVoltage();
            UpdateDriveInterface();
            UpdateDrivePeakCurrent();
            UpdateDriveNominalCurrent();
        }

        /// <summary>
        /// Splits the stored firmware text into number and version with revision and shows "-" for
        /// any part that comes out empty.
        /// </summary>
        private void UpdateDriveFirmwareNumberAndVersion()
        {
            // compute firmware version according to user choice
            String driveFmwVersion = driveIdent.FirmwareVersionWithRevision;
            String driveFmwNumber = driveIdent.FirmwareNumber;

            if (String.IsNullOrEmpty(driveFmwVersion)) driveFmwVersion = "-";

            if (String.IsNullOrEmpty(driveFmwNumber)) driveFmwNumber = "-";

            SetGridValue(GridRows.DRIVE, GridColumns.FMW_VERS, driveFmwVersion);
            SetGridValue(GridRows.DRIVE, GridColumns.FMW_NO, driveFmwNumber);
        }

        /// <summary>
        /// Casts the enums to row and column indexes; valid only for the two rows added in the
        /// constructor.
        /// </summary>
        private void SetGridValue(GridRows rowIndex, GridColumns gridColumns, String valueToSet)
        {
            grid.Rows[(int)rowIndex].Cells[(int)gridColumns].Value = valueToSet;
        }

        private void SetGridToolTipText(GridRows rowIndex, GridColumns gridColumns, String tooltipToSet)
        {
            grid.Rows[(int)rowIndex].Cells[(int)gridColumns].ToolTipText = tooltipToSet;
        }

        private DataGridViewCell GetGridCell(GridRows rowIndex, GridColumns gridColumns)
        {
            return grid.Rows[(int)rowIndex].Cells[(int)gridColumns];
        }

        #region Drive and Motor Settings table - START
        /// <summary>
        /// Writes one cell of driveMotorSettingsGrid, indexing rows by the order in which the
        /// constructor added them.
        /// </summary>
        private void SetDriveMotorSettingsGridValue(driveMotorSettingsGridRow rowIndex, driveMotorSettingsGridColumns gridColumns, String valueToSet)
        {
            driveMotorSettingsGrid.Rows[(int)rowIndex].Cells[(int)gridColumns].Value = valueToSet;
        }
        /// <summary>
        /// Stores the firmware text: a string is kept as is; another object uses its ToString; null
        /// becomes empty. All drive cells are then recomputed.
        /// </summary>
        private void UpdateDriveFirmwareVersion(Object newValue)
        {
            driveIdent.firmwareNumberAndVersion = newValue as System.String;
            if (String.IsNullOrEmpty(driveIdent.firmwareNumberAndVersion))
            {
                driveIdent.firmwareNumberAndVersion = newValue != null ? newValue.ToString() : String.Empty;
            }

            UpdateDriveCharacteristics();
        }

        /// <summary>
        /// The interface text comes from a lookup keyed by drive reference, firmware number and
        /// version without revision.
        /// </summary>
        private void UpdateDriveInterface()
        {
            SetDriveMotorSettingsGridValue(driveMotorSettingsGridRow.FIELDBUSINTERFACE, driveMotorSettingsGridColumns.VALUE,
                GetDisplayInterface(system.parametersManager, driveIdent.reference, driveIdent.FirmwareNumber, driveIdent.FirmwareVersion));
        }

        /// <summary>
        /// An empty string is the default when the motor reference has no feedback type
        /// characteristic.
        /// </summary>
        private void UpdateMotorFeedbackType(String motorReference)
        {
            SetDriveMotorSettingsGridValue(driveMotorSettingsGridRow.FEEDBACKTYPE, driveMotorSettingsGridColumns.VALUE,
                GetMotorCharacteristicWithDefaultFromMotorReference(system.parametersManager, motorReference, "MOTACS_FEEDBACKTYPE", String.Empty));
        }

        private void UpdateDrivePeakCurrent()
        {
            SetDriveMotorSettingsGridValue(driveMotorSettingsGridRow.PEAK_CURRENT, driveMotorSettingsGridColumns.VALUE,
                GetDrivePeakCurrent(system.parametersManager, driveIdent.reference, driveIdent.FirmwareNumber, driveIdent.FirmwareVersion));
        }

        private void UpdateDriveNominalCurrent()
        {
            SetDriveMotorSettingsGridValue(driveMotorSettingsGridRow.CONTINUEOUS_CURRENT, driveMotorSettingsGridColumns.VALUE,
                GetDriveNominalCurrent(system.parametersManager, driveIdent.reference, driveIdent.FirmwareNumber, driveIdent.FirmwareVersion));
        }

        /// <summary>
        /// Stores the reference with the same string, ToString or empty fallback, shows it,
        /// recomputes drive cells and reruns the compliance check.
        /// </summary>
        private void UpdateDriveReference(Object newValue)
        {
            driveIdent.reference = newValue as System.String;
            if (String.IsNullOrEmpty(driveIdent.reference))
            {
                driveIdent.reference = newValue != null ? newValue.ToString() : String.Empty;
            }

            SetGridValue(GridRows.DRIVE, GridColumns.REF, driveIdent.reference);
           

            UpdateDriveCharacteristics();

            //update the supported protocol
            supportedProtocolsAtt_ValueChanged(this, supportedProtocolsAtt);
        }

        private void UpdateDriveVoltage()
        {
            SetDriveMotorSettingsGridValue(driveMotorSettingsGridRow.VOLTAGE, driveMotorSettingsGridColumns.VALUE,
                GetDriveVoltage(system.parametersManager, driveIdent.reference, driveIdent.FirmwareNumber, driveIdent.FirmwareVersion));
        }

        /// <summary>
        /// Normalizes the family text for display: any text containing "3rdParty" becomes
        /// "3rdParty", and any containing S04, S06 or S08 becomes "ThirdParty"; for example "X S06
        /// Y" shows "ThirdParty". Null becomes empty.
        /// </summary>
        private void UpdateMotorFamily(Object newValue)
        {
            System.String motorFamilyInformation = newValue as System.String;

            if (String.IsNullOrEmpty(motorFamilyInformation))
            {
                motorFamilyInformation = (newValue != null) ? newValue.ToString() : String.Empty;
            }

            if (motorFamilyInformation.Contains("3rdParty"))
            {
                motorFamilyInformation = "3rdParty";
            }
            //S04, S06, S08 versions of motor referecnces to be treated as ThirdParty
            if (motorFamilyInformation.Contains("S04") || motorFamilyInformation.Contains("S06") || motorFamilyInformation.Contains("S08"))
            {
                motorFamilyInformation = "ThirdParty";
            }

            // The family is shown in the firmware number column of the motor row.
            SetGridValue(GridRows.MOTOR, GridColumns.FMW_NO, motorFamilyInformation.Trim());
        }

        /// <summary>
        /// Replaces the placeholder with the raw value text; no unit is appended.
        /// </summary>
        private void UpdateMotorMaximumSpeed(Object newValue)
        {
            SetDriveMotorSettingsGridValue(driveMotorSettingsGridRow.MAXIMAL_VELOCITY, driveMotorSettingsGridColumns.VALUE, newValue.ToString());
        }

        private void UpdateMotorRatedSpeed(Object newValue)
        {
            SetDriveMotorSettingsGridValue(driveMotorSettingsGridRow.CONTINEOUS_VELOCITY, driveMotorSettingsGridColumns.VALUE, newValue.ToString());
        }

        private void UpdateMotorRatedTorque(Object newValue)
        {
            SetDriveMotorSettingsGridValue(driveMotorSettingsGridRow.NOMINAL_TORQUE, driveMotorSettingsGridColumns.VALUE, newValue.ToString());
        }

        /// <summary>
        /// Shows the motor reference, then derives firmware version, rated power and feedback type
        /// from it; the value must be a string for the cast.
        /// </summary>
        private void UpdateMotorReference(Object newValue)
        {
            String motorreferenceInformation = (String)newValue;
            // setting motot reference
            SetGridValue(GridRows.MOTOR, GridColumns.REF, motorreferenceInformation);

            // update motor firmware version
            System.String motorVersion = TopologyBase.GetMotorFirmwareVersion(this.drivePM, motorreferenceInformation);
            // The motor firmware version derived from the reference goes into the motor row's
            // firmware version column.
            UpdateMotorSensType(motorVersion);


            // The reference "empty" shows seven dashes instead of a power lookup.
            String strValueToSet = "-------";
            if (!motorreferenceInformation.Equals("empty"))
                strValueToSet = GetMotorRatedOutputPower(system, motorreferenceInformation);
            
            SetDriveMotorSettingsGridValue(driveMotorSettingsGridRow.NOMINAL_POWER, driveMotorSettingsGridColumns.VALUE, strValueToSet);
            
            UpdateMotorFeedbackType(motorreferenceInformation);
        }

        /// <summary>
        /// Same string, ToString or empty fallback as the other updaters, trimmed before display.
        /// </summary>
        private void UpdateMotorSensType(Object motorSensTypeValue)
        {
            System.String motorFmwVersionInformation = motorSensTypeValue as System.String;

            if (String.IsNullOrEmpty(motorFmwVersionInformation))
            {
                motorFmwVersionInformation = (motorSensTypeValue != null) ? motorSensTypeValue.ToString() : String.Empty;
            }

            SetGridValue(GridRows.MOTOR, GridColumns.FMW_VERS, motorFmwVersionInformation.Trim());
        }

        /// <summary>
        /// Whichever of the five parts changed, the full serial number is rebuilt from drivePM, so
        /// newValue is not used.
        /// </summary>
        private void UpdateMotorSerialNumber(Object newValue)
        {
            // Build and concat 5 string in one
            // Must follow that naming convention : ID_P13_27 ID_P13_28 ID_P13_29 ID_P13_30 ID_P13_31
            SetGridValue(GridRows.MOTOR, GridColumns.SERNO, TopologyBase.GetMotorSerialNumber(this.drivePM));
        }

        /// <summary>
        /// Drive serial number from the connection database, with the string, ToString or empty
        /// fallback.
        /// </summary>
        private void UpdateSIDDriveSerNo(Object newValue)
        {
            string driveSerNoInformation = newValue as System.String;

            if (String.IsNullOrEmpty(driveSerNoInformation))
            {
                driveSerNoInformation = (newValue != null) ? newValue.ToString() : String.Empty;
            }

            SetGridValue(GridRows.DRIVE, GridColumns.SERNO, driveSerNoInformation);
        }

        /// <summary>
        /// Vendor name from the connection database, with the same fallback.
        /// </summary>
        private void UpdateSIDVendor(Object newValue)
        {
            string driveVendorInformation = newValue as System.String;
            
            if (String.IsNullOrEmpty(driveVendorInformation))
            {
                driveVendorInformation = (newValue != null) ? newValue.ToString() : String.Empty;
            }

            SetGridValue(GridRows.DRIVE, GridColumns.VENDOR, driveVendorInformation);
        }

        #endregion

        #region Restoration and comparison with physical topology - STRAT

        /// <summary>
        /// Reads one value from the physical topology in extra data. For moduleId "Drive" and id
        /// "ModuleSupported" the path is
        /// "MDL#Environment|CFG#PhysicalTopology_Identification|PRM#Drive_Identification|ATB#ModuleSupported".
        /// Empty inputs, no system or a missing attribute give an empty string.
        /// </summary>
        private String GetValueInPhysicalTopologyConfiguration(String moduleId, String pathAttId)
        {
            if(String.IsNullOrEmpty(pathAttId) || String.IsNullOrEmpty(moduleId))
            {
                return System.String.Empty;
            }

            if (system != null)
            {    
    
                RENLAVO.SysDev.Architecture.DeviceBrick systemDeviceInstance = system;
                ParametersManager.Valorizations.Attributes.IAttribute extraDataAttribute = systemDeviceInstance.extraDataParametersManager.GetAttribute("MDL#Environment|CFG#PhysicalTopology_Identification|PRM#" + moduleId + "_Identification|ATB#" + pathAttId);

                if (extraDataAttribute != null)
                {
                    return extraDataAttribute.AsString();
                }
            }
       
            return System.String.Empty;
        }

        /// <summary>
        /// Checks the three cells that can differ from the physical topology: drive reference,
        /// drive firmware version and motor reference.
        /// </summary>
        private void CheckDtmTopologyMatcingToPhysicalTopology()
        {
            CheckPhysicalTopologyMatchingWithDtmTopologyAndUpdateGridCellForeColor("Drive", TopologyBase.PATH_DRIVE_REFERENCE);
            CheckPhysicalTopologyMatchingWithDtmTopologyAndUpdateGridCellForeColor("Drive", TopologyBase.PATH_DRIVE_FIRMWARE_VERSION);            
            CheckPhysicalTopologyMatchingWithDtmTopologyAndUpdateGridCellForeColor("Motor", TopologyBase.PATH_MOTOR_REFERENCE);
        }

        /// <summary>
        /// Runs the physical-topology check on every toggle change; sender and attribute are not
        /// used, so BuildLayout calls it with null.
        /// </summary>
        private void TopologyGridColorUpdateRequiredToggleAtt_ValueChanged(Object sender, ParametersManager.Valorizations.Attributes.IAttribute attribute)
        {
            CheckDtmTopologyMatcingToPhysicalTopology();            
        }

        /// <summary>
        /// Colors one grid cell black and regular when the DTM topology matches the physical one,
        /// red and bold when not. An unsupported module is always a mismatch. Firmware uses its own
        /// rules and also sets the tooltip. Other values match when the DTM value contains the
        /// physical one or the physical one is empty.
        /// </summary>
        private void CheckPhysicalTopologyMatchingWithDtmTopologyAndUpdateGridCellForeColor(String moduleId, String attributeId)
        {
            bool topologyMatching = false;

            // Any moduleId other than "Drive" or "Motor" keeps these defaults, the drive reference
            // cell.
            GridRows gridRowId = InformationTopologyPanel.GridRows.DRIVE;
            GridColumns gridColumnId = InformationTopologyPanel.GridColumns.REF;

            switch (moduleId)
            {
                case "Drive":
                    {
                        gridRowId = InformationTopologyPanel.GridRows.DRIVE;
                        // Only an attribute id containing "version" selects the firmware version
                        // column; anything else stays on the reference column.
                        if (attributeId.Contains("version"))
                        {
                            gridColumnId = InformationTopologyPanel.GridColumns.FMW_VERS;
                        }
                        break;
                    }
                case "Motor":
                    {
                        gridRowId = InformationTopologyPanel.GridRows.MOTOR;
                        break;
                    }
            }

            String physicalTopologyIdentification = GetValueInPhysicalTopologyConfiguration(moduleId, attributeId);

            // Check if the module is supported or not
            String isSupportedDataStr = GetValueInPhysicalTopologyConfiguration(moduleId, "ModuleSupported");
            bool isSupportedData = false;
            // Convert.ToBoolean accepts "True" or "False" in any case; other non-empty text throws
            // FormatException.
            if ((String.IsNullOrEmpty(isSupportedDataStr) == false) && Convert.ToBoolean(isSupportedDataStr) == true)
            {
                isSupportedData = true;
            }

            // If module is not supported, let say that the topologies are not matching (as missing module)
            if (isSupportedData == false)
            {
                UpdateTopologyGridForeColor(gridRowId, gridColumnId, false);
                return;
            }


            // DTM side value, read from the temporary topology configuration.
            String dtmTopologyIdentification = GetValueInTopologyTempConfiguration(moduleId, attributeId);
            if (attributeId.Contains("version"))
            {
                // A firmware version chosen by the user in the physical topology, if any,
                // overrides the physical version in the comparison.
                String userSelectionAttributeId = GetValueInPhysicalTopologyConfiguration("Drive", "UserSelectedVersion");

                object[] result = CheckTopologyMatchingForFirmwareVersion(dtmTopologyIdentification, physicalTopologyIdentification, userSelectionAttributeId);
                if (result != null)
                {
                    if (result.Length == 2)
                    {
                        topologyMatching = (bool)result[0];
                        String physicalVersion = result[1] as String;
                        // A match clears the tooltip; a mismatch puts the returned version into
                        // the incompatibility message.
                        this.SetGridToolTipText(GridRows.DRIVE, GridColumns.FMW_VERS, 
                            (topologyMatching == true) ? String.Empty : String.Format(global::Servo4TopologyPanel.Properties.Resources.TOPOLOGY_INCOMPATIBILITY_Text, physicalVersion));
                    }
                }
            }
            else
            {
                // Substring test: DTM "ABC123X" with physical "ABC123" matches, with physical
                // "ABD" does not.
                if (dtmTopologyIdentification.Contains(physicalTopologyIdentification) || string.IsNullOrEmpty(physicalTopologyIdentification))
                {
                    topologyMatching = true;
                }
            }

            UpdateTopologyGridForeColor(gridRowId, gridColumnId, topologyMatching);
        }

        /// <summary>
        /// Returns {match, text to show}. Without a user selection: no physical version is a match;
        /// otherwise it matches if the DTM version contains it. With a user selection: mismatch
        /// only when a physical version exists and the DTM version lacks the selection. Without a
        /// user selection the drive cells are also redrawn from one version.
        /// </summary>
        private object[] CheckTopologyMatchingForFirmwareVersion(String tempVersion, String physicalVersion, String userSelectedVersion)
        {
            object[] returnValues = { true, String.Empty };

            bool topologyMatching = true;
            String physicalVersionValueToDisplay = String.Empty;
            if (userSelectedVersion.Equals(String.Empty))
            {
                if (physicalVersion.Equals(String.Empty))
                {
                    topologyMatching = true;
                    // No physical version: the DTM version is redisplayed and drive cells are
                    // recomputed from it.
                    UpdateDriveFirmwareVersion(tempVersion);
                }
                else
                {
                    if (tempVersion.Contains(physicalVersion))
                    {
                        topologyMatching = true;
                    }
                    else
                    {
                        topologyMatching = false;
                        // Display text starts at the first 'V' of the DTM version: "1234 V2.1"
                        // gives "V2.1"; with no 'V', IndexOf is -1, Math.Max gives 0 and the whole
                        // text is kept.
                        physicalVersionValueToDisplay = tempVersion.Substring(Math.Max(0, tempVersion.IndexOf('V')));
                    }
                    // With a physical version present, the grid and ratings show it whether or not
                    // it matches.
                    UpdateDriveFirmwareVersion(physicalVersion);
                }
            }
            else
            {
                if ((physicalVersion.Equals(String.Empty) == false))
                {
                    if (tempVersion.Contains(userSelectedVersion) == false)
                    {
                        topologyMatching = false;
                    }
                }
                // With a user selection the display text is cut at its first 'V' in the same way,
                // whether or not it matches.
                physicalVersionValueToDisplay = userSelectedVersion.Substring(Math.Max(0, userSelectedVersion.IndexOf('V')));
            }

            returnValues[0] = topologyMatching;
            returnValues[1] = physicalVersionValueToDisplay;

            return returnValues;
        }

        /// <summary>
        /// Mismatch sets red bold text; match sets black regular. The new font copies the inherited
        /// font, so only the style changes.
        /// </summary>
        private void UpdateTopologyGridForeColor(GridRows rowId, GridColumns columnId, bool topologyMatching)
        {
            Color noMatchRedColor = System.Drawing.Color.Red;
            Color matchBlackColor = System.Drawing.Color.Black;

            Color textColor = topologyMatching ? matchBlackColor : noMatchRedColor;
            
            DataGridViewCell gridCell = GetGridCell(rowId, columnId);
            gridCell.Style.ForeColor = textColor;

            System.Drawing.Font textFont = topologyMatching ?
            new Font(gridCell.InheritedStyle.Font, FontStyle.Regular) : new Font(gridCell.InheritedStyle.Font, FontStyle.Bold);
            gridCell.Style.Font = textFont;
        }
        #endregion

        #region Events from TopologyDesigner - START

        /// <summary>
        /// Writes the edited axis name into drivePM, then, if the drive has a connection, downloads
        /// each axis name parameter to it.
        /// </summary>
        private void applyAxisNameButton_Click(object sender, EventArgs e)
        {
            if (this.drivePM == null)
            {
                return;
            }

            String axisName = this.labelAxisNameValue.Text;

            // The name is stored in the parameters manager before any connection check, so it is
            // kept even offline.
            TopologyBase.SetAxisName(this.drivePM, axisName);
            
            RENLAVO.Servo4Modbus.Servo4Modbus download = new RENLAVO.Servo4Modbus.Servo4Modbus();
            // No connection id means the drive is not connected; the name stays local only.
            String connectionId = download.getConnectionId(this.drive);
            if(String.IsNullOrEmpty(connectionId) == true)
            {
                return;
            }

            // The text box MaxLength only bounds the loop; the first empty path from
            // GetAxisNamePath ends it earlier.
            for (uint i = 0; i < labelAxisNameValue.MaxLength; i++)
            {
                String axisNamePath = GetAxisNamePath(i);
                if (String.IsNullOrEmpty(axisNamePath))
                {
                    break;
                }
                ParametersManager.Valorizations.Attributes.IAttribute driveAttribute = this.drivePM.GetAttribute(axisNamePath);
                if (driveAttribute != null)
                {
                    // The attribute's parent is downloaded as a whole parameter, one call per axis
                    // name part.
                    download.DownloadOneParameter(this.drive, connectionId, (IParameter)driveAttribute.Parent);
                }
            }
           
        }
        #endregion

		//Following events has been added to have a flexible layout
		//It will be usufull to have Panel.Autosize=true and have a flexible Topology tree in the project browser
		private void grid_ColumnHeadersHeightChanged(object sender, EventArgs e)
		{
			// Header height changes reuse the row handler so the grid height includes the new
			// header height; the handler does not use its event argument.
			grid_RowHeightChanged(sender, null);
		}

		/// <summary>
		/// Fits the sender grid's width to the sum of its column widths, then widens the panel to
		/// the wider of both grids. For Left 10, grid 400 and settings grid 300 the panel width is
		/// 410.
		/// </summary>
		private void grid_ColumnWidthChanged(object sender, DataGridViewColumnEventArgs e)
		{
            DataGridView gridView = sender as DataGridView;
			if (gridView != null)
			{
				//adjust grid width
				int width = 0;
				foreach (DataGridViewColumn col in gridView.Columns)
				{
					width += col.Width;
				}
                gridView.Width = width;

				//adjust panel width
                this.Width = gridView.Left + Math.Max(grid.Width, driveMotorSettingsGrid.Width);
			}
		}

		/// <summary>
		/// Fits the sender grid's height to the header height plus the sum of all row heights, so
		/// no scrollbar or empty space remains.
		/// </summary>
		private void grid_RowHeightChanged(object sender, DataGridViewRowEventArgs e)
		{
            DataGridView gridView = sender as DataGridView;
			if (gridView != null)
			{
				//adjust grid height
				int height = 0;
                foreach (DataGridViewRow row in gridView.Rows)
				{
					height += row.Height;
				}
                // For two rows of 22 and a 25 header the grid becomes 69 pixels high.
                gridView.Height = gridView.ColumnHeadersHeight + height;
    
			}
		}
	}
}
