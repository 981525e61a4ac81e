/*
 * Builds a settings tree from the "Topology" model's "System_Temp" configuration and hosts it in a
 * topology control. BuildLayout creates the control once through InitializeTopologyPanel,
 * subscribes to its change notification and links it to this panel; Unload undoes both before
 * unloading the control. BuildTopologyControl makes a root settings group, and AddDevices fills it
 * depth-first with one item per extended attribute and one nested group per sub-configuration.
 * Change notifications enable or disable the OK button and are passed on through
 * TopologyDataChanged.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using GUIDeviceLibrary.TopologyPanel;
using GUIDeviceLibrary.TopologyPanel.TopologyControl;
using GUILibraryInterfaces.BaseClassContainer;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Parameters;

namespace GenericTopology
{
    public partial class GenericTopologyPanel : GUIDeviceLibrary.TopologyPanel.TopologyPanel
    {
        /// <summary>
        /// Null until the first InitializeTopologyPanel call, so later BuildLayout calls reuse the
        /// same control.
        /// </summary>
        protected ITopologyControl topologyControl;

        public GenericTopologyPanel()
        {
            InitializeComponent();
            Size = new System.Drawing.Size(740, 370);
        }

        public override void BuildLayout(string context)
        {
            // The base layout is always built with an empty context, whatever context is passed
            // in.
            base.BuildLayout("");
            InitializeTopologyPanel();

            if (topologyControl != null)
            {
                // as changed
                topologyControl.topologyAsChangedHandler += new TopologyControlAsChangedHandler(OnTopologyHasChanged);

                // Passing true links the control to this panel; Unload passes false with the same
                // panel to undo it.
                topologyControl.LinkTopologyInterface(true, this);

                Control topologyControlAsControl = topologyControl as Control;
                // The panel is sized to reach the control's right edge and its bottom plus the
                // height of the actions panel.
                Width = (topologyControlAsControl.Left + topologyControlAsControl.Width);
                Height = (topologyControlAsControl.Bottom + panelTopologyActions.Height);
                Refresh();
            }
        }

        protected void InitializeTopologyPanel()
        {
            if (topologyControl == null)
            {
                // The kernel and the current mode are set only here, when the control is first
                // built.
                topologyControl = BuildTopologyControl();
                // kernel
                (topologyControl as GUIDeviceLibrary.TopologyPanel.TopologyControl.TopologyControl).SetKernel(kernel);
                // current mode
                topologyControl.SetTopologyMode(currentTopologyMode);
            }
        }

        public override void Unload()
        {
            if (topologyControl != null)
            {
                // The control is unlinked and unsubscribed before it is unloaded, reversing the
                // order used in BuildLayout.
                topologyControl.LinkTopologyInterface(false, this);

                // as changed
                topologyControl.topologyAsChangedHandler -= new TopologyControlAsChangedHandler(OnTopologyHasChanged);
                (topologyControl as PanelContainer).Unload();
            }
            // The base unload runs even when no control was ever built.
            base.Unload();
        }

        public override void DestroyLayout()
        {
            base.DestroyLayout();
        }

        public override event TopologyDataChangedDelegate TopologyDataChanged;

        /// <summary>
        /// The flag from the control sets whether OK is enabled; listeners are notified only when
        /// any are subscribed.
        /// </summary>
        private void OnTopologyHasChanged(bool topologyCanBeApplyed)
        {
            psButtonOK.Enabled = topologyCanBeApplyed;

            if (TopologyDataChanged != null)
                TopologyDataChanged(topologyCanBeApplyed);
        }

        /// <summary>
        /// Virtual, so a subclass can supply a different control. The default also adds the control
        /// to this panel's Controls.
        /// </summary>
        protected virtual ITopologyControl BuildTopologyControl()
        {
            GUIDeviceLibrary.TopologyPanel.TopologyControl.TopologyControl topologyControl = new GUIDeviceLibrary.TopologyPanel.TopologyControl.TopologyControl();
            Controls.Add(topologyControl);

            //Get the Model
            IModel topoModel = TopologyPM.GetModel("Topology");
            //Get Root Configuration
            string rootConfigurationName = BuildSystemConfigurationName("Temp");
            // With "Temp" this asks the model for "System_Temp".
            IConfiguration rootConfiguration = topoModel.GetConfiguration(rootConfigurationName);

            //Setting Group Device/RootDevice
            SettingsGroup rootDeviceConfigurationControls = new SettingsGroup();
            // For "System_Temp" this gives "System", which titles both the root group and the
            // device type label.
            string rootConfigurationControlName = GetDeviceName(rootConfiguration);
            rootDeviceConfigurationControls.GroupBoxControl.Text = rootConfigurationControlName;
            topologyControl.DeviceTypeLabel.Text = rootConfigurationControlName;
            topologyControl.DeviceSettingsCollection.Add(rootDeviceConfigurationControls);

            // Fills the root group and, recursively, all nested groups before the control is
            // refreshed.
            AddDevices(rootConfiguration, rootDeviceConfigurationControls, rootConfigurationControlName);

            topologyControl.UpdatePanel();

            // Read after UpdatePanel so the size reflects the filled control.
            Size = topologyControl.Size;

            return topologyControl;
        }

        /// <summary>
        /// Add the extended attributes of the sub configuration devices
        /// (available settings of each device, currently selected setting, id, ...)
        /// into the topology control.
        /// Recursive function.
        /// </summary>
        /// <param name="parentConfiguration">the configuration of the sub device to add in the topology control</param>
        /// <param name="parentSettingsGroup">the settings group where the sub device configuration will be added
        /// (a group of settings represent a device)
        /// </param>
        /// <param name="parentDeviceName">the temporary device the sub device configuration scans</param>
        private void AddDevices(IConfiguration parentConfiguration, SettingsGroup parentSettingsGroup, string parentDeviceName)
        {
            Dictionary<string, IExtendedAttribute> attributesDict;
            // Parameters whose attribute dictionary is null add no items.
            foreach (IParameter parameter in parentConfiguration.GetParameters())
            {
                attributesDict = parameter.GetAttributes();
                if (attributesDict != null)
                {
                    foreach (IExtendedAttribute attribute in attributesDict.Values)
                    {
                        ParameterItem newParameterItem = new ParameterItem();
                        // Drops the parent name and one separator character, so parent "System"
                        // and id "System_Mode" give "Mode". An id shorter than the name plus one
                        // throws ArgumentOutOfRangeException.
                        newParameterItem.LabelControl.Text = attribute.Id.Substring(parentDeviceName.Length + 1);

                        // The combo box lists the values at the attribute's "SupportedValues" path
                        // and selects the value at the attribute's own path.
                        newParameterItem.EditComboBoxControl.PSItems.AttributeName = attribute.GetProperty("SupportedValues").Path;
                        newParameterItem.EditComboBoxControl.PSSelectedItem.AttributeName = attribute.Path;

                        parentSettingsGroup.ParameterItemsList.Add(newParameterItem);
                    }
                }
            }

            // Each child's group is named from its own id and is passed on as the parent name, so
            // its attributes are trimmed by that name.
            foreach (IConfiguration childconfiguration in parentConfiguration.GetSubConfigurations())
            {
                //children group
                SettingsGroup childDevicesGroup = new SettingsGroup();
                string childDevicesGroupName = GetDeviceName(childconfiguration);
                childDevicesGroup.GroupBoxControl.Text = childDevicesGroupName;
                parentSettingsGroup.SubSettingsGroupsCollection.Add(childDevicesGroup);

                //recursivite
                AddDevices(childconfiguration, childDevicesGroup, childDevicesGroupName);
            }
        }

        /// <summary>
        /// With a configuration id, return the device/sub device type with the device id filtered.
        /// </summary>
        /// <param name="configuration">a temporary type configuration</param>
        /// <returns>the device/sub device type</returns>
        private string GetDeviceName(IConfiguration configuration)
        {
            // Removes the last five characters, the length of "_Temp", without checking that they
            // match it: "Sensor_Temp" (11) gives "Sensor". An id under five characters gives a
            // negative length and throws.
            int deviceNameLength = configuration.Id.Length - ("_".Length + "Temp".Length);
            return configuration.Id.Substring(0, deviceNameLength);
        }

        private string BuildSystemConfigurationName(string configurationType)
        {
            return "System_" + configurationType;
        }
    }
}
