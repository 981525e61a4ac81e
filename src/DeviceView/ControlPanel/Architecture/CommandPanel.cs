/*
 * The panel hosts the control-panel zones of a system device's sub devices in one table and drives
 * them through a CommandPanelManager. Loading takes the owning device from the
 * ARCHITECTURE_ELEMENT_OWNER property and registers the panel's synchronized and local-forcing
 * states. For each zone id that a sub device lists, it then registers the zone's states and
 * commands and adds the zone to the table, and finally starts the manager's monitoring. Unloading
 * releases the manager and clears the table, so a reload rebuilds everything. Changes to the two
 * panel states enable or disable the whole panel.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace DeviceView.ControlPanel.Architecture
{
    using RENLAVO.SysDev.Architecture;

    using DeviceView.ControlPanel.BaseZone;
    using DeviceView.ControlPanel.Common;

    using GUILibraryInterfaces.FunctionalPanel;

    using KernelInterfaces.Architecture;
    using ParametersManager.Valorizations.Attributes;

    public class CommandPanel : FunctionalPanel
    {
        #region PrivateDelegate

        /// <summary>
        /// Cached by the constructor so that AddToControls and RemoveControls can call themselves
        /// again through Invoke on the UI thread.
        /// </summary>
        private delegate void AddToControlsDelegate(TableLayoutControlCollection controls, Control control);

        private delegate void RemoveControlsDelegate();

        #endregion

        #region Private contants

        #endregion

        #region Fields

        private readonly AddToControlsDelegate addToControlsDelegate;
        private readonly RemoveControlsDelegate removeControlsDelegate;
        private SystemDeviceBrick systemDevice = null;
        /// <summary>
        /// Every ZoneBase added during loading; NotifyStopAllCommandPanel calls Initialize on each
        /// of them.
        /// </summary>
        private List<ZoneBase> zones = new List<ZoneBase>();
        /// <summary>
        /// Each is set by AddCommandPanelStates only when its attribute exists, and both send their
        /// changes to NotifyStopAllCommandPanel.
        /// </summary>
        private State isSynchronized;
        private State isInLocalForcing;
        /// <summary>
        /// A non-null manager means the zones are loaded. LoadCommandPanelZones returns early while
        /// it is set, and UnloadCommandPanelZones clears it.
        /// </summary>
        private CommandPanelManager commandManager = null;

        #endregion

        #region Control Members
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="CommandPanel"/> class.
        /// </summary>
        public CommandPanel()
            : base()
        {
            this.InitializeComponent();

            // Add AddColumns style to tableLayoutPanel
            this.tableLayoutPanel.GrowStyle = TableLayoutPanelGrowStyle.AddColumns;

            this.addToControlsDelegate = this.AddToControls;
            this.removeControlsDelegate = this.RemoveControls;
        }

        #endregion

        #region Virtual Methods
        /// <summary>
        /// Only two property names are handled, and any other name is ignored rather than passed to
        /// the base. The owner is both cached here and handed to the base, which lets
        /// LoadCommandPanelZones read it back after an unload has cleared the cache.
        /// </summary>
        public override void SetPropertyValue(string propertyName, object propertyValue)
        {
            if (propertyName.Equals("ARCHITECTURE_ELEMENT_OWNER"))
            {
                this.systemDevice = propertyValue as SystemDeviceBrick;
                base.SetPropertyValue(propertyName, propertyValue);
            }
            else if (propertyName.Equals("RELOAD_COMMANDPANEL"))
            {
                this.ReLoadCommandPanelZones();
            }
        }

        public override void BuildLayout(string context)
        {
            base.BuildLayout(context);
            this.LoadCommandPanelZones();
        }

        /// <summary>
        /// Unloading must come first, because LoadCommandPanelZones returns at once while a manager
        /// exists.
        /// </summary>
        private void ReLoadCommandPanelZones()
        {
            UnloadCommandPanelZones();

            this.LoadCommandPanelZones();
        }

        public void LoadCommandPanelZones()
        {
            // After an unload the cached device is null, so it is read again from the stored
            // property. Without an owner nothing loads and no manager is created.
            if (this.systemDevice == null)
            {
                this.systemDevice = this.GetPropertyValue("ARCHITECTURE_ELEMENT_OWNER") as SystemDeviceBrick;

                if (this.systemDevice == null)
                {
                    return;
                }
            }

            // Prevent loading the zones from being called two times
            if (this.commandManager != null)
            {
                return;
            }

            // Instantiate the commmand Manager
            this.commandManager = new CommandPanelManager(this.systemDevice);

            // if the system device does not have sub devices, there is nothing to do
            if (this.systemDevice != null && this.systemDevice.SubDevices != null && this.systemDevice.SubDevices.Count >= 1)
            {
                // Register for Application State in the CommandManager
                commandManager.RegisterZoneIdStates(this.AddCommandPanelStates());

                List<string> listZonesId;
                ZoneBase zone;
                foreach (IDeviceBrick subDevice in this.systemDevice.SubDevices.Values)
                {
                    // Each sub device's own extra parameters manager supplies its zone ids; a null
                    // list or a null id is skipped.
                    listZonesId = commandManager.RetreiveDicoZoneIDControl(subDevice.ExtraDataParametersManager);

                    if (listZonesId != null)
                    {
                        foreach (string zoneId in listZonesId)
                        {
                            if (zoneId == null)
                            {
                                continue;
                            }

                            // Retreive the  Zone from the ID
                            zone = this.GetPanel(zoneId) as ZoneBase;

                            // zone is null if the panel does not inherits from ZoneBase
                            if (zone != null)
                            {
                                // Panels that are not a ZoneBase are left out entirely. States go
                                // to the manager by zone id and commands by service id, each only
                                // when the zone returns a non-null list.
                                zones.Add(zone);
                                // Register The states and commands
                                List<State> states = zone.RegisterStates();
                                if (states != null)
                                {
                                    commandManager.RegisterZoneIdStates(states);
                                }

                                List<Command> commands = zone.RegisterCommands();
                                if (commands != null)
                                {
                                    commandManager.RegisterServiceIdCommands(commands);
                                }

                                //Add the zone to the current panel
                                AddToControls(this.tableLayoutPanel.Controls, zone);
                            }
                        }
                    }
                }
            }

            // Reached whenever a new manager was created, even when the device has no sub devices
            // and no zone was registered.
            this.commandManager.LaunchMonitoreService();
        }

        private void UnloadCommandPanelZones()
        {
            // Nothing happens when no manager exists. Otherwise, releasing the manager and
            // clearing the cached device lets the next LoadCommandPanelZones start from the owner
            // property again.
            if (this.commandManager != null)
            {
                this.commandManager.Release();
                this.commandManager = null;
                this.systemDevice = null;

                if (this.isSynchronized != null)
                {
                    this.isSynchronized.stateChanged -= new ZoneStateValueChangedHandler(this.NotifyStopAllCommandPanel);
                }

                this.RemoveControls();
            }
        }

        public override void Unload()
        {
            UnloadCommandPanelZones();

            base.Unload();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CommandPanel));
            this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.SuspendLayout();
            // 
            // tableLayoutPanel
            // 
            resources.ApplyResources(this.tableLayoutPanel, "tableLayoutPanel");
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            // 
            // CommandPanel
            // 
            resources.ApplyResources(this, "$this");
            this.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.Controls.Add(this.tableLayoutPanel);
            this.Name = "CommandPanel";
            this.PSBackColor.AttributeName = "";
            this.PSBackColor.AttributeType = "";
            this.PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NONE;
            this.PSVisible.AttributeName = "";
            this.PSVisible.AttributeType = "";
            this.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NONE;
            this.PSWidgetIdentifer.AttributeName = "";
            this.PSWidgetIdentifer.AttributeType = "";
            this.PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NONE;
            this.ResumeLayout(false);
        }
        #endregion

        #region Protected Methods
        /// <summary>
        /// Controls.Add without a cell lets the table place each zone; because growth is set to
        /// AddColumns, zones beyond the designed cells each add a new column.
        /// </summary>
        private void AddToControls(TableLayoutControlCollection controls, Control control)
        {
            if (this.InvokeRequired)
            {
                // Invoke waits until the UI thread has added the zone, so loading continues only
                // after each add has completed.
                this.Invoke(this.addToControlsDelegate, new object[] { controls, control });
            }
            else
            {
                controls.Add(control);
            }
        }

        private void RemoveControls()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(this.removeControlsDelegate);
            }
            else
            {
                // Removes every hosted zone from the table; Controls.Clear detaches the controls
                // without disposing them.
                this.tableLayoutPanel.Controls.Clear();
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Builds states for the two panel-wide attributes, using the id of each attribute's parent
        /// as the zone id. A state is added only when its path resolves, so the returned list can
        /// be empty.
        /// </summary>
        private List<State> AddCommandPanelStates()
        {
            List<State> statesForCommandManager = new List<State>();

            // Synchronized
            IAttribute isSynchronizedAttribute = this.systemDevice.extraDataParametersManager.GetElement("MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#Synchronized|ATB#value") as IAttribute;

            if (isSynchronizedAttribute != null)
            {
                // Retreive the name and Id of the zone that owns the attributes
                string zoneId = isSynchronizedAttribute.Parent.Id;

                this.isSynchronized = new State(
                    zoneId,
                    isSynchronizedAttribute,
                    "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#Synchronized|ATB#value",
                    null);

                this.isSynchronized.stateChanged += new ZoneStateValueChangedHandler(this.NotifyStopAllCommandPanel);

                statesForCommandManager.Add(this.isSynchronized);
            }

            // Local Forcing
            IAttribute IsInLocalForcingAttribute = this.systemDevice.extraDataParametersManager.GetElement("MDL#Environment|CFG#ATVCommandState|PRM#State_LocalForcingActive|ATB#command.state") as IAttribute;

            if (IsInLocalForcingAttribute != null)
            {
                // Retreive the name and Id of the zone that owns the attributes
                string zoneId = IsInLocalForcingAttribute.Parent.Id;

                this.isInLocalForcing = new State(
                    zoneId,
                    IsInLocalForcingAttribute,
                    "MDL#Environment|CFG#ATVCommandState|PRM#State_LocalForcingActive|ATB#command.state",
                    null);


                this.isInLocalForcing.stateChanged += new ZoneStateValueChangedHandler(this.NotifyStopAllCommandPanel);

                statesForCommandManager.Add(this.isInLocalForcing);
            }

            return statesForCommandManager;
        }

        /// <summary>
        /// Both panel states call this handler, so it re-evaluates the whole panel on every change;
        /// while local forcing reads "True", the safety dialog is shown on each call, whichever
        /// state changed.
        /// </summary>
        public void NotifyStopAllCommandPanel(object sender)
        {
            // Each field is assigned only when its attribute was found, so each is checked for
            // null before it is read.
            if (this.isInLocalForcing != null && this.isInLocalForcing.value == bool.TrueString)
            {
                DisplaySafetyDialogBox displaySafetyDialog = new DisplaySafetyDialogBox();
                displaySafetyDialog.DisplayLocalForcingScreen(this.kernel);
            }

            // System is not synchronized anymore. Stop all command panel
            if ((this.isSynchronized != null && this.isSynchronized.value == "NO") || (this.isInLocalForcing != null && this.isInLocalForcing.value == bool.TrueString))
            {
                // Synchronized is compared with "NO" and "YES", while local forcing is compared
                // with bool.TrueString. Either stop condition disables the whole panel and resets
                // each zone through Initialize.
                this.Enabled = false;

                foreach (ZoneBase zone in this.zones)
                {
                    zone.Initialize();
                }
            }
            else if (this.isSynchronized != null && this.isSynchronized.value == "YES" && this.kernel.UserLevel != UserLevel.USER)
            {
                // The panel is re-enabled only when synchronized reads "YES" and the user level is
                // not USER. Any other case leaves Enabled unchanged; for example, "YES" at level
                // USER keeps a disabled panel disabled.
                this.Enabled = true;
            }
        }

        #endregion
    }
}
