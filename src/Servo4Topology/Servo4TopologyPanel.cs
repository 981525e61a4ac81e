/*
 * Lets the user pick a drive (part number, firmware program number, version) and a motor (family,
 * part number) from the database groups of the topology parameters manager, and stores each choice
 * in temporary topology attributes. BuildLayout loads the databases, fills the drive list and sets
 * the first selections. From there each combo's SelectedIndexChanged handler cascades: drive to
 * firmware numbers, number to versions, and drive or family to motors. Lists such as driveNames
 * and motorPartNumbers follow the combo items, so the m_ index fields address both. OK writes the
 * temporary values to the physical topology and copies characteristics to the drive parameters;
 * Cancel and closing copy Current back over Temp.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using RENLAVO.FM;
using RENLAVO.SysDev.Architecture;
using GUIDeviceLibrary.TopologyPanel;
using TopologyControl = GUIDeviceLibrary.TopologyPanel.TopologyControl;
using GUILibrary.Controls.WindowsForms;
using static GUILibraryInterfaces.Common.PropertyModel;
using GUILibraryInterfaces.DialogBox;
using ParametersManager.Architecture;
using ParametersManager.Tools;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;
using Servo4Debug;
using Servo4TopologyPanel.TopologyDialog;
using Servo4utils;
using Servo4utils.Import;

namespace Servo4Topology
{
	
	/// <summary>
	/// TopologyDialogboxClass.
	/// </summary>
	public class Servo4TopologyPanel : TopologyBase, ArchitectureLayer.Services.IAsynchronousServiceLauncher
	{


        #region PathConstantes

        /// <summary>
        /// Path of the motors configuration, which BuildLayout loads into motorsConfiguration.
        /// UpdateMotorName reads motor names from it, and CopyMotorCharacteristicsToDriveParameters
        /// reads the selected motor's parameter from it.
        /// </summary>
        private const string MOTORDATABASE_CFG = "MDL#Motordatabase|CFG#Motors";

        /// <summary>
        /// Path of the drives configuration, which BuildLayout loads into drivesConfiguration.
        /// ParameterOfCurrentSelectedDrive looks the composed drive id up in it.
        /// </summary>
        private const string DRIVEDATABASE_CFG = "MDL#Drivedatabase|CFG#Drives";

        /// <summary>
        /// Service id that StartImport passes to ExecuteAsynchronousDeviceService;
        /// NotifyAsynchronousServiceExecutionFinished is called with the same id when the import
        /// ends.
        /// </summary>
        private const string _IMPORT_SERVICE_ID = "Servo4ImportFunction";
        /// <summary>
        /// Device name that ShowMessage passes to ServoUtils.GetDevice to reach the function
        /// manager that shows import messages.
        /// </summary>
        private const string _SYSTEM = "System";

        #endregion

        #region Definition

        private readonly List<string> driveFWVersion = new List<string>();

        /// <summary>
        /// Drive subgroup ids accepted by UpdateDriveNamesAndReferencesBasedOnDtm, in subgroup
        /// order. They become the drive part number combo items unchanged, so m_selDriveListIdx
        /// indexes this list and the combo alike.
        /// </summary>
        private readonly List<string> driveNames = new List<string>();

        private readonly List<string> drivePrgnr = new List<string>();

        /// <summary>
        /// Ids of every parameter in each accepted drive subgroup, flattened into one list. It is
        /// filled and cleared together with driveNames.
        /// </summary>
        private readonly List<string> driveReferences = new List<string>();

        /// <summary>
        /// FirmwareNumbers
        /// </summary>
        private readonly List<string> firmwareProgramNumbers = new List<string>();

        /// <summary>
        /// FirmwareVersions
        /// </summary>
        private readonly List<string> firmwareVersions = new List<string>();

        /// <summary>
        /// Maps each supported dtmName to the id of its group under the drive database.
        /// UpdateDriveNamesAndReferencesBasedOnDtm reads it through the indexer, so dtmName must be
        /// one of the four keys there, or KeyNotFoundException is thrown.
        /// </summary>
        private readonly Dictionary<string, string> DriveDatabaseGroup = new Dictionary<string, string>() { { "Lexium28", "LXM28A" }, { "Lexium28E", "LXM28E" }, { "Lexium26", "LXM26D" }, { "Lexium28E-S", "LXM28E-S" } };

        /// <summary>
        /// Display names for the motor combo, one for each entry of motorPartNumbers and in the
        /// same order, so the motor combo index addresses both lists.
        /// </summary>
        private readonly List<string> motorNames = new List<string>();

        /// <summary>
        /// Parameter ids of the motors in the selected family that the selected drive's
        /// SupportedMotors attribute allows. UpdatePartNumbers rebuilds it on every family or drive
        /// change.
        /// </summary>
        private readonly List<string> motorPartNumbers = new List<string>();

        /// <summary>
        /// Progress dialog for the import. StartImport shows it and SetProgress updates it.
        /// ShowMessage, a failed service start or a successful finish closes it.
        /// </summary>
        private global::Servo4TopologyPanel.TopologyDialog.ProgressDialog dlg = new global::Servo4TopologyPanel.TopologyDialog.ProgressDialog();

            /// <summary>
            /// Selected positions in the firmware number and version lists, where -1 means no
            /// selection. They survive a drive change, so in create mode the same positions are
            /// picked again when they still fit the new lists.
            /// </summary>
            private int m_fmwNumberListIdx = -1;
            private int m_fmwVersionListIdx = -1;
        #endregion

        #region Properties
            /// <summary>
            /// Composes "ID_" + drive name + "_" + program number + version, with no separator
            /// between the last two parts. For example, "D1", "P01" and "V1" give "ID_D1_P01V1".
            /// The result is empty when any of the three indexes is negative or past the end of its
            /// list.
            /// </summary>
            public string DriveIdOfCurrentSelectedDrive
            {
                get
                {
                    string driveIdOfCurrentSelectedDrive = string.Empty;
                    if (m_selDriveListIdx >= 0 && m_fmwNumberListIdx >= 0 && m_fmwVersionListIdx >= 0 &&
                        driveNames.Count > m_selDriveListIdx && firmwareProgramNumbers.Count > m_fmwNumberListIdx && firmwareVersions.Count > m_fmwVersionListIdx)
                    {
                        driveIdOfCurrentSelectedDrive = "ID_" + driveNames[m_selDriveListIdx].ToString() + '_' +
                                                           firmwareProgramNumbers[m_fmwNumberListIdx].ToString() + firmwareVersions[m_fmwVersionListIdx].ToString();
                    }
                    return driveIdOfCurrentSelectedDrive;
                }
            }

            /// <summary>
            /// Appends the drive id unchanged to the drives configuration path, giving the full
            /// element path used for lookups by path.
            /// </summary>
            public static string GetDriveDatabaseParameterPath(string parameterId)
            {
                return "MDL#Drivedatabase|CFG#Drives|PRM#" + parameterId;
            }

            /// <summary>
            /// Null until BuildLayout has found the drives configuration. With an incomplete
            /// selection, the lookup is made with an empty id.
            /// </summary>
            public IParameter ParameterOfCurrentSelectedDrive
            {
                get
                {
                    if (drivesConfiguration == null)
                    {
                        return null;
                    }

                    return drivesConfiguration.GetParameter(DriveIdOfCurrentSelectedDrive);
                }
            }
        #endregion

        #region privateField
        /// <summary>
        /// Both are resolved with "as" in BuildLayout, so each is null when its path is missing or
        /// names something that is not a configuration.
        /// </summary>
        private IConfiguration motorsConfiguration;
        private IConfiguration drivesConfiguration;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components;

        /// <summary>
        /// Index of DriveParam selected in DriveCombo
        /// </summary>
        private int m_selDriveListIdx;

        /// <summary>
        /// Index of Motor selected in Motor Combo.
        /// </summary>
        private int m_motorListIdx;

        private Label labelAxisName;
        private TextBox textBoxAxisName;
        private GroupBox groupBoxServoDrive;
        private Label labelDrivePartNumber;
        private Label labelFirmwareVersion;
        private Label labelFirmwareNumber;
        private PSComboBoxAdv PSComboBoxAdvFirmwareVersion;
        private PSComboBoxAdv PSComboBoxAdvFirmwareNumber;
        private PSComboBoxAdv PSComboBoxAdvDrivePartNumber;
        private GroupBox groupBoxServoMotor;
        private Label labelMotorFamily;
        private Label labelMotorPartNumber;
        private PSComboBoxAdv PSComboBoxAdvMotorPartNumber;
        private PSComboBoxAdv PSComboBoxAdvMotorFamily;
        private GroupBox groupBoxOptions;
        private Label labelDeviceType;
        private PictureBox pictureBoxMotor;
        private PictureBox pictureBoxDrive;
        private Label labelRatedSpeed;
        private Label labelMaxSpeedVal;
        private Label labelRatedTorqueVal;
        private Label labelRatedSpeedVal;
        private Label labelMaxSpeed;
        private Label labelRatedTorque;
        private Label MyNameSpace;
        /// <summary>
        /// Servo4TopologyPanel_MouseClick makes this button visible on a click made with exactly
        /// Ctrl and Shift held; clicking the button starts the import.
        /// </summary>
        private Button btnImportCT;
        private Panel panel1;
        private Label lblProgressText;
        private ProgressBar pbImport;
        private Label labelDeviceTypeVal;


         /// <summary>
            /// FirmNubmers&FirmVersions for the SelectedDrive
            /// </summary>
        private Dictionary<string, string> dicFirmwareVersionsByFirmwareNo;
  
        #endregion

		/// <summary>
		/// Only builds the controls. The lists and combos are filled later by BuildLayout, which
		/// needs topologyPM.
		/// </summary>
		public Servo4TopologyPanel()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

		}
        /// <summary>
        /// Rebuilds the panel content after the base layout. Lists are filled before combos, and
        /// combos are filled before their selections are set.
        /// </summary>
        public override void BuildLayout(string context)
        {
            base.BuildLayout(context);
            // Creates a fresh firmware dictionary for each layout, so it exists before any drive
            // selection handler runs, even when topologyPM is missing and the method returns
            // early.
            dicFirmwareVersionsByFirmwareNo = new Dictionary<string, string>();
            // Without the topology parameters manager no database can be read, so the combos stay
            // empty.
            if (topologyPM == null)
                return;

            #region initialize TempDriveReference if out of range

            // A stored temporary drive reference that contains one of the three reference
            // constants switches the panel to view mode before any selection is made. That mode
            // decides the create or edit branch taken by every selection method below.
            string tempDrvRef = TempDriveReferenceInPM;
            if (tempDrvRef != null)
            {
                if (tempDrvRef.Contains(REF_LEXIUM28) || tempDrvRef.Contains(REF_LEXIUM26) || tempDrvRef.Contains(REF_LEXIUM28E))
                {
                    EditionMode = TopologyControl.TopologyEditionMode.TOPOLOGY_VIEW_MODE;

                }
            }


            #endregion

            // Clears the drive lists so that a repeated BuildLayout does not append the same
            // drives a second time.
            ClearTopologyRelatedLists(); 

            motorsConfiguration = topologyPM.GetElement(MOTORDATABASE_CFG) as IConfiguration;
            drivesConfiguration = topologyPM.GetElement(DRIVEDATABASE_CFG) as IConfiguration;
            // Order matters here. Drive names must exist before the combo is filled, and the combo
            // must be filled before a selection is set. Setting the drive selection fires
            // OnPSComboBoxAdvDrivePartNumberSelectedIndexChanged, which fills the firmware combos
            // and the motor list. Setting the family selection then fires the family handler,
            // which rebuilds the motors for that family.
            UpdateDriveNamesAndReferencesBasedOnDtm();
            UpdateDrivePartNumbersComboBoxItems();
            // Shows the motor characteristics already stored on the drive device. The motor part
            // number handler later replaces these texts with the selected motor's values.
            UpdateMotorCharacteristicsAttributes();
            SetDrivePartNumbersSelectionIndex(); /*Here updates the firmwareversions also*/
            SetMotorFamilySelectionIndex();
            SetDriveAndMotorImages();
            UpdateAxisNameControl();
            UpdateDeviceTypeLabel();
        }

        /// <summary>
        /// SetDrivePartNumbersSelectionIndex subscribes this to systemDevice.TopologyApplied in
        /// create mode. It applies the selection as OK would, sets the axis name from the project's
        /// tag, and then unsubscribes itself, so each subscription runs once.
        /// </summary>
        private void TopologyAppliedOnTopologyCreationMode()
        {
            psButtonOK_Click(this, null);
            UpdateAxisParametersInTopologyCreationMode();
            if (systemDevice != null)
            {
                systemDevice.TopologyApplied -= new TopologyApplied(TopologyAppliedOnTopologyCreationMode);
            }

        }
        

        /// <summary>
        /// Returns null when there is no topology parameters manager or when the element at the
        /// path is not an attribute, so callers only need a null check.
        /// </summary>
        private IAttribute GetTopologyIdentificationAttribute(string attributePath)
        {
            if (topologyPM == null)
            {
                return null;
            }
         
            return topologyPM.GetElement(attributePath) as IAttribute;

        }

            /// <summary>
            /// inits the List<string> driveNames, List<string> driveReferences from dtm file.
            /// </summary>
            private void UpdateDriveNamesAndReferencesBasedOnDtm()
            {
                if (topologyPM == null)
                    return;

                // The group whose subgroups are the drives of the current dtmName. Without it no
                // drive names are added, and the combo keeps its previous items.
                IGroup dtmDrivesGroup = topologyPM.GetElement("MDL#Drivedatabase|GRP#" + DriveDatabaseGroup[dtmName]) as IGroup;

                if (dtmDrivesGroup == null)
                    return;

                // For each subgroup the predicate accepts, adds all its parameter ids to
                // driveReferences and then the subgroup id to driveNames, so both lists keep
                // subgroup order.
                Action<Predicate<string>> DriveNameAndReferenceInit = (Predicate<string> predicateOnDriveGroupId) =>
                {
                    foreach (IGroup subGroup in dtmDrivesGroup.GetSubgroups())
                    {

                        if (predicateOnDriveGroupId(subGroup.Id))
                        {
                            foreach (IParameter driveParam in subGroup.GetParameters())
                            {
                                driveReferences.Add(driveParam.Id);
                            }
                            driveNames.Add(subGroup.Id);
                        }

                    }
                };

                // Without this configuration, or without an attribute for the chosen protocol,
                // every subgroup is accepted.
                IConfiguration drivesSuppliedByHardwareCfg = topologyPM.GetElement("MDL#Drivedatabase|CFG#CommDtmSupportedDriveNames") as IConfiguration;

                if (drivesSuppliedByHardwareCfg != null)
                {
                    // The attribute is looked up by the protocol name that
                    // GetDtmPhysicalProtocolSupportsCommDtm picks.
                    string dtmPhysicalProtocolSupportsCommDtm = GetDtmPhysicalProtocolSupportsCommDtm();
                    IAttribute driveNamesSupplied = drivesSuppliedByHardwareCfg.GetAttribute(dtmPhysicalProtocolSupportsCommDtm);
                    if (driveNamesSupplied != null)
                    {
                        // The attribute holds names separated by '#'. Duplicates are dropped below
                        // and first-seen order is kept; for example, "A#B#A" gives A, B.
                        string[] driveNameSuppliedByHw = driveNamesSupplied.AsString().Split(new char[] { '#' });
                        if (driveNameSuppliedByHw.Length > 0)
                        {
                            List<string> commDtmSupportedDriveNamesArry = new List<string>();
                            foreach (string driveName in driveNameSuppliedByHw)
                            {
                                if (!commDtmSupportedDriveNamesArry.Contains(driveName))
                                {
                                    commDtmSupportedDriveNamesArry.Add(driveName);
                                }
                            }
                            if (commDtmSupportedDriveNamesArry.Count > 0)
                            {
                                DriveNameAndReferenceInit((string driveGroup_id) => { return !commDtmSupportedDriveNamesArry.Contains(driveGroup_id); });
                                return;
                            }
                        }
                    }
                    else
                    {
                        DriveNameAndReferenceInit((string driveGroup_id) => { return true; });
                        return;
                    }
                }
                else
                {
                    DriveNameAndReferenceInit(
                        (string driveGroup_id) =>
                        {
                            return true;
                        });
                }
            }
        /// <summary>
        /// Clears the List<string> driveReferences, List<string> driveFWVersion, List<string> driveNames, List<string> drivePrgnr.
        /// Call this if can't be empty. optional
        /// </summary>
        private void ClearTopologyRelatedLists()
        {
            driveReferences.Clear();
            driveFWVersion.Clear();
            driveNames.Clear();
            drivePrgnr.Clear();
        }

        /// <summary>
        /// uses List<string> driveNames to update Drive Part Numbers ComboBox items.
        /// </summary>
        private void UpdateDrivePartNumbersComboBoxItems()
        {
            // Items are replaced only when at least one drive was found. With none, the combo
            // keeps what it already held.
            if (driveNames.Count > 0)
            {
                PSComboBoxAdvDrivePartNumber.Items.Clear();
                PSComboBoxAdvDrivePartNumber.Items.AddRange(driveNames.ToArray());
            }
        }

        private void UpdateMotorCharacteristicsAttributes()
        {

            // The characteristics come from the loaded "Drive" device. With no device, or no
            // parameters manager, the three labels keep their texts.
            DeviceBrick driveDevice = ServoUtils.GetDevice(kernel, "Drive");
            IParametersManagerPort drivePM = null;
            if (driveDevice != null)
            {
                drivePM = driveDevice.ParametersManager;
            }
            if (drivePM != null)
            {
                UpdateLabelFromAttributePath(drivePM, labelRatedSpeedVal, ATB_MOTACS_NNOM);
                UpdateLabelFromAttributePath(drivePM, labelRatedTorqueVal, ATB_MOTACS_TQNOM);
                UpdateLabelFromAttributePath(drivePM, labelMaxSpeedVal, ATB_MOTACS_NMAXMOTOR);
            }
        }


        /// <summary>
        /// The caller must pass a non-null parameters manager. A missing attribute leaves the label
        /// unchanged.
        /// </summary>
        private static void UpdateLabelFromAttributePath(IParametersManagerPort drivePM, Label labelToUpdate, string pathOfAttribute)
        {
            IAttribute attribute = drivePM.GetAttribute(pathOfAttribute);

            if (attribute != null)
            {
                labelToUpdate.Text = attribute.AsString();
            }
        }

        private void UpdateDeviceTypeLabel()
        {
            // Each part falls back to an empty string when its index is negative or past the end
            // of its list, so the label can be built at any point of the selection cascade.
            string driveName = m_selDriveListIdx >= 0 && driveNames.Count > m_selDriveListIdx ? driveNames[m_selDriveListIdx].ToString() : string.Empty;
            string fmwNo = m_fmwNumberListIdx >= 0 && firmwareProgramNumbers.Count > m_fmwNumberListIdx ? firmwareProgramNumbers[m_fmwNumberListIdx].ToString() : string.Empty;
            string fmwVersion = m_fmwVersionListIdx >= 0 && firmwareVersions.Count > m_fmwVersionListIdx ? firmwareVersions[m_fmwVersionListIdx].ToString() : string.Empty;

            // Needs system to be set. The three parts go to TopologyBase.GetDisplayInterface
            // together with the system parameters manager.
            labelDeviceTypeVal.Text = TopologyBase.GetDisplayInterface(system.parametersManager,
                                                                            driveName, fmwNo, fmwVersion);

        }

        
        /// <summary>
        /// SelectedIndex for DrivePartNumbers Combo Box.
        /// </summary>
        private void SetDrivePartNumbersSelectionIndex()
        {
            // In create mode the first drive is selected only if none is selected yet. The panel
            // also registers for TopologyApplied, so the choice is applied when the topology is.
            if (EditionMode == TopologyControl.TopologyEditionMode.TOPOLOGY_CREATE_MODE)
            {
                selectFirstElement(PSComboBoxAdvDrivePartNumber);
                if (systemDevice != null)
                {
                    systemDevice.TopologyApplied += new TopologyApplied(TopologyAppliedOnTopologyCreationMode);
                }
            }
            else
            {
                #region set DriveSelectionIndex


                // In edit or view mode the stored temporary drive reference is matched exactly
                // against driveNames. No match falls back to the first drive, and a missing
                // attribute leaves the selection as it is.
                string tempDrvRef = TempDriveReferenceInPM;
                if (tempDrvRef != null)//EDIT_VIEW_MODE
                {

                    int driveIdx = driveNames.FindIndex(s => s == tempDrvRef);
                    if (driveIdx >= 0 && driveIdx < PSComboBoxAdvDrivePartNumber.Items.Count)
                    {
                        PSComboBoxAdvDrivePartNumber.SelectedIndex = driveIdx;
                    }
                    else if (driveIdx == -1 && PSComboBoxAdvDrivePartNumber.Items.Count > 0)
                    {
                        selectFirstElement(PSComboBoxAdvDrivePartNumber);
                    }
                }
                #endregion
            }

        }

       
        /// <summary>
        /// Initialize the MotorFamily selection index
        /// </summary>
        private void SetMotorFamilySelectionIndex()
        {
            // "All" lists every family. UpdatePsComboBoxFamilyItems fills the family combo from
            // that group and sets the family selection, which triggers the motor list update.
            UpdatePsComboBoxFamilyItems("All");
        }

        private void SetDriveAndMotorImages()
        {
            // The drive picture depends only on dtmName. A dtmName without a case leaves the
            // current drive picture unchanged.
            Assembly a = Assembly.GetExecutingAssembly();
            Stream stream = null;

            switch (dtmName)
            {
                case NAME_LEXIUM28:
                {
                    stream = a.GetManifestResourceStream( "Servo4TopologyPanel.TopologyDialog.Graphics.drive_Lexium28.png");
                    break;
                }

                case NAME_LEXIUM28E:
                {
                    stream = a.GetManifestResourceStream( "Servo4TopologyPanel.TopologyDialog.Graphics.drive_Lexium28E.png");
                    break;
                }

                case NAME_LEXIUM26:
                {
                    stream = a.GetManifestResourceStream( "Servo4TopologyPanel.TopologyDialog.Graphics.drive_Lexium26.png");
                    break;
                }
            }

            if (stream != null)
			{
				// Image.FromStream keeps reading from the stream while the image is in use, so the
				// resource stream is left open here.
				Bitmap bitmap = Image.FromStream(stream) as Bitmap;
				pictureBoxDrive.Image = bitmap;
			}

            // Resets the motor picture to the default embedded picture.
            // OnComboBoxAdvMotorPartNumberSelectedIndexChanged later loads the selected motor's
            // own picture.
            stream = a.GetManifestResourceStream( "Servo4TopologyPanel.TopologyDialog.Graphics.BCH.png");
            if (stream != null)
            {
                Bitmap bitmap = Image.FromStream(stream) as Bitmap;
                pictureBoxMotor.Image = bitmap;
            }
        }

        /// <summary>
        /// Runs from the TopologyApplied handler. In create mode a non-empty project tag becomes
        /// the drive's axis name, and the text box then shows the value read back from the drive.
        /// </summary>
        private void UpdateAxisParametersInTopologyCreationMode()
        {
            DeviceBrick driveDevice = ServoUtils.GetDevice (kernel, "Drive");
            if (driveDevice == null)
            {
                return;
            }
            IParametersManagerPort drivePM = driveDevice.ParametersManager;
            if (drivePM == null)
            {
                return;
            }
            if (EditionMode == TopologyControl.TopologyEditionMode.TOPOLOGY_CREATE_MODE)
            {
                if (kernel == null) return;

                // The extra-data parameter model of the system device module is addressed by
                // prefixing the kernel's domain id.
                string modelId = kernel.DomainId+"#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel";


                ParametersManagerBrick paramManagerBrick = kernel.ElementsProvider.GetElement<ParametersManagerBrick>(modelId);

                if (paramManagerBrick != null)
                {
                    IAttribute projectDtmName = paramManagerBrick.GetElement("MDL#Environment|CFG#ProjectInformation|ATB#DtmTag") as IAttribute;
                    if (projectDtmName != null && !string.IsNullOrEmpty(projectDtmName.AsString()))
                    {
                        string axisName = projectDtmName.AsString();
                        TopologyBase.SetAxisName(drivePM, axisName);
                        textBoxAxisName.Text = TopologyBase.GetAxisName(drivePM);
                    }
                }
            }
        }

        /// <summary>
        /// Always clears the axis name box first. Only view mode fills it with the stored axis
        /// name, so in create mode it stays empty until the TopologyApplied handler sets it.
        /// </summary>
        private void UpdateAxisNameControl()
        {
            DeviceBrick driveDevice = ServoUtils.GetDevice(kernel, "Drive");
            if (driveDevice == null)
            {
                return;
            }
            IParametersManagerPort drivePM = driveDevice.ParametersManager;
            if (drivePM == null)
            {
                return;
            }
            textBoxAxisName.Text = string.Empty;
            if (EditionMode == TopologyControl.TopologyEditionMode.TOPOLOGY_VIEW_MODE)
            {
                string axisName = TopologyBase.GetAxisName(drivePM);
                if (string.IsNullOrEmpty(axisName) == false)
                {
                    textBoxAxisName.Text = axisName;
                }
            }
        }

        /// <summary>
        /// Returns the first protocol in the semicolon-separated SupportedProtocols attribute that
        /// is also in the list stored in protocolsSupportedByDtmID under the kernel's domain id.
        /// Returns an empty string when there is none. For example, "A;B;C" with a domain list {C,
        /// B} gives "B", because the attribute's order decides.
        /// </summary>
        private string GetDtmPhysicalProtocolSupportsCommDtm()
        {
            string dtmPhysicalProtocolSupportsCommDtm = string.Empty;
            if (kernel != null)
            {
                string modelId = kernel.DomainId + "#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel";
                ParametersManagerBrick paramManagerBrick = kernel.ElementsProvider.GetElement<ParametersManagerBrick>(modelId);
                if (paramManagerBrick != null)
                {
                    IAttribute physicalProtocol =
                        paramManagerBrick.GetElement("MDL#Environment|CFG#ApplicativeStates|ATB#SupportedProtocols") as IAttribute;
                    if (physicalProtocol != null)
                    {
                        string protocolSupportedByDtm = physicalProtocol.AsString();
                        if (string.IsNullOrEmpty(protocolSupportedByDtm) == false)
                        {
                            string[] commDtmSupportedProcotols = protocolSupportedByDtm.Split(new char[] { ';' });
                            List<string> ecosystemProcotolSupportedByDtm = new List<string>();
                            if (protocolsSupportedByDtmID != null && protocolsSupportedByDtmID.TryGetValue(kernel.DomainId,out ecosystemProcotolSupportedByDtm))
                            {
                                foreach (string protocol in commDtmSupportedProcotols)
                                {
                                    if (ecosystemProcotolSupportedByDtm.Contains(protocol))
                                    {
                                        dtmPhysicalProtocolSupportsCommDtm = protocol;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return dtmPhysicalProtocolSupportsCommDtm;
        }


        /// <summary>
        /// The drive database group named by the selected drive combo item. Null when nothing is
        /// selected or the group is missing.
        /// </summary>
        protected IGroup DriveParametersGroup
        {
            get
            {
                if (topologyPM != null && PSComboBoxAdvDrivePartNumber.SelectedIndex!=-1)
                {
                    return topologyPM.GetElement("MDL#Drivedatabase|GRP#" + PSComboBoxAdvDrivePartNumber.SelectedItem.ToString()) as IGroup;
                }
                return null;
            }
        }


        /// <summary>
        /// Null when DriveParametersGroup is null; the drive selection handler substitutes an empty
        /// list.
        /// </summary>
        protected IList<IParameter> DriveParameters
        {
            get
            {
                IGroup drivepar = DriveParametersGroup;
                if (drivepar != null)
                {
                    return drivepar.GetParameters();
                }
                return null;
            }
        }



        /// <summary>
        /// Both properties return null when their attribute is missing. The selection methods then
        /// skip their edit-mode matching, and UpdatePartNumbers returns with an empty motor list.
        /// </summary>
        protected string TempMotorFamilyInPM
        {
            get
            {
                IAttribute motFamAttribute = GetTopologyIdentificationAttribute("MDL#Topology|CFG#Motor_Temp|PRM#Motor_Identification|ATB#Motor_Family");
                return motFamAttribute == null ? null : motFamAttribute.AsString();
            }


        }

        protected string TempDriveReferenceInPM
        {
            get
            {
                IAttribute drvRefAttribute = GetTopologyIdentificationAttribute("MDL#Topology|CFG#Drive_Temp|PRM#Drive_Identification|ATB#Drive_Reference");
                return drvRefAttribute == null ? null : drvRefAttribute.AsString();
            }
        }


        #region GetMotors

        /// <summary>
        /// Returns null for an empty reference, for a missing SupportedMotors attribute, or when
        /// the value is not a List&lt;string&gt;.
        /// </summary>
        protected List<string> GetMotorIdsForADriveReference(string driveReference)
        {
            List<string> motorAllowedReferences = null;
            if(string.IsNullOrEmpty(driveReference) == false)
            {
                IAttribute motorIdsAttr = topologyPM.GetElement("MDL#Drivedatabase|GRP#" + driveReference + "|ATB#SupportedMotors") as IAttribute;
                if (motorIdsAttr != null)
                {
                    motorAllowedReferences = motorIdsAttr.AsObject() as List<string>;
                }
            }
            return motorAllowedReferences;
        }

        /// <summary>
        /// Writes "empty" as the temporary motor reference. UpdatePartNumbers calls this when the
        /// chosen family has no group.
        /// </summary>
        private void ResetMotorAttributes() 
        {
            if (topologyPM == null) 
            {
                return;
            }
            IAttribute motorReference = (IAttribute) topologyPM.GetElement("MDL#Topology|CFG#Motor_Temp|PRM#Motor_Identification|ATB#Motor_Reference");

            if (motorReference != null)
            {
                motorReference.ChangeFromString(null, "empty");
            }
        }
        #endregion

            /// <summary>
            /// fills Motor Family ComboBox with the motor families
            /// </summary>
            /// <param name="groupId"></param>
            private void UpdatePsComboBoxFamilyItems(string groupId)
            {
                // Without the topology parameters manager the family combo is left untouched.
                if (topologyPM == null)
                    return;

                List<string> motorFamilies = new List<string>();
                PSComboBoxAdvMotorFamily.Items.Clear();
                // The combo list is built as follows: "empty" at index 0, for "All" the group's
                // own id at index 1, then the names of all nested subgroups depth-first. For
                // example, "All" with subgroups F1 (child F1a) and F2 gives empty, the id, F1,
                // F1a, F2. Index 2 is therefore the first real family, which the defaults below
                // pick.
                IGroup motorFamilyGroup = topologyPM.GetElement("MDL#Motordatabase|GRP#" + groupId) as IGroup;

                if (motorFamilyGroup != null)
                {
                    motorFamilies.Add("empty");
                    if (groupId == "All")
                        motorFamilies.Add(motorFamilyGroup.Id);

                    motorFamilies.AddRange(GetSubGroupNamesOrGroupIds(motorFamilyGroup));
                    PSComboBoxAdvMotorFamily.Items.AddRange(motorFamilies.ToArray());
                }

                #region set MotorFamilySelectionIndex
                // Create mode takes index 2 when it exists and 0 otherwise. Setting SelectedIndex
                // fires OnComboBoxAdvMotorFamilySelectedIndexChanged, which rebuilds the motor
                // lists.
                if (EditionMode == TopologyControl.TopologyEditionMode.TOPOLOGY_CREATE_MODE)
                {
                    PSComboBoxAdvMotorFamily.SelectedIndex = PSComboBoxAdvMotorFamily.Items.Count > 2 ? 2 : 0;
                }
                else
                {
                    string tempMotFam = TempMotorFamilyInPM;
                    if (tempMotFam != null)
                    {
                        // Motors stored under these three family codes are shown under the
                        // "ThirdParty" entry of the combo.
                        if (tempMotFam == "S04" || tempMotFam == "S06" || tempMotFam == "S08")
                        {
                            tempMotFam = "ThirdParty" ;
                        }

                        // motorFamilies mirrors the combo items, so its index can be used as
                        // SelectedIndex. An unknown family falls back to the same default as
                        // create mode.
                        int motFamIdx = motorFamilies.FindIndex(s => s == tempMotFam);
                        if(motFamIdx >= 0 && motFamIdx < PSComboBoxAdvMotorFamily.Items.Count)
                        {
                            PSComboBoxAdvMotorFamily.SelectedIndex =motFamIdx;
                            return;
                        }

                        // if SelectedIndex = -1 when ComboBox is not empty - that means unexpected MotorFamily passed by argument
                        // default Idx should be 2 if Idx=2 exists else 0
                        PSComboBoxAdvMotorFamily.SelectedIndex = PSComboBoxAdvMotorFamily.Items.Count > 2 ? 2 : 0;

                        #endregion
                    }
                }
            }

            /// <summary>
            /// Walks the tree depth-first, listing each subgroup before its own children. A
            /// subgroup's GroupName attribute is used when it has one, and its Id otherwise. A null
            /// group gives null rather than an empty sequence.
            /// </summary>
            private IEnumerable<string> GetSubGroupNamesOrGroupIds(IGroup group)
            {
                if (group == null)
                {
                    return null;
                }

                List<string> joinedGrpNamesOrIds = new List<string>();
                if (group.GetSubgroups().Count > 0)
                {

                    foreach (IGroup subGrp in group.GetSubgroups())
                    {
                        IAttribute grpNameAttr = subGrp.GetAttribute("GroupName");
                        joinedGrpNamesOrIds.Add(grpNameAttr != null
                                                    ? grpNameAttr.AsString()
                                                    : subGrp.Id);

                        if (subGrp.GetSubgroups().Count > 0)
                        {
                            joinedGrpNamesOrIds.AddRange(GetSubGroupNamesOrGroupIds(subGrp));
                        }
                    }
                }
                return joinedGrpNamesOrIds;
            }

            private void OnComboBoxAdvMotorFamilySelectedIndexChanged(object sender, EventArgs e)
            {
                // Does nothing while no family is selected, for example while the combo is being
                // cleared.
                if (PSComboBoxAdvMotorFamily.SelectedIndex != -1)
                {
                    // The selected text is used twice: it is stored as the temporary motor family,
                    // and UpdatePartNumbers uses it as the motor database group id.
                    string motorFamName = PSComboBoxAdvMotorFamily.SelectedItem.ToString();
					Servo4Debug.DebugOutput.WriteDebug("OnComboBoxAdvMotorFamilySelectedIndexChanged for " + motorFamName);

                    #region update MotorFamilyAttribute
                    IAttribute motorFamilyAttribute = GetTopologyIdentificationAttribute("MDL#Topology|CFG#Motor_Temp|PRM#Motor_Identification|ATB#Motor_Family");
                    if (motorFamilyAttribute != null)
                    {
                        motorFamilyAttribute.ChangeFromString(null, motorFamName);
                    }
                    #endregion

                    // Order matters: part numbers come first, then their names, then the combo,
                    // which is filled from motorNames.
                    UpdatePartNumbers(motorFamName);
                    UpdateMotorName();
                    UpdateMotorNameCombobox();
                    
                }


            }

            /// <summary>
            /// The list is cleared before any check. An empty family, no selected drive or no
            /// topology manager therefore leaves an empty motor list and an empty motor combo.
            /// </summary>
            protected void UpdatePartNumbers(string motorFamily)
            {
                motorPartNumbers.Clear();
                if(string.IsNullOrEmpty(motorFamily) || PSComboBoxAdvDrivePartNumber.SelectedIndex == -1 || topologyPM == null)
                {
                    return;
                }

                IGroup motorGroup = topologyPM.GetElement("MDL#Motordatabase|GRP#" + motorFamily) as IGroup;
                if (motorGroup != null)
                {
                    // Only motors listed in the selected drive's SupportedMotors attribute are
                    // kept. The drive combo text is used as the drive group id.
                    List<string> motorAllowedReferences = GetMotorIdsForADriveReference(PSComboBoxAdvDrivePartNumber.SelectedItem.ToString());

                    Action<IGroup> partNumbersInit = (IGroup group) =>
                        {
                            foreach (IParameter motorParam in group.GetParameters())
                            {
                                if (motorAllowedReferences.Contains(motorParam.Id))
                                {
                                    motorPartNumbers.Add(motorParam.Id);
                                }
                            }
                        };

                    // "All" collects the parameters of each direct subgroup, one level deep. Any
                    // other family takes only the parameters directly in its own group.
                    if (motorFamily == "All")
                    {
                        foreach (IGroup subGroup in motorGroup.GetSubgroups())
                        {
                            partNumbersInit(subGroup);
                        }
                    }
                    else
                    {
                        partNumbersInit(motorGroup);
                        return;
                    }
                }
                else
                {
                    // A family with no group clears the stored temporary motor reference.
                    ResetMotorAttributes();
                }
            }

            /// <summary>
            /// Keeps motorNames index-aligned with motorPartNumbers. A motor without a Motorname
            /// attribute gets a generated name; for example, id "M1" gives "Motorreference_M1".
            /// </summary>
            protected void UpdateMotorName()
            {
                motorNames.Clear();
                if (motorPartNumbers != null && motorPartNumbers.Count > 0)
                {
                    foreach (string motor in motorPartNumbers)
                    {
                        IAttribute motorNameAtb = motorsConfiguration.GetChild("PRM#" + motor + "|ATB#Motorname") as IAttribute;
                        if (motorNameAtb != null)
                        {
                            motorNames.Add(motorNameAtb.AsString());
                        }
                        else
                        {
                            motorNames.Add("Motorreference_" + motor);
                        }
                    }
                }
            }

            /// <summary>
            /// fills Motor PartNumber ComboBox with List<string> Motor Names.
            /// </summary>
            protected void UpdateMotorNameCombobox()
            {
                #region fill PSComboBoxAdvMotorPartNumber.
                // Items, text and selection are cleared first, so the later SelectedIndex
                // assignment changes the index and fires the motor part number handler.
                PSComboBoxAdvMotorPartNumber.Items.Clear();
                PSComboBoxAdvMotorPartNumber.Text=string.Empty;
                PSComboBoxAdvMotorPartNumber.SelectedIndex = -1;
                if (motorNames != null && motorNames.Count > 0)
                {
                    PSComboBoxAdvMotorPartNumber.Items.AddRange(motorNames.ToArray());

                    #region MotorSelection
                    // Create mode picks the first motor.
                    if (EditionMode == TopologyControl.TopologyEditionMode.TOPOLOGY_CREATE_MODE)
                    {
                        selectFirstElement(PSComboBoxAdvMotorPartNumber);

                    }
                    else
                    {
                        // The stored temporary motor reference holds the combo text written by
                        // OnComboBoxAdvMotorPartNumberSelectedIndexChanged, so it is matched
                        // against display names, not part numbers. No match selects the first
                        // motor, and a missing attribute leaves none selected.
                        IAttribute tempMotNo = GetTopologyIdentificationAttribute("MDL#Topology|CFG#Motor_Temp|PRM#Motor_Identification|ATB#Motor_Reference");
                        if (tempMotNo != null)
                        {
                            int motorIdx = motorNames.FindIndex(s => s == tempMotNo.AsString());

                            if (motorIdx >= 0 && motorIdx < PSComboBoxAdvMotorPartNumber.Items.Count)
                            {
                                PSComboBoxAdvMotorPartNumber.SelectedIndex = motorIdx;
                                return;
                            }

                            selectFirstElement(PSComboBoxAdvMotorPartNumber);
                        }

                    }
                    #endregion

                }
                #endregion
            }


            /// <summary>
            /// on selecting Motor Combo Item performs actions like setting m_motorListIdx, with selectedIndex, sets Temp_Pm at PM_PATH_MOTOR_REFERENCE and loads image of the selected Motor.  
            /// </summary>
            /// <param name="sender"></param>
            /// <param name="e">PSComboBoxAdvMotorPartNumberSelectedIndexChanged</param>
			private void OnComboBoxAdvMotorPartNumberSelectedIndexChanged(object sender, EventArgs e)
            {
                Servo4Debug.DebugOutput.WriteDebug("OnComboBoxAdvMotorPartNumberSelectedIndexChanged");
                if (topologyPM == null)
                {
					           return;
                }
				int motorListIdx = PSComboBoxAdvMotorPartNumber.SelectedIndex; 
                // The index is stored before the range check. A cleared combo therefore leaves -1,
                // and psButtonOK_Click then skips copying the characteristics.
                m_motorListIdx = motorListIdx;
                if (motorListIdx < 0 || motorListIdx >= motorPartNumbers.Count)
                {
                    return;
                }
                // Uses the same index as the combo, because motorNames and motorPartNumbers are
                // built in the same order.
                string motorPartNumber = motorPartNumbers[motorListIdx].ToString();
				
                const string PATH_MOTOR_PARAMETERS = "MDL#Motordatabase|CFG#Motors";
                string pathOfMotorParameter =  PATH_MOTOR_PARAMETERS + "|PRM#"+motorPartNumber;
				
                // Both attributes are optional; a missing one yields the text "not found".
                IAttribute motorModuleATtribute = (IAttribute)topologyPM.GetElement(pathOfMotorParameter + "|ATB#DeviceModuleToLoad");
                
				string moduleToLoad = motorModuleATtribute != null ? motorModuleATtribute.AsString() : "not found";

                IAttribute motorBitmapATtribute = (IAttribute)topologyPM.GetElement(pathOfMotorParameter + "|ATB#BitmapPath");
				
				string bitmapPath = motorBitmapATtribute != null ? motorBitmapATtribute.AsString() : "not found";
				
                Servo4Debug.DebugOutput.WriteDebug("MotorListIdx=" + m_motorListIdx
                    + ", MotorName=" + PSComboBoxAdvMotorPartNumber.SelectedItem
                    +", MotorRef=" + motorPartNumber + ", ModuleToLoad=" + moduleToLoad + ", Bitmap=" + bitmapPath);
                    
                Assembly a = Assembly.GetExecutingAssembly();
                // Assembly.GetFile returns null when the assembly manifest has no file of that
                // name, and the default embedded motor picture is used instead.
                Stream stream = a.GetFile(bitmapPath) ?? 
				a.GetManifestResourceStream( "Servo4TopologyPanel.TopologyDialog.Graphics.BCH.png");
                
				if (stream != null)
				{
					Bitmap bitmap = Image.FromStream(stream) as Bitmap;				
					pictureBoxMotor.Image = bitmap;					
				}
								
                IAttribute tempMotNo = (IAttribute)topologyPM.GetElement("MDL#Topology|CFG#Motor_Temp|PRM#Motor_Identification|ATB#Motor_Reference");
                // Stores the selected display name, not the part number, as the temporary motor
                // reference; UpdateMotorNameCombobox matches against it. The explicit casts and
                // direct calls require both temporary attributes to exist.
                tempMotNo.ChangeFromString(null, PSComboBoxAdvMotorPartNumber.SelectedItem.ToString());

                IAttribute drvModuleTemp = (IAttribute)topologyPM.GetElement("MDL#Topology|CFG#System_Temp|CFG#Motor_Temp|ATB#DeviceModuleToLoad");

                // The temporary motor module attribute takes a list holding the one module name.
                List<string> moduleNames = new List<string>() { moduleToLoad };
                drvModuleTemp.ChangeFrom(null, moduleNames);
				
				// Refreshes the three characteristic labels for the chosen motor, with units rpm,
				// rpm and Ncm.
				labelMaxSpeedVal.Text = GetMotorCharacteristicWithDefault(topologyPM, motorPartNumber,"MOTACS_NMAXMOTOR", "rpm");
				labelRatedSpeedVal.Text = GetMotorCharacteristicWithDefault(topologyPM, motorPartNumber,"MOTACS_NNOM", "rpm");
				labelRatedTorqueVal.Text = GetMotorCharacteristicWithDefault(topologyPM, motorPartNumber,"MOTACS_TQNOM", "Ncm");
            }


           

            private void OnFWComboSelectedIndexChanged(object sender, EventArgs e)
            {
                // Shared by both firmware combos. Only a change of firmware number rebuilds the
                // version list, and that combo is recognised by the control's Name.
                PSComboBoxAdv comboBoxAdv = sender as PSComboBoxAdv;
                if (comboBoxAdv != null && comboBoxAdv.Name.Equals("PSComboBoxAdvFirmwareNumber"))
                    UpdateFirmwareVersionsBasedOnFirmwareNumbers();

                // Indexes are taken only while an item is selected, so a combo being cleared keeps
                // the previous index for the create-mode reselection.
                if (PSComboBoxAdvFirmwareVersion.SelectedItem != null)
                {
                    m_fmwVersionListIdx = PSComboBoxAdvFirmwareVersion.SelectedIndex;
                }

                if (PSComboBoxAdvFirmwareNumber.SelectedItem != null)
                {
                    m_fmwNumberListIdx = PSComboBoxAdvFirmwareNumber.SelectedIndex;
                }
                // Setting the version selection inside
                // UpdateFirmwareVersionsBasedOnFirmwareNumbers re-enters this handler for the
                // version combo. The temporary values and the label are written for the new
                // version before this outer call writes them again.
                setPMTempDriveValues();

                UpdateDeviceTypeLabel();
               
            }

            

            /// <summary>
            /// Initialize the FirmwareVersion selection index
            /// </summary>
            private void FindAndSetFirmwareVersionSelectedIndex()
            {
                #region set FirmwareVersionSelectedIndex
                // Create mode keeps the previous version position when it fits the new list and
                // otherwise takes the first. The caller has just filled the combo, so index 0
                // exists.
                if (EditionMode == TopologyControl.TopologyEditionMode.TOPOLOGY_CREATE_MODE)
                {
                    if (m_fmwVersionListIdx >= 0 && m_fmwVersionListIdx < firmwareVersions.Count)
                    {
                        PSComboBoxAdvFirmwareVersion.SelectedIndex = m_fmwVersionListIdx;
                    }
                    else
                    {
                        PSComboBoxAdvFirmwareVersion.SelectedIndex = 0;
                    }
                }
                else
                {
                    IAttribute tempDrvFwVers = GetTopologyIdentificationAttribute("MDL#Topology|CFG#System_Temp|CFG#Drive_Temp|PRM#Drive_Identification|ATB#Drive_Firmware version");
                    if (tempDrvFwVers != null)
                    {
                        // The version is the part from the stored value's first uppercase 'V' on,
                        // the whole value without one. Example: "ABCV1.0" gives "V1.0".
                        string fwVersion = tempDrvFwVers.AsString().Substring(Math.Max(0, tempDrvFwVers.AsString().IndexOf("V")));
						string fwV = ServoUtils.GetFirmwareVersionFormatted(fwVersion, false);

                        // A non-empty UserSelectedVersion in the physical topology wins over the
                        // temporary value when the two formatted versions differ.
                        IAttribute tempAttribute = GetPhysicalTopologyAttribute("Drive", "UserSelectedVersion");
                        if (tempAttribute != null && !tempAttribute.AsString().Equals(string.Empty))
                        {
                            fwVersion = tempAttribute.AsString().Substring(Math.Max(0, tempAttribute.AsString().IndexOf("V")));
							string userselected = ServoUtils.GetFirmwareVersionFormatted(fwVersion, false);
							if (!userselected.Equals (fwV))
							{
								fwV = userselected;
							}
                        }

                        // The formatted stored version is compared with the combo's list entries.
                        // A match also updates m_fmwVersionListIdx; otherwise the first version is
                        // selected if none is.
                        int fmwVerIdx = firmwareVersions.FindIndex(s => s == fwV);

                        if (fmwVerIdx >= 0 && fmwVerIdx < PSComboBoxAdvFirmwareVersion.Items.Count)
                        {
                            PSComboBoxAdvFirmwareVersion.SelectedIndex = fmwVerIdx;
                            m_fmwVersionListIdx = fmwVerIdx;
                            return;
                        }

                        selectFirstElement(PSComboBoxAdvFirmwareVersion);
                    }
                }
                #endregion
            }
            
            
            /// <summary>
            /// Initialize the Firmwareversion & Firmwarenumbers based on selected DriveName
            /// </summary>
            private void UpdateFirmwareVersionsBasedOnFirmwareNumbers()
            {
                // Runs only with a program number selected. The version combo is then rebuilt from
                // the '|'-joined list stored for that number.
                if (PSComboBoxAdvFirmwareNumber.SelectedIndex >= 0)
                {
                    PSComboBoxAdvFirmwareVersion.Items.Clear();
                    if (dicFirmwareVersionsByFirmwareNo.ContainsKey(PSComboBoxAdvFirmwareNumber.SelectedItem.ToString()))
                    {
                        firmwareVersions.Clear();
                        string versions;
                        dicFirmwareVersionsByFirmwareNo.TryGetValue(PSComboBoxAdvFirmwareNumber.SelectedItem.ToString(), out versions);
                        // Empty entries are dropped; for example, "V1||V2" gives V1 and V2.
                        string[] versionsArry = versions.Split(new char[] { '|' });
                        foreach (string s in versionsArry)
                        {
                            if(!string.IsNullOrEmpty(s))
                                firmwareVersions.Add(s);
                        }
                    }
                    if (firmwareVersions.Count > 0)
                    {
                        PSComboBoxAdvFirmwareVersion.Items.AddRange(firmwareVersions.ToArray());
                        FindAndSetFirmwareVersionSelectedIndex();
                    }
                }
            }

            /// <summary>
            /// m_selDriveListIdx and TemporaryPM_PATH_DRIVE_FIRMWARE_VERSION is set here, on selecting Drive from Combobox.
            /// Also FirmwareNumber & FirmwareVersion ComboBoxes are set selectedIndex here.Finally updates Drive Images.
            /// </summary>
            /// <param name="sender"></param>
            /// <param name="e">OnPSComboBoxAdvDrivePartNumberSelectedIndexChanged</param>
            private void OnPSComboBoxAdvDrivePartNumberSelectedIndexChanged(object sender, EventArgs e)
            {
                Servo4Debug.DebugOutput.WriteDebug(Name + ":OnPSComboBoxAdvDrivePartNumberSelectedIndexChanged");
                // Read before the lists are rebuilt, so that edit mode can restore the stored
                // firmware afterwards.
                IAttribute tempDrvFwVers = GetTopologyIdentificationAttribute("MDL#Topology|CFG#System_Temp|CFG#Drive_Temp|PRM#Drive_Identification|ATB#Drive_Firmware version");
                #region TemporaryUpdatePM
                m_selDriveListIdx = PSComboBoxAdvDrivePartNumber.SelectedIndex;

                string selectedDrvName = m_selDriveListIdx == -1 ? string.Empty : PSComboBoxAdvDrivePartNumber.SelectedItem.ToString();
                
                // Resets everything derived from the previous drive: both firmware lists, both
                // combos and the dictionary that maps program numbers to versions.
                firmwareProgramNumbers.Clear();
                firmwareVersions.Clear();
                PSComboBoxAdvFirmwareNumber.Items.Clear();
                PSComboBoxAdvFirmwareNumber.Text = string.Empty;
                PSComboBoxAdvFirmwareVersion.Items.Clear();
                PSComboBoxAdvFirmwareVersion.Text = string.Empty;
                dicFirmwareVersionsByFirmwareNo.Clear();

                // Of the selected drive's group, only parameters whose Drivename attribute equals
                // the selected name contribute. Each supplies a program number and a version
                // through the DISPLAY_PROGNR and DISPLAY_VERSION properties of its
                // PM_NAME_OF_ATTRIBUTE attribute.
                foreach (IParameter driveParam in DriveParameters ?? new List<IParameter>())
                {
                    IExtendedAttribute driveNameAttribute = driveParam.GetAttribute("Drivename");

                    if(driveNameAttribute != null && driveNameAttribute.AsString() == selectedDrvName)
                    {
                        IExtendedAttribute parameterSetAttribute = driveParam.GetAttribute(PM_NAME_OF_ATTRIBUTE);
                      
                        if (parameterSetAttribute != null)
                        {
                            IAttribute programNoAttribute = parameterSetAttribute.GetProperty("DISPLAY_PROGNR");
                            if (programNoAttribute != null)
                            {

                                string programNo = programNoAttribute.AsString();
                                // Each program number is kept once, in first-seen order.
                                if (!firmwareProgramNumbers.Contains(programNo))
                                {
                                    firmwareProgramNumbers.Add(programNo);
                                }
                            }

                            IAttribute fwVersionAttribute = parameterSetAttribute.GetProperty("DISPLAY_VERSION");
                            if (fwVersionAttribute != null)
                            {
                                string fwVersion = fwVersionAttribute.AsString();
                                if (programNoAttribute != null)
                                {
                                    // Versions are grouped by program number as a '|'-joined
                                    // string in parameter order. For example, (P1, V1), (P1, V2),
                                    // (P2, V1) give {P1: "V1|V2", P2: "V1"}. Removing and
                                    // re-adding the key replaces the string.
                                    if (!dicFirmwareVersionsByFirmwareNo.ContainsKey(programNoAttribute.AsString()))
                                    {
                                        dicFirmwareVersionsByFirmwareNo.Add(programNoAttribute.AsString(), fwVersion);
                                    }
                                    else
                                    {
                                        string version;
                                        if (dicFirmwareVersionsByFirmwareNo.TryGetValue(programNoAttribute.AsString(), out version))
                                        {
                                            dicFirmwareVersionsByFirmwareNo.Remove(programNoAttribute.AsString());
                                            dicFirmwareVersionsByFirmwareNo.Add(programNoAttribute.AsString(), version + "|" +fwVersion);
                                        }

                                    }

                                }
                            }
                        }
                    }
                    
                }
                #endregion
                // Only the number combo gets items here. Selecting a number below fires
                // OnFWComboSelectedIndexChanged, which builds the version list for that number.
                if (firmwareProgramNumbers.Count > 0)
                {
                    PSComboBoxAdvFirmwareNumber.Items.AddRange(firmwareProgramNumbers.ToArray());
                }

                if (firmwareVersions.Count > 0)
                {
                    PSComboBoxAdvFirmwareVersion.Items.AddRange(firmwareVersions.ToArray());
                }
                #region set firmwareNoAndVersionSelectionIndex

                // Create mode reuses the previous positions when they still fit. The number is
                // selected first; its handler fills firmwareVersions, which the version check then
                // relies on.
                if (EditionMode == TopologyControl.TopologyEditionMode.TOPOLOGY_CREATE_MODE)
                {
                    if (m_fmwNumberListIdx >= 0 && m_fmwNumberListIdx < firmwareProgramNumbers.Count)
                    {
                        PSComboBoxAdvFirmwareNumber.SelectedIndex = m_fmwNumberListIdx;
                    }
                    else
                    {
                        selectFirstElement(PSComboBoxAdvFirmwareNumber);
                    }

                    if (m_fmwVersionListIdx >= 0 && m_fmwVersionListIdx < firmwareVersions.Count)
                    {
                        PSComboBoxAdvFirmwareVersion.SelectedIndex = m_fmwVersionListIdx;
                    }
                    else
                    {
                        selectFirstElement(PSComboBoxAdvFirmwareVersion);
                    }
                }
                else if (tempDrvFwVers != null) //EDIT_VIEW_MODE
                {
                    // The stored value must start with the eight-character program number; the
                    // version runs from its first uppercase 'V' (the whole value without one).
                    // Example: "ABCDEFGHV1.0" gives fwNo "ABCDEFGH" and version part "V1.0".
                    string fwNo = tempDrvFwVers.AsString().Remove(8);
                    string fwVersion = tempDrvFwVers.AsString().Substring(Math.Max(0, tempDrvFwVers.AsString().IndexOf("V")));
					string fwV = ServoUtils.GetFirmwareVersionFormatted(fwVersion, false);

                    int fmwNoIdx = firmwareProgramNumbers.FindIndex(s => s == fwNo);
                    int fmwVerIdx = firmwareVersions.FindIndex(s => s == fwV);

                    if (fmwVerIdx >= 0 && fmwVerIdx < PSComboBoxAdvFirmwareVersion.Items.Count)
                    {
                        PSComboBoxAdvFirmwareVersion.SelectedIndex = fmwVerIdx;
                        m_fmwVersionListIdx = fmwVerIdx;
                    }

                    // Selecting the stored program number fires the firmware handler. It rebuilds
                    // the versions and chooses the stored version through
                    // FindAndSetFirmwareVersionSelectedIndex. An unknown number falls back to the
                    // first one.
                    if (fmwNoIdx >= 0 && fmwNoIdx < PSComboBoxAdvFirmwareNumber.Items.Count)
                    {
                        PSComboBoxAdvFirmwareNumber.SelectedIndex = fmwNoIdx;
                        m_fmwNumberListIdx = fmwNoIdx;
                    }
                    else
                    {
                        selectFirstElement(PSComboBoxAdvFirmwareNumber);
                    }
                
                }
                #endregion
                #region Update PMTemp & Images
                // The bitmap path of the composed drive id is only reported in the debug output.
                string driveIdOfCurrentSelectedDrive = DriveIdOfCurrentSelectedDrive;
                string driveIdOfCurrentSelectedDriveParameterPath = GetDriveDatabaseParameterPath(driveIdOfCurrentSelectedDrive);
                IAttribute driveParameterImageAttribute = GetTopologyIdentificationAttribute(driveIdOfCurrentSelectedDriveParameterPath +"|ATB#BitmapPath");
                string bitmapPath = driveParameterImageAttribute != null ? driveParameterImageAttribute.AsString() : "not found";

                Servo4Debug.DebugOutput.WriteDebug("DriveListIdx=" + m_selDriveListIdx
                    + ", DriveName=" + PSComboBoxAdvDrivePartNumber.SelectedItem
                    + ", DriveRef=" + driveIdOfCurrentSelectedDrive + ", Bitmap=" + bitmapPath);
                // Order matters: the temporary drive values are written before the label is
                // refreshed. The motor list is rebuilt last because the allowed motors depend on
                // the new drive, and the stored temporary family picks the group.
                SetDriveAndMotorImages();
                setPMTempDriveValues();
                UpdateDeviceTypeLabel();
                UpdatePartNumbers(TempMotorFamilyInPM);
                UpdateMotorName();
                UpdateMotorNameCombobox();
                #endregion
            }

            /// <summary>
            /// Builds "MDL#Environment|CFG#PhysicalTopology_Identification|PRM#" + moduleId +
            /// "_Identification|ATB#" + attribute id. For example, "Drive" and
            /// "UserSelectedVersion" address PRM#Drive_Identification|ATB#UserSelectedVersion.
            /// Returns null for an empty argument, no system or a missing attribute.
            /// </summary>
            private IAttribute GetPhysicalTopologyAttribute(string moduleId, string pathAttId)
            {
                if (string.IsNullOrEmpty(pathAttId) || string.IsNullOrEmpty(moduleId))
                {
                    return null;
                }
                SystemDeviceBrick systemDevBrick = system ;
                if (systemDevBrick != null)
                {
                    IAttribute resultAtt =
                        systemDevBrick.extraDataParametersManager.GetAttribute("MDL#Environment|CFG#PhysicalTopology_Identification|PRM#" +moduleId+"" +
                                                                                   "_Identification|ATB#" + pathAttId);
                    if (resultAtt != null)
                    {
                        return resultAtt;
                    }
                }
                return null;
            }

            /// <summary>
            /// Marks drive and motor as supported, then copies the temporary drive reference, drive
            /// firmware version and motor reference to the physical topology. The firmware version
            /// is written a second time, into UserSelectedVersion, which
            /// FindAndSetFirmwareVersionSelectedIndex reads back.
            /// </summary>
            private void StoreDtmTopologyToPhysicalTopology()
            {
                UpdatePhysicalTopologyIdenticationModuleSupportedAttribute("Drive", true);
                UpdatePhysicalTopologyIdenticationModuleSupportedAttribute("Motor", true);
                GetTopologyTempValueAndUpdatePhysicalTopologyIdenticationAttribute("Drive", PATH_DRIVE_REFERENCE);
                GetTopologyTempValueAndUpdatePhysicalTopologyIdenticationAttribute("Drive", PATH_DRIVE_FIRMWARE_VERSION);
                GetTopologyTempValueAndUpdatePhysicalTopologyIdenticationAttribute("Motor", PATH_MOTOR_REFERENCE);
                GetTopologyTempValueAndUpdatePhysicalTopologyIdenticationAttribute("Drive", PATH_DRIVE_FIRMWARE_VERSION,"UserSelectedVersion");
            }

            /// <summary>
            /// Reads the temporary value and writes it to the physical topology attribute with the
            /// same id. Nothing is written when that attribute is missing.
            /// </summary>
            private void GetTopologyTempValueAndUpdatePhysicalTopologyIdenticationAttribute(string moduleId,string attributeId)
            {
                IAttribute attribute = null;
                string tempValue = GetValueInTopologyTempConfiguration(moduleId, attributeId);
                attribute = GetPhysicalTopologyAttribute(moduleId, attributeId);
                if (attribute!=null)
                {
                    attribute.ChangeFromString(this, tempValue);
                }
            }
            /// <summary>
            /// Works like the other overload, but the temporary and physical attributes have
            /// different ids.
            /// </summary>
            private void GetTopologyTempValueAndUpdatePhysicalTopologyIdenticationAttribute(string moduleId, string tempTopologyAttributeId, string physicalTopologyAttributeId)
            {
                IAttribute attribute = null;
                string tempValue = GetValueInTopologyTempConfiguration(moduleId, tempTopologyAttributeId);
                attribute = GetPhysicalTopologyAttribute(moduleId, physicalTopologyAttributeId);
                if (attribute != null)
                {
                    attribute.ChangeFromString(this, tempValue);
                }
            }

            /// <summary>
            /// Sets the ModuleSupported flag of a module's physical topology identification, if
            /// that attribute exists.
            /// </summary>
            private void UpdatePhysicalTopologyIdenticationModuleSupportedAttribute(string moduleId, bool valueToUpdate)
            {
                IAttribute attribute = GetPhysicalTopologyAttribute(moduleId, "ModuleSupported");
                if (attribute != null)
                {
                    attribute.ChangeFrom(this, valueToUpdate);
                }
            }

            protected override void CloseDialogBox()
            {
                // After closing, Current is copied over Temp, so selections that were never
                // applied do not carry over to the next opening.
                base.CloseDialogBox();
                ResetTempTopologyFromCurrentTopology();//Restore!TopologyTempFromTopology
            }

            private string BuildSystemConfigurationName(string configurationType)
            {
                // Gives "System_Current" or "System_Temp" for the two keywords used here.
                return "System_" + configurationType;
            }

            private IConfiguration GetTopologyConfiguration(IModel topologyModel, string configurationType)
            {
                string cfgPath = BuildSystemConfigurationName(configurationType);
                return topologyModel.GetConfiguration(cfgPath);
            }

            /// <summary>
            /// Resets TempTopologyFromTopology
            /// </summary>
            private void ResetTempTopologyFromCurrentTopology()
            {
                // Copies the System_Current configuration of the Topology model over System_Temp.
                // With no system or no Topology model nothing is copied.
                ModelCopier modelCopier = new ModelCopier();

                modelCopier.SourceKeyword = "Current";
                modelCopier.DestinationKeyword = "Temp";
                if (system != null)
                {
                    IModel topologyModel =system.parametersManager.GetModel("Topology");
                    if (topologyModel != null)
                    {
                        IConfiguration topologyCurrentConfiguration = GetTopologyConfiguration(topologyModel, "Current");
                        IConfiguration topologyTempConfiguration = GetTopologyConfiguration(topologyModel, "Temp");
                        modelCopier.CopyConfiguration(topologyCurrentConfiguration, topologyTempConfiguration);
                    }
                }
            }

            /// <summary>
            /// Inverts the flag on every OK, so each apply changes its value whatever it was
            /// before.
            /// </summary>
            private void ToggleTopologyGridColorUpdateRequired()
            {
                if (system != null)
                {
                    IAttribute toggleRequired = system.extraDataParametersManager.GetAttribute("MDL#Environment|CFG#ApplicativeStates|ATB#TopologyGridColorUpdateRequiredToggle");
                    if (toggleRequired != null)
                        toggleRequired.ChangeFrom(this, !(toggleRequired.AsBoolean()));
                }
            }

            private void psButtonOK_Click(object sender, EventArgs e)
            {
                // The steps run in this order: physical topology attributes, the grid flag, the
                // axis name in view mode, then the characteristics. Without a valid motor
                // selection the method returns before the default values are copied as well.
                // Without a drive parameters manager it goes straight to that copy.
                DeviceBrick driveDevice = ServoUtils.GetDevice(kernel, "Drive");

                if (driveDevice == null)
                {
                    DebugOutput.WriteFatal("Drive has not been loaded");
                    return;
                }
                StoreDtmTopologyToPhysicalTopology();


                ToggleTopologyGridColorUpdateRequired();
                IParametersManagerPort drivePM = driveDevice.ParametersManager;
                if (drivePM != null)
                {
                    // Only view mode writes the typed axis name; create mode gets it from
                    // TopologyAppliedOnTopologyCreationMode.
                    if (EditionMode == TopologyControl.TopologyEditionMode.TOPOLOGY_VIEW_MODE)
                    {
                        string axisName = textBoxAxisName.Text;
                        TopologyBase.SetAxisName(drivePM, axisName);
                    }

                    if (m_motorListIdx < 0 || motorPartNumbers.Count <= m_motorListIdx)
                    {
                        return;
                    }
                    CopyDriveCharacteristicsToDriveParameters();
                    CopyMotorCharacteristicsToDriveParameters();
                }

                CopyDefaultValueToDriveParameters(EditionMode == TopologyControl.TopologyEditionMode.TOPOLOGY_CREATE_MODE);

                Servo4Debug.DebugOutput.WriteDebug(Name + ":psButtonOK_Click exit");
            }

            /// <summary>
            /// Starting the copy of the parameters characteristics
            /// </summary>
            private void CopyMotorCharacteristicsToDriveParameters()
            {
                // psButtonOK_Click checks m_motorListIdx against motorPartNumbers before calling
                // this, so the index is valid here.
                string motorPartNumber = motorPartNumbers[m_motorListIdx].ToString();
                DebugOutput.WriteDebug("MotorListIdx=" + m_motorListIdx
                    + ", MotorName=" + PSComboBoxAdvMotorPartNumber.SelectedItem
                    + ", MotorRef=" + motorPartNumber);
                // Copies the motor database parameter's characteristics with the "MOTACS_" prefix,
                // while the drive characteristics use "PA_".
                ServoUtils.CopyDeviceModuleCharacteristicsToDriveParameters(kernel, motorsConfiguration.GetParameter(motorPartNumber), "MOTACS_", "MOTACS", "ShortLabel");
            }

            private void CopyDriveCharacteristicsToDriveParameters()
            {
                // Nothing is copied when the composed drive id has no parameter in the drives
                // configuration.
                IParameter driveParam = ParameterOfCurrentSelectedDrive;
                if(driveParam != null)
                {
                    ServoUtils.CopyDeviceModuleCharacteristicsToDriveParameters(kernel, driveParam, "PA_", "PA", "ShortLabel");
                }
            }

            private void CopyDefaultValueToDriveParameters(bool modifyValueAttribute)
            {
                // The flag is true only in create mode. The service receives the physical drive
                // reference and that flag, and it is not called when the reference attribute is
                // missing.
                DebugOutput.WriteInfo("Servo4TopologyPanel::CopyDefaultValueToDriveParameters(modifyValueAttribute = " + modifyValueAttribute + ")" );
                IAttribute driveReference = GetPhysicalTopologyAttribute("Drive", PATH_DRIVE_REFERENCE);                
                if (driveReference != null)
                {
                    string attributeOfCuurentDrive = driveReference.AsString();
                    system.ExecuteSynchronousDeviceService("CopyDefaultValueAccordingDriveReferenceService", new object[] { attributeOfCuurentDrive, modifyValueAttribute });
                }  
            }

            private void selectFirstElement(ComboBox psComboBoxAdv)
            {
                // Selects the first item only when the combo has items and nothing is selected. An
                // existing choice is kept and an empty combo is left alone.
                if (psComboBoxAdv.Items.Count > 0 && psComboBoxAdv.SelectedIndex < 0)
                {
                    psComboBoxAdv.SelectedIndex = 0;
                }
            }

            /// <summary>
            /// Sets Device Module to load with driveName+firmware number+firmware version
            /// </summary>
            private void setPMTempDriveValues()
            {
                // Writes the current drive choice into three temporary attributes: the drive
                // reference as the combo text, the firmware as program number plus formatted
                // version, and the drive's device module list. The id is composed the same way as
                // in DriveIdOfCurrentSelectedDrive.
                if (topologyPM == null)
                    return;
                IAttribute drvModuleTemp = (IAttribute)topologyPM.GetElement("MDL#Topology|CFG#System_Temp|CFG#Drive_Temp|ATB#DeviceModuleToLoad");
                IAttribute drvFwVersordTemp = (IAttribute)topologyPM.GetElement("MDL#Topology|CFG#System_Temp|CFG#Drive_Temp|PRM#Drive_Identification|ATB#Drive_Firmware version");
                IAttribute tempDriveRef = (IAttribute)topologyPM.GetElement("MDL#Topology|CFG#Drive_Temp|PRM#Drive_Identification|ATB#Drive_Reference");
                string drivePartnumber = string.Empty;
                if (driveNames.Count > m_selDriveListIdx && firmwareProgramNumbers.Count > m_fmwNumberListIdx && firmwareVersions.Count > m_fmwVersionListIdx)
                    drivePartnumber = "ID_" + driveNames[m_selDriveListIdx].ToString() + '_' +
                        firmwareProgramNumbers[m_fmwNumberListIdx].ToString() + firmwareVersions[m_fmwVersionListIdx].ToString();

                string fmwVersion = string.Empty;
                string fmwNo = string.Empty;

                if (firmwareVersions != null && m_fmwVersionListIdx >= 0 && m_fmwVersionListIdx < firmwareVersions.Count)
                {
                    fmwVersion = firmwareVersions[m_fmwVersionListIdx].ToString();
                }

                if (firmwareProgramNumbers != null && m_fmwNumberListIdx >= 0 && m_fmwNumberListIdx < firmwareProgramNumbers.Count)
                {
                    fmwNo = firmwareProgramNumbers[m_fmwNumberListIdx].ToString();
                }

                string fmwNoandfmwVersion = fmwNo + fmwVersion;

                if (!string.IsNullOrEmpty(drivePartnumber))
                {
                    const string FWVERSION = "_P";
                    int indexUpTo = drivePartnumber.IndexOf(FWVERSION)+1;
                    if(indexUpTo == drivePartnumber.Length - fmwNoandfmwVersion.Length)
                    {
                        drivePartnumber = drivePartnumber.Remove(indexUpTo, fmwNoandfmwVersion.Length);
                        drivePartnumber = drivePartnumber.Insert(indexUpTo, fmwNoandfmwVersion);
                    }
                    string driveParameterPath = "MDL#Drivedatabase|CFG#Drives|PRM#" + drivePartnumber;
                    IAttribute driveDevMod = (IAttribute)topologyPM.GetElement(driveParameterPath + "|ATB#DeviceModuleToLoad");
                    string driveDeviceModuleToLoad = driveDevMod != null ? driveDevMod.AsString() : "not found";

                    Servo4Debug.DebugOutput.WriteDebug(Name + ":setPMTempDriveValues Version="+ fmwNoandfmwVersion
                        + ", DriveName=" + PSComboBoxAdvDrivePartNumber.SelectedItem
                        + ", DriveRef=" + drivePartnumber + ", ModuleToLoad=" + driveDeviceModuleToLoad
                        + ", Old ModulToLoad=" + drvModuleTemp.AsString());

                    // Drops the "ID_" prefix.
                    drivePartnumber = drivePartnumber.Substring(3);
                    string leftOfDotDrivePartnumber = drivePartnumber.Remove(drivePartnumber.IndexOf('_')>0 ? drivePartnumber.IndexOf('_'):0);

                    if (tempDriveRef != null)
                    {
                        tempDriveRef.ChangeFromString(null, PSComboBoxAdvDrivePartNumber.SelectedItem.ToString());
                    }

                    if (drvFwVersordTemp != null)
                    {
                        // The stored firmware is the program number followed by the formatted
                        // version. The drive selection handler reads the first eight characters
                        // back as the program number, so program numbers must be eight characters
                        // long for that round trip.
                        string formattedVersionString = ServoUtils.GetFirmwareVersionFormatted (fmwVersion, true);
                        fmwNoandfmwVersion = fmwNo + formattedVersionString;
                        drvFwVersordTemp.ChangeFromString(null, fmwNoandfmwVersion);
                    }
                    
                    // The module list is replaced only when the drive parameter has a
                    // DeviceModuleToLoad attribute.
                    if (driveDeviceModuleToLoad != "not found")
                    {
                        List<string> driveDeviceModuleToLoadList = new List<string> { driveDeviceModuleToLoad };

                        if (drvModuleTemp != null)
                        {
                            drvModuleTemp.ChangeFrom(null, driveDeviceModuleToLoadList);
                        }
                    }
                }
                        

			}

            /// <summary>
            /// Called by the import service through ImportContext.MessageEventHandler. Shows the
            /// message in a topmost information box with a cancel button, then closes the progress
            /// dialog if it has been shown.
            /// </summary>
            public void ShowMessage(object sender, MessageEventArgs messageArgs)
            {
                DeviceBrick systemDeviceBrick = ServoUtils.GetDevice(kernel, _SYSTEM);
                systemDeviceBrick.functionManager.DisplayMessageDialogBox(
                    new MsgConf(MsgIco.MSG_ICO_INFORMATION, MsgStyle.MSG_STYLE_TOPMOST, MsgBt.MSG_BT_CANCEL, global::Servo4TopologyPanel.Properties.Resources.MESSAGE_TITLE_Text), new List<string> {messageArgs.Message});


               
                if (dlg.IsHandleCreated)
                {
                    dlg.Close();
                }
            }
 
            // Shows the progress of the import in the progress dialog.
            public void SetProgress(ProgressEventArgs progressEventArgs)
            {
                dlg.SetProgress(progressEventArgs.ProgressState, progressEventArgs.ProgressValue);
            }

      
            public void NotifyAsynchronousServiceExecutionFinished(string serviceId, ArchitectureLayer.Services.IServiceOwner owner, object[] result)
            {
                // Only a first result element whose text is "True" counts as success. The progress
                // dialog then closes, and the panel is closed or hidden depending on
                // system.IsPS3FDT().
                if (result != null && result.Length > 0 && result[0].ToString() == "True")
                {
                    dlg.Close();

                    if(system.IsPS3FDT())
                    {
                        CloseDialogBox();
                    }
                    else
                    {
                        Hide();
                    }
                }
            }


                        private void Servo4TopologyPanel_MouseClick(object sender, MouseEventArgs e)
                    {
                        // Needs exactly Ctrl and Shift; any other modifier combination leaves the
                        // button as it is. Nothing in this panel hides it again.
                        Keys modifierKeys = Control.ModifierKeys;

                        if (modifierKeys == (Keys.Shift | Keys.Control))
                        {
                            btnImportCT.Visible = true;
                        }
                    }

            // The file is chosen in the DTM's file dialog, which the frame shows as the DTM's other
            // dialogs.
            private void btnImportCT_Click(object sender, EventArgs e)
            {
                // The dialog opens on the desktop folder with a "*.*" filter.
                object[] result = system.functionManager.DisplayFileDialogBox(new FileDialogSettings(FileDialogSettings._OpenFileDialog, Environment.GetFolderPath(Environment.SpecialFolder.Desktop), string.Empty, "*.*", false));
                // result[0] is the dialog result and result[1] the settings holding the chosen
                // file. The length check comes first, so result[1] exists when it is read.
                if (result != null && result.Length > 1 && (int)result[0] == (int)DialogBoxResult.OK)
                {
                    StartImport(((FileDialogSettings)result[1]).SelectedFile);
                }
            }

            // The import function reports its progress and messages to this panel, and its end
            // through NotifyAsynchronousServiceExecutionFinished.
            private void StartImport(string fileToImport)
            {
                // The context routes the service's progress to SetProgress and its messages to
                // ShowMessage.
                ImportContext importContext = new ImportContext { FileToImport = fileToImport, ProgressEventHandler = SetProgress, MessageEventHandler = ShowMessage };
                // The dialog is shown before the service starts, so progress reports have a
                // visible target. It is closed at once when the service cannot be started.
                dlg.Show(this);
                if (!system.ExecuteAsynchronousDeviceService(_IMPORT_SERVICE_ID, this, importContext))
                {
                    dlg.Close();
                }
            }

            private void psButtonCancel_Click(object sender, EventArgs e)
            {
                // Discards the unapplied choices by copying the Current topology configuration
                // over Temp.
                ResetTempTopologyFromCurrentTopology();
            }

        #region Clean up any resources being used.

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose( bool disposing )
        {
            // Only the designer components are disposed here; base.Dispose runs in both cases.
            if( disposing )
            {


                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose (disposing);
        }
        #endregion


        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1111:ReplaceRepetitiveArgumentsWithParamsArray", Justification="Designer generated code cannot be changed")]
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Servo4TopologyPanel));
            this.labelAxisName = new System.Windows.Forms.Label();
            this.textBoxAxisName = new System.Windows.Forms.TextBox();
            this.groupBoxServoDrive = new System.Windows.Forms.GroupBox();
            this.PSComboBoxAdvFirmwareVersion = new GUILibrary.Controls.WindowsForms.PSComboBoxAdv();
            this.PSComboBoxAdvFirmwareNumber = new GUILibrary.Controls.WindowsForms.PSComboBoxAdv();
            this.PSComboBoxAdvDrivePartNumber = new GUILibrary.Controls.WindowsForms.PSComboBoxAdv();
            this.labelFirmwareVersion = new System.Windows.Forms.Label();
            this.labelFirmwareNumber = new System.Windows.Forms.Label();
            this.labelDrivePartNumber = new System.Windows.Forms.Label();
            this.groupBoxServoMotor = new System.Windows.Forms.GroupBox();
            this.PSComboBoxAdvMotorPartNumber = new GUILibrary.Controls.WindowsForms.PSComboBoxAdv();
            this.PSComboBoxAdvMotorFamily = new GUILibrary.Controls.WindowsForms.PSComboBoxAdv();
            this.labelMotorPartNumber = new System.Windows.Forms.Label();
            this.labelMotorFamily = new System.Windows.Forms.Label();
            this.groupBoxOptions = new System.Windows.Forms.GroupBox();
            this.labelDeviceType = new System.Windows.Forms.Label();
            this.labelRatedSpeed = new System.Windows.Forms.Label();
            this.labelMaxSpeedVal = new System.Windows.Forms.Label();
            this.labelRatedTorqueVal = new System.Windows.Forms.Label();
            this.labelRatedSpeedVal = new System.Windows.Forms.Label();
            this.labelMaxSpeed = new System.Windows.Forms.Label();
            this.labelRatedTorque = new System.Windows.Forms.Label();
            this.pictureBoxDrive = new System.Windows.Forms.PictureBox();
            this.MyNameSpace = new System.Windows.Forms.Label();
            this.pictureBoxMotor = new System.Windows.Forms.PictureBox();
            this.btnImportCT = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.lblProgressText = new System.Windows.Forms.Label();
            this.pbImport = new System.Windows.Forms.ProgressBar();
            this.labelDeviceTypeVal = new System.Windows.Forms.Label();
            this.panelTopologyActions.SuspendLayout();
            this.groupBoxServoDrive.SuspendLayout();
            this.groupBoxServoMotor.SuspendLayout();
            this.groupBoxOptions.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxDrive)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxMotor)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelTopologyActions
            // 
            this.panelTopologyActions.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.panelTopologyActions, "panelTopologyActions");
            // 
            // psButtonHelp
            // 
            this.psButtonHelp.EVTClick.ActionType = GUILibraryInterfaces.Common.ActionType.None;
            this.psButtonHelp.EVTClick.SynchronousServiceId = "";
            resources.ApplyResources(this.psButtonHelp, "psButtonHelp");
            this.psButtonHelp.PSBitmap.AttributeName = "";
            this.psButtonHelp.PSBitmap.AttributeType = "";
            this.psButtonHelp.PSBitmap.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
            this.psButtonHelp.PSEnabled.AttributeName = "";
            this.psButtonHelp.PSEnabled.AttributeType = "";
            this.psButtonHelp.PSEnabled.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
            this.psButtonHelp.PSLabel.AttributeName = "";
            this.psButtonHelp.PSLabel.AttributeType = "";
            this.psButtonHelp.PSLabel.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
            this.psButtonHelp.PSToolTip.AttributeName = "";
            this.psButtonHelp.PSToolTip.AttributeType = "";
            this.psButtonHelp.PSToolTip.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
            this.psButtonHelp.PSVisible.AttributeName = "";
            this.psButtonHelp.PSVisible.AttributeType = "";
            this.psButtonHelp.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
            // 
            // psButtonCancel
            // 
            this.psButtonCancel.EVTClick.ActionType = GUILibraryInterfaces.Common.ActionType.None;
            this.psButtonCancel.EVTClick.SynchronousServiceId = "";
            resources.ApplyResources(this.psButtonCancel, "psButtonCancel");
            this.psButtonCancel.PSBitmap.AttributeName = "";
            this.psButtonCancel.PSBitmap.AttributeType = "";
            this.psButtonCancel.PSBitmap.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
            this.psButtonCancel.PSEnabled.AttributeName = "";
            this.psButtonCancel.PSEnabled.AttributeType = "";
            this.psButtonCancel.PSEnabled.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
            this.psButtonCancel.PSLabel.AttributeName = "";
            this.psButtonCancel.PSLabel.AttributeType = "";
            this.psButtonCancel.PSLabel.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
            this.psButtonCancel.PSToolTip.AttributeName = "";
            this.psButtonCancel.PSToolTip.AttributeType = "";
            this.psButtonCancel.PSToolTip.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
            this.psButtonCancel.PSVisible.AttributeName = "";
            this.psButtonCancel.PSVisible.AttributeType = "";
            this.psButtonCancel.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
            this.psButtonCancel.Click += new System.EventHandler(this.psButtonCancel_Click);
            // 
            // psButtonOK
            // 
            this.psButtonOK.EVTClick.ActionType = GUILibraryInterfaces.Common.ActionType.None;
            this.psButtonOK.EVTClick.SynchronousServiceId = "";
            resources.ApplyResources(this.psButtonOK, "psButtonOK");
            this.psButtonOK.PSBitmap.AttributeName = "";
            this.psButtonOK.PSBitmap.AttributeType = "";
            this.psButtonOK.PSBitmap.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
            this.psButtonOK.PSEnabled.AttributeName = "";
            this.psButtonOK.PSEnabled.AttributeType = "";
            this.psButtonOK.PSEnabled.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
            this.psButtonOK.PSLabel.AttributeName = "";
            this.psButtonOK.PSLabel.AttributeType = "";
            this.psButtonOK.PSLabel.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
            this.psButtonOK.PSToolTip.AttributeName = "";
            this.psButtonOK.PSToolTip.AttributeType = "";
            this.psButtonOK.PSToolTip.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
            this.psButtonOK.PSVisible.AttributeName = "";
            this.psButtonOK.PSVisible.AttributeType = "";
            this.psButtonOK.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
            this.psButtonOK.Click += new System.EventHandler(this.psButtonOK_Click);
            // 
            // labelAxisName
            // 
            resources.ApplyResources(this.labelAxisName, "labelAxisName");
            this.labelAxisName.Name = "labelAxisName";
            // 
            // textBoxAxisName
            // 
            resources.ApplyResources(this.textBoxAxisName, "textBoxAxisName");
            this.textBoxAxisName.Name = "textBoxAxisName";
            // 
            // groupBoxServoDrive
            // 
            this.groupBoxServoDrive.Controls.Add(this.PSComboBoxAdvFirmwareVersion);
            this.groupBoxServoDrive.Controls.Add(this.PSComboBoxAdvFirmwareNumber);
            this.groupBoxServoDrive.Controls.Add(this.PSComboBoxAdvDrivePartNumber);
            this.groupBoxServoDrive.Controls.Add(this.labelFirmwareVersion);
            this.groupBoxServoDrive.Controls.Add(this.labelFirmwareNumber);
            this.groupBoxServoDrive.Controls.Add(this.labelDrivePartNumber);
            resources.ApplyResources(this.groupBoxServoDrive, "groupBoxServoDrive");
            this.groupBoxServoDrive.Name = "groupBoxServoDrive";
            this.groupBoxServoDrive.TabStop = false;
            // 
            // PSComboBoxAdvFirmwareVersion
            // 
            this.PSComboBoxAdvFirmwareVersion.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.PSComboBoxAdvFirmwareVersion.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.PSComboBoxAdvFirmwareVersion.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.PSComboBoxAdvFirmwareVersion.FormattingEnabled = true;
            resources.ApplyResources(this.PSComboBoxAdvFirmwareVersion, "PSComboBoxAdvFirmwareVersion");
            this.PSComboBoxAdvFirmwareVersion.Name = "PSComboBoxAdvFirmwareVersion";
            this.PSComboBoxAdvFirmwareVersion.PropertyObjectType = null;
            this.PSComboBoxAdvFirmwareVersion.PSItems.AttributeName = "";
            this.PSComboBoxAdvFirmwareVersion.PSItems.AttributeType = "";
            this.PSComboBoxAdvFirmwareVersion.PSItems.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
            this.PSComboBoxAdvFirmwareVersion.PSSelectedItem.AttributeName = "";
            this.PSComboBoxAdvFirmwareVersion.PSSelectedItem.AttributeType = "";
            this.PSComboBoxAdvFirmwareVersion.PSSelectedItem.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
            this.PSComboBoxAdvFirmwareVersion.SelectedIndexChanged += new System.EventHandler(this.OnFWComboSelectedIndexChanged);
            // 
            // PSComboBoxAdvFirmwareNumber
            // 
            this.PSComboBoxAdvFirmwareNumber.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.PSComboBoxAdvFirmwareNumber.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.PSComboBoxAdvFirmwareNumber.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.PSComboBoxAdvFirmwareNumber.FormattingEnabled = true;
            resources.ApplyResources(this.PSComboBoxAdvFirmwareNumber, "PSComboBoxAdvFirmwareNumber");
            this.PSComboBoxAdvFirmwareNumber.Name = "PSComboBoxAdvFirmwareNumber";
            this.PSComboBoxAdvFirmwareNumber.PropertyObjectType = null;
            this.PSComboBoxAdvFirmwareNumber.PSItems.AttributeName = "";
            this.PSComboBoxAdvFirmwareNumber.PSItems.AttributeType = "";
            this.PSComboBoxAdvFirmwareNumber.PSItems.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
            this.PSComboBoxAdvFirmwareNumber.PSSelectedItem.AttributeName = "";
            this.PSComboBoxAdvFirmwareNumber.PSSelectedItem.AttributeType = "";
            this.PSComboBoxAdvFirmwareNumber.PSSelectedItem.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
            this.PSComboBoxAdvFirmwareNumber.Tag = "";
            this.PSComboBoxAdvFirmwareNumber.SelectedIndexChanged += new System.EventHandler(this.OnFWComboSelectedIndexChanged);
            // 
            // PSComboBoxAdvDrivePartNumber
            // 
            this.PSComboBoxAdvDrivePartNumber.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.PSComboBoxAdvDrivePartNumber.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.PSComboBoxAdvDrivePartNumber.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.PSComboBoxAdvDrivePartNumber.FormattingEnabled = true;
            resources.ApplyResources(this.PSComboBoxAdvDrivePartNumber, "PSComboBoxAdvDrivePartNumber");
            this.PSComboBoxAdvDrivePartNumber.Name = "PSComboBoxAdvDrivePartNumber";
            this.PSComboBoxAdvDrivePartNumber.PropertyObjectType = null;
            this.PSComboBoxAdvDrivePartNumber.PSItems.AttributeName = "";
            this.PSComboBoxAdvDrivePartNumber.PSItems.AttributeType = "";
            this.PSComboBoxAdvDrivePartNumber.PSItems.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
            this.PSComboBoxAdvDrivePartNumber.PSSelectedItem.AttributeName = "";
            this.PSComboBoxAdvDrivePartNumber.PSSelectedItem.AttributeType = "";
            this.PSComboBoxAdvDrivePartNumber.PSSelectedItem.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
            this.PSComboBoxAdvDrivePartNumber.SelectedIndexChanged += new System.EventHandler(this.OnPSComboBoxAdvDrivePartNumberSelectedIndexChanged);
            // 
            // labelFirmwareVersion
            // 
            this.labelFirmwareVersion.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            resources.ApplyResources(this.labelFirmwareVersion, "labelFirmwareVersion");
            this.labelFirmwareVersion.Name = "labelFirmwareVersion";
            // 
            // labelFirmwareNumber
            // 
            this.labelFirmwareNumber.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            resources.ApplyResources(this.labelFirmwareNumber, "labelFirmwareNumber");
            this.labelFirmwareNumber.Name = "labelFirmwareNumber";
            // 
            // labelDrivePartNumber
            // 
            this.labelDrivePartNumber.BackColor = System.Drawing.Color.DarkTurquoise;
            resources.ApplyResources(this.labelDrivePartNumber, "labelDrivePartNumber");
            this.labelDrivePartNumber.Name = "labelDrivePartNumber";
            // 
            // groupBoxServoMotor
            // 
            this.groupBoxServoMotor.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.groupBoxServoMotor, "groupBoxServoMotor");
            this.groupBoxServoMotor.Controls.Add(this.labelMaxSpeedVal);
            this.groupBoxServoMotor.Controls.Add(this.labelRatedTorqueVal);
            this.groupBoxServoMotor.Controls.Add(this.labelRatedSpeedVal);
            this.groupBoxServoMotor.Controls.Add(this.labelMaxSpeed);
            this.groupBoxServoMotor.Controls.Add(this.labelRatedTorque);
            this.groupBoxServoMotor.Controls.Add(this.labelRatedSpeed);
            this.groupBoxServoMotor.Controls.Add(this.PSComboBoxAdvMotorPartNumber);
            this.groupBoxServoMotor.Controls.Add(this.PSComboBoxAdvMotorFamily);
            this.groupBoxServoMotor.Controls.Add(this.labelMotorPartNumber);
            this.groupBoxServoMotor.Controls.Add(this.labelMotorFamily);
            this.groupBoxServoMotor.Name = "groupBoxServoMotor";
            this.groupBoxServoMotor.TabStop = false;
            // 
            // PSComboBoxAdvMotorPartNumber
            // 
            this.PSComboBoxAdvMotorPartNumber.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.PSComboBoxAdvMotorPartNumber.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.PSComboBoxAdvMotorPartNumber.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.PSComboBoxAdvMotorPartNumber.FormattingEnabled = true;
            resources.ApplyResources(this.PSComboBoxAdvMotorPartNumber, "PSComboBoxAdvMotorPartNumber");
            this.PSComboBoxAdvMotorPartNumber.Name = "PSComboBoxAdvMotorPartNumber";
            this.PSComboBoxAdvMotorPartNumber.PropertyObjectType = null;
            this.PSComboBoxAdvMotorPartNumber.PSItems.AttributeName = "";
            this.PSComboBoxAdvMotorPartNumber.PSItems.AttributeType = "";
            this.PSComboBoxAdvMotorPartNumber.PSItems.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
            this.PSComboBoxAdvMotorPartNumber.PSSelectedItem.AttributeName = "";
            this.PSComboBoxAdvMotorPartNumber.PSSelectedItem.AttributeType = "";
            this.PSComboBoxAdvMotorPartNumber.PSSelectedItem.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
            this.PSComboBoxAdvMotorPartNumber.SelectedIndexChanged += new System.EventHandler(this.OnComboBoxAdvMotorPartNumberSelectedIndexChanged);
            // 
            // PSComboBoxAdvMotorFamily
            // 
            this.PSComboBoxAdvMotorFamily.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.PSComboBoxAdvMotorFamily.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.PSComboBoxAdvMotorFamily.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.PSComboBoxAdvMotorFamily.FormattingEnabled = true;
            resources.ApplyResources(this.PSComboBoxAdvMotorFamily, "PSComboBoxAdvMotorFamily");
            this.PSComboBoxAdvMotorFamily.Name = "PSComboBoxAdvMotorFamily";
            this.PSComboBoxAdvMotorFamily.PropertyObjectType = null;
            this.PSComboBoxAdvMotorFamily.PSItems.AttributeName = "";
            this.PSComboBoxAdvMotorFamily.PSItems.AttributeType = "";
            this.PSComboBoxAdvMotorFamily.PSItems.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
            this.PSComboBoxAdvMotorFamily.PSSelectedItem.AttributeName = "";
            this.PSComboBoxAdvMotorFamily.PSSelectedItem.AttributeType = "";
            this.PSComboBoxAdvMotorFamily.PSSelectedItem.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
            this.PSComboBoxAdvMotorFamily.SelectedIndexChanged += new System.EventHandler(this.OnComboBoxAdvMotorFamilySelectedIndexChanged);
            // 
            // labelMotorPartNumber
            // 
            this.labelMotorPartNumber.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            resources.ApplyResources(this.labelMotorPartNumber, "labelMotorPartNumber");
            this.labelMotorPartNumber.Name = "labelMotorPartNumber";
            // 
            // labelMotorFamily
            // 
            this.labelMotorFamily.BackColor = System.Drawing.Color.DarkTurquoise;
            resources.ApplyResources(this.labelMotorFamily, "labelMotorFamily");
            this.labelMotorFamily.Name = "labelMotorFamily";
            // 
            // groupBoxOptions
            // 
            this.groupBoxOptions.Controls.Add(this.labelDeviceType);
            this.groupBoxOptions.Controls.Add(this.labelDeviceTypeVal);
            resources.ApplyResources(this.groupBoxOptions, "groupBoxOptions");
            this.groupBoxOptions.Name = "groupBoxOptions";
            this.groupBoxOptions.TabStop = false;
            // 
            // labelDeviceType
            // 
            this.labelDeviceType.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            resources.ApplyResources(this.labelDeviceType, "labelDeviceType");
            this.labelDeviceType.Name = "labelDeviceType";
            // 
            // labelRatedSpeed
            // 
            this.labelRatedSpeed.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            resources.ApplyResources(this.labelRatedSpeed, "labelRatedSpeed");
            this.labelRatedSpeed.Name = "labelRatedSpeed";
            // 
            // labelMaxSpeedVal
            // 
            this.labelMaxSpeedVal.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.labelMaxSpeedVal, "labelMaxSpeedVal");
            this.labelMaxSpeedVal.Name = "labelMaxSpeedVal";
            // 
            // labelRatedTorqueVal
            // 
            this.labelRatedTorqueVal.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.labelRatedTorqueVal, "labelRatedTorqueVal");
            this.labelRatedTorqueVal.Name = "labelRatedTorqueVal";
            // 
            // labelRatedSpeedVal
            // 
            this.labelRatedSpeedVal.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.labelRatedSpeedVal, "labelRatedSpeedVal");
            this.labelRatedSpeedVal.Name = "labelRatedSpeedVal";
            // 
            // labelMaxSpeed
            // 
            this.labelMaxSpeed.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            resources.ApplyResources(this.labelMaxSpeed, "labelMaxSpeed");
            this.labelMaxSpeed.Name = "labelMaxSpeed";
            // 
            // labelRatedTorque
            // 
            this.labelRatedTorque.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            resources.ApplyResources(this.labelRatedTorque, "labelRatedTorque");
            this.labelRatedTorque.Name = "labelRatedTorque";
            // 
            // pictureBoxDrive
            // 
            resources.ApplyResources(this.pictureBoxDrive, "pictureBoxDrive");
            this.pictureBoxDrive.Name = "pictureBoxDrive";
            this.pictureBoxDrive.TabStop = false;
            // 
            // MyNameSpace
            // 
            resources.ApplyResources(this.MyNameSpace, "MyNameSpace");
            this.MyNameSpace.Name = "MyNameSpace";
            // 
            // pictureBoxMotor
            // 
            resources.ApplyResources(this.pictureBoxMotor, "pictureBoxMotor");
            this.pictureBoxMotor.Name = "pictureBoxMotor";
            this.pictureBoxMotor.TabStop = false;
            // 
            // btnImportCT
            // 
            resources.ApplyResources(this.btnImportCT, "btnImportCT");
            this.btnImportCT.Name = "btnImportCT";
            this.btnImportCT.UseVisualStyleBackColor = true;
            this.btnImportCT.Click += new System.EventHandler(this.btnImportCT_Click);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.lblProgressText);
            this.panel1.Controls.Add(this.pbImport);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // lblProgressText
            // 
            resources.ApplyResources(this.lblProgressText, "lblProgressText");
            this.lblProgressText.Name = "lblProgressText";
            // 
            // pbImport
            // 
            resources.ApplyResources(this.pbImport, "pbImport");
            this.pbImport.Name = "pbImport";
            this.pbImport.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            // 
            // labelDeviceTypeVal
            // 
            this.labelDeviceTypeVal.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.labelDeviceTypeVal, "labelDeviceTypeVal");
            this.labelDeviceTypeVal.Name = "labelDeviceTypeVal";
            // 
            // Servo4TopologyPanel
            // 
            resources.ApplyResources(this, "$this");
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.btnImportCT);
            this.Controls.Add(this.MyNameSpace);
            this.Controls.Add(this.pictureBoxMotor);
            this.Controls.Add(this.groupBoxServoDrive);
            this.Controls.Add(this.groupBoxOptions);
            this.Controls.Add(this.textBoxAxisName);
            this.Controls.Add(this.groupBoxServoMotor);
            this.Controls.Add(this.pictureBoxDrive);
            this.Controls.Add(this.labelAxisName);
            this.Name = "Servo4TopologyPanel";
            this.PSBackColor.AttributeName = "";
            this.PSBackColor.AttributeType = "";
            this.PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
            this.PSVisible.AttributeName = "";
            this.PSVisible.AttributeType = "";
            this.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
            this.PSWidgetIdentifer.AttributeName = "";
            this.PSWidgetIdentifer.AttributeType = "";
            this.PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
            this.MouseClick += new System.Windows.Forms.MouseEventHandler(this.Servo4TopologyPanel_MouseClick);
            this.Controls.SetChildIndex(this.labelAxisName, 0);
            this.Controls.SetChildIndex(this.pictureBoxDrive, 0);
            this.Controls.SetChildIndex(this.groupBoxServoMotor, 0);
            this.Controls.SetChildIndex(this.textBoxAxisName, 0);
            this.Controls.SetChildIndex(this.groupBoxOptions, 0);
            this.Controls.SetChildIndex(this.groupBoxServoDrive, 0);
            this.Controls.SetChildIndex(this.panelTopologyActions, 0);
            this.Controls.SetChildIndex(this.pictureBoxMotor, 0);
            this.Controls.SetChildIndex(this.MyNameSpace, 0);
            this.Controls.SetChildIndex(this.btnImportCT, 0);
            this.Controls.SetChildIndex(this.panel1, 0);
            this.panelTopologyActions.ResumeLayout(false);
            this.groupBoxServoDrive.ResumeLayout(false);
            this.groupBoxServoMotor.ResumeLayout(false);
            this.groupBoxOptions.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxDrive)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxMotor)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
        #endregion
	}
}
