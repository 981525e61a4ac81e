/*
 * Windows Forms panel that shows a device's type and project name above groups of combo-box
 * settings, and binds those widgets to a parameters manager through the Linker. The constructor
 * builds the designer layout and hooks the name box. BuildTopologyDialog runs on load, in
 * UpdatePanel and when a layout property changes; it applies visibility, enabling by edition mode,
 * group placement and localized resources, then sizes the control to its layout.
 * LinkTopologyInterface adds or removes widget-to-data links: OnComboBoxSelectedIndexChanged
 * pushes selections to the model, and NotificationLinkedDataHasChanged pushes model values back
 * into combo boxes. Name edits and, after UpdatePanel, combo selections raise
 * topologyAsChangedHandler.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.ComponentModel;

using GUILibraryInterfaces.Common;
using GUILibraryInterfaces.LinkerWidgetToPM;
using GUILibraryInterfaces.BaseClassContainer;


using GUIDeviceLibrary.TopologyPanel.TopologyControl;
using GUILibrary;
using GUILibrary.Controls.WindowsForms;
using ParametersManager.Architecture;


namespace GUIDeviceLibrary.TopologyPanel.TopologyControl
{
    /// <summary>
    /// Contrôle représentant la topologie d'un automate, avec le "MainDevice" ainsi que les paramètres customisés.
    /// </summary>
    public partial class TopologyControl : PanelContainer, ITopologyControl
    {
        #region Public Fields 

        /// <summary>
        /// Category shown in the designer property grid for the settings properties here and in
        /// ITopologyControl.
        /// </summary>
        public const string TOPOLOGY_SETTINGS_CATEGORY_NAME = "ToplogySettings";

        /// <summary>
        /// Parameters manager taken from the TopologyPanel in LinkTopologyInterface; its PMId
        /// prefixes every combo-box data path, so it must be set before linking.
        /// </summary>
        public IParametersManagerPort topologyPM;
        #endregion

        #region Private Fields
        
        /// <summary>
        /// Liste des paramètres fixes.
        ///</summary>
        private string[] topologyDataSettingsProperties = new string[]
        {
            "EditionMode",
            "DeviceType",
            "DeviceTypeLabel",
            "DeviceTypeValue",
            "DeviceProjetName",
            "DeviceProjetNameValue",
            "DeviceSettingsCollection",
            "SettingGroupLayout",
            "DynamicControls"
        };
        #endregion

        #region Public Enums
        /// <summary>
        /// Nested places each settings group box in the layout below the main device rows; with
        /// Flat, BuildTopologyDialog adds no group boxes.
        /// </summary>
        public enum ESettingsGroupLayoutMode
        {
            Nested,
            Flat
        }
        #endregion

        #region Private Fields
        
        private int OFFSET_MAIN_DEVICE_LAYOUT;
        /// <summary>
        /// Backing store for DeviceSettingsCollection; replacing it through the setter does not
        /// rebuild the layout or rewire events.
        /// </summary>
        private DeviceSettingsCollection dynamicPropertiesCollection;
        private ESettingsGroupLayoutMode settingGroupLayoutMode;
        private bool controlBuilt;
        /// <summary>
        /// Defaults to Creation, the enum's zero value; it decides name-box enabling in builds,
        /// whether parameters receive the mode when linked, and whether ReInitialize clears the
        /// name.
        /// </summary>
        private TopologyEditionMode currentTopologyMode;

        //ATTRIBUTS CONFIGURABLES
        private bool mainDeviceTypeVisible = true;
        private bool mainDeviceNameVisible = true;
        
        /// <summary>Liste des paramètres customisés du controle.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Localizable(true)]
        private List<Control> dynamicControlsList = new List<Control>();
        
        //ATTRIBUTS DE RESSOURCES
        /// <summary>
        /// Ressources associés au controle
        /// </summary>
        private System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TopologyControl));
        #endregion

        #region Public Constructors and Destructors

        /// <summary>
        /// Order matters: the fixed names are published for serialization first, and
        /// InitializeComponent must run before the name box can be hooked or the layout's children
        /// counted.
        /// </summary>
        public TopologyControl()
        {
            isCustomized = false;     

            //Liste des paramètres fixes permettant la sérialisation en XML de l'éditeur
            publishedproperties.AddRange(topologyDataSettingsProperties);

            //Composant permettant l'affichage
            InitializeComponent();

            // Any change to the name text, whether typed or set in code, goes through
            // leading-space trimming and then raises the topology-changed notification.
            deviceNameValue.TextChanged +=new EventHandler(OnTextChanged);

            // Records how many children the designer placed in the layout, four at this point,
            // before any group boxes are added.
            OFFSET_MAIN_DEVICE_LAYOUT = topologyLayout.Controls.Count;

            dynamicPropertiesCollection = new DeviceSettingsCollection();
        }
        #endregion

        #region Event Handler Methods

        /// <summary>
        /// Example: "  Pump 1" becomes "Pump 1". If that assignment raises TextChanged again, the
        /// nested call finds nothing to trim and only notifies, so the guard prevents an endless
        /// loop.
        /// </summary>
        private void OnTextChanged(object sender, EventArgs e)
        {

            // Only leading spaces are removed, and only when present, so spaces between words
            // are kept.
            string trimmedText = deviceNameValue.Text.TrimStart();
            if (trimmedText != deviceNameValue.Text)
            {
                deviceNameValue.Text = trimmedText;
            }

            // Null sender and arguments are passed because the handler reads neither.
            OnTopologySettingsModified(null, null);
        }
        #endregion

        #region Public Methods and Operators
        
        
        /// <summary>
        /// Rebuilds, then wires every combo box in every group and subgroup to the change
        /// notification, displays each top-level group, and resizes the control to the layout's
        /// bottom-right corner.
        /// </summary>
        public void UpdatePanel()
        {
            BuildTopologyDialog();
            

            // refresh events 
            foreach (SettingsGroup settingGroup in DeviceSettingsCollection)
            {                
                RegisterSettingsGroupTopologyModifiedEvent(settingGroup);
                settingGroup.Display();
            }

            Height = topologyLayout.Bottom;
            Width = topologyLayout.Right;
        }

        /// <summary>
        /// Walks a group's parameters, then recurses into its subgroups, so combo boxes nested at
        /// any depth are wired.
        /// </summary>
        private void RegisterSettingsGroupTopologyModifiedEvent(SettingsGroup settingsGroup)
        {
            foreach (ParameterItem param in settingsGroup.ParameterItemsList)
            {
                RegisterTopologySettingsModifiedEvent(param.EditControl);
            }
            foreach (SettingsGroup settingGroup in settingsGroup.SubSettingsGroupsCollection)
            {
                RegisterSettingsGroupTopologyModifiedEvent(settingGroup);
            }
        }

        private void RegisterTopologySettingsModifiedEvent(Control editControl)
        {
            // Only PSComboBoxAdv edit controls are subscribed; any other control type is passed
            // over without a subscription.
            if (editControl is PSComboBoxAdv)
            {
                var myEditControl = editControl as PSComboBoxAdv;
                myEditControl.SelectedIndexChanged += OnTopologySettingsModified;
            }
         }
        #endregion

        #region Properties

        /// <summary>
        /// Shows or hides the device type label and value; setting it rebuilds the dialog at once.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category(TOPOLOGY_SETTINGS_CATEGORY_NAME)]
        [Browsable(true)]

        public bool DeviceType
        {
            get
            {
                return mainDeviceTypeVisible;
            }
            set
            {
                mainDeviceTypeVisible = value;
                BuildTopologyDialog();
            }
        }

        /// <summary>
        /// Exposes the designer's value label itself so its contents are serialized; assigning a
        /// new label only replaces the field and does not place it in the layout.
        /// </summary>
        [Localizable(true)]
        [Category(TOPOLOGY_SETTINGS_CATEGORY_NAME)]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PSLabel DeviceTypeValue
        {
            get
            {
                return deviceTypeValue;
            }
            set
            {
                this.deviceTypeValue = value;
            }
        }

        /// <summary>
        /// Same pattern as DeviceTypeValue: the setter swaps the field and leaves the layout
        /// unchanged.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Localizable(true)]
        [Category(TOPOLOGY_SETTINGS_CATEGORY_NAME)]
        [Browsable(true)]
        [DefaultValue(true)]
        public Label DeviceTypeLabel
        {
            get
            {
                return deviceTypeLabel;
            }
            set
            {
                this.deviceTypeLabel = value;
            }
        }
        
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Localizable(true)]
        [Category(TOPOLOGY_SETTINGS_CATEGORY_NAME)]
        [Browsable(true)]
        [DefaultValue(true)]
        public Label DeviceProjetLabel
        {
            get
            {
                return deviceNameLabel;
            }
            set
            {
                this.deviceNameLabel = value;
            }
        }

 
        /// <summary>
        /// Shows or hides the project-name label and box, then rebuilds.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Localizable(true)]
        [Category(TOPOLOGY_SETTINGS_CATEGORY_NAME)]
        [Browsable(true)]
        [DefaultValue(true)]
        public bool DeviceProjetName
        {
            get
            {
                return mainDeviceNameVisible;
            }

            set
            {
                mainDeviceNameVisible = value;
                BuildTopologyDialog();
            }
        }

        /// <summary>
        /// The setter replaces only the field; the text-trimming handler and the layout cell stay
        /// with the previous box.
        /// </summary>
        [Localizable(true)]
        [Category(TOPOLOGY_SETTINGS_CATEGORY_NAME)]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PSTextBox DeviceProjetNameValue
        {
            get
            {
                return deviceNameValue;
            }
            set
            {
                this.deviceNameValue = value;
            }
        }
        
        /// <summary>
        /// A new collection takes effect in the layout and event wiring only at the next build or
        /// UpdatePanel call.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Category(TOPOLOGY_SETTINGS_CATEGORY_NAME)]
        [Browsable(true)]
        public DeviceSettingsCollection DeviceSettingsCollection
        {
            get
            {
                return dynamicPropertiesCollection;
            }

            set
            {
                this.dynamicPropertiesCollection = value;
            }
        }

        /// <summary>
        /// RefreshProperties.All makes the property grid re-read every property after a change; the
        /// rebuild places group boxes when Nested is chosen.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category(TOPOLOGY_SETTINGS_CATEGORY_NAME)]
        [Browsable(true)]
        public ESettingsGroupLayoutMode SettingGroupLayout
        {
            get
            {
                return settingGroupLayoutMode;
            }

            set
            {
                settingGroupLayoutMode = value;
                BuildTopologyDialog();
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Appelé lors d'une initialisation du controle hors du designer
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Each BuildTopologyDialog call reapplies visibility and enabling; group boxes and
            // resources are added only once.
            BuildTopologyDialog();

        }

        /// <summary>
        ///  Construction du contenu du controle
        /// </summary>
        private void BuildTopologyDialog()
        {
            //WATCH OUT DURING THIS CONDITIONNAL BLOCK OVERALL SIZE IS UNDEFINED
            if (!controlBuilt)
            {
                // Visibility and enabling are reapplied on every build.
                deviceTypeLabel.Visible = mainDeviceTypeVisible;
                deviceTypeValue.Visible = mainDeviceTypeVisible;
                deviceNameLabel.Visible = mainDeviceNameVisible;
                deviceNameValue.Visible = mainDeviceNameVisible;

                // Only Creation lets the user edit the project name; in Modification and
                // Concatenation the name label and box are disabled.
                if (currentTopologyMode == TopologyEditionMode.Creation)
                {
                    deviceNameLabel.Enabled = true;
                    deviceNameValue.Enabled = true;
                }
                else
                {
                    deviceNameLabel.Enabled = false;
                    deviceNameValue.Enabled = false;
                }

                // New group boxes start at the row index equal to RowCount; for example, with
                // RowCount 2 the first new group lands in row 2 and the next in row 3.
                int iRow = topologyLayout.RowCount;

                Control groupBoxControl;
                
                foreach (SettingsGroup settingsGrp in DeviceSettingsCollection)
                {
                    groupBoxControl = settingsGrp.GroupBoxControl;

                    if (settingGroupLayoutMode == ESettingsGroupLayoutMode.Nested && !topologyLayout.Controls.Contains(groupBoxControl))
                    {
                        // A group box already in the layout is not added again.
                        topologyLayout.Controls.Add(groupBoxControl, 0, iRow++);
                        // Each group row gets a fixed height equal to its box's height, and the
                        // box spans both the label and value columns.
                        topologyLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, groupBoxControl.Height));                       
                        topologyLayout.SetColumnSpan(groupBoxControl, 2);
                    }
                }

                // Applies localized resources to each direct child and to this control, recording
                // each one in dynamicControlsList, on the first build only.
                if (!dynamicControlsList.Contains(this))
                    RegisterControlAsResources(this);

                // Sizing to the layout's right and bottom edges includes any group rows just
                // added.
                Height = topologyLayout.Bottom;
                Width = topologyLayout.Right;

                Refresh();
            }
            else 
            {
                controlBuilt = true;
            }
        }

        /// <summary>
        /// Applies resources keyed by each control's Name to the control's direct children only,
        /// not to controls nested inside them, and then to the control itself.
        /// </summary>
        private void RegisterControlAsResources(Control newControl)
        {           

            foreach (Control ctrl in newControl.Controls)
            {
                resources.ApplyResources(ctrl, ctrl.Name);
                dynamicControlsList.Add(ctrl);
            }
            resources.ApplyResources(newControl, newControl.Name);
            dynamicControlsList.Add(newControl);
        }

        /// <summary>
        /// Method called when a topology data has been changed
        /// </summary>
        private void OnTopologySettingsModified(object sender, EventArgs e)
        {
            bool retValue = false;
            // Runs before the notification so that subscribers read the updated group selection
            // state.
            this.dynamicPropertiesCollection.UpdateTheSelectionStateOfSettingsGroup();

            // Both branches set true, so subscribers receive true in every mode.
            if (currentTopologyMode == TopologyEditionMode.Creation)
            {
                retValue = true;
            }
            else
            {
                retValue = true;
            }

            // With no subscribers, the change is reflected only in the collection's selection
            // state.
            if (this.topologyAsChangedHandler != null)
            {
                this.topologyAsChangedHandler(retValue);
            }
        }
        #endregion
        
        #region Public Methods And Operators
        /// <summary>
        /// The manager is read from the panel first because linking builds data paths from its
        /// PMId; a null topologyPanel throws before anything is linked or unlinked.
        /// </summary>
        public void LinkTopologyInterface(bool link,TopologyPanel topologyPanel)
        {
            topologyPM = topologyPanel.TopologyPM;
                
            if (link)
            {
                LinkTopologyControl();
            }
            else
            {
                UnLinkTopologyControl();
            }
        }

        /// <summary>
        /// Method to link widgets to ParameterManager 
        /// </summary>
        private void LinkTopologyControl()
        {
            
            // The fixed type and name widgets bind their Text property directly, without the PMId
            // prefix used for combo boxes.
            StoreDataAndAssociatedWidgetProperty(deviceTypeValue , "Text", "");
            StoreDataAndAssociatedWidgetProperty(deviceNameValue , "Text", "");

            foreach (SettingsGroup settingsGroup in DeviceSettingsCollection)
            {
                LinkSettingsGroup(true, settingsGroup);
            }

        }

        private void UnLinkTopologyControl()
        {
            // Unlinking builds the same widget and property keys that were used when linking.
            UnStoreDataAndAssociatedWidgetProperty(deviceTypeValue, "Text");
            UnStoreDataAndAssociatedWidgetProperty(deviceNameValue, "Text");

            foreach (SettingsGroup settingsGroup in DeviceSettingsCollection)
            {
                LinkSettingsGroup(false, settingsGroup);
            }
        }

        /// <summary>
        /// Every parameter's edit control is cast to PSComboBoxAdv, so any other control type
        /// throws InvalidCastException here; subgroups are handled recursively with the same flag.
        /// </summary>
        private void LinkSettingsGroup( bool link,SettingsGroup settingsGroup)
        {
            foreach (ParameterItem param in settingsGroup.ParameterItemsList)
            {
                var pset = (GUILibrary.Controls.WindowsForms.PSComboBoxAdv)param.EditControl;
                LinkWidgetControl(link,pset);

                // The mode is passed on to parameters only in Creation; in other modes parameters
                // are left as they are.
                if (currentTopologyMode == TopologyEditionMode.Creation)
                {
                   param.SetTopolgyMode(currentTopologyMode);
                }

            }

            foreach (SettingsGroup group in settingsGroup.SubSettingsGroupsCollection)
            {
                LinkSettingsGroup(link, group);
            }
        }


        /// <summary>
        /// For each attribute property the widget reports, links that widget property to PMId + "|"
        /// + attribute name; for example, PMId P1 and attribute Speed give "P1|Speed". Unlinking
        /// removes the same keys.
        /// </summary>
        private void LinkWidgetControl(bool link,IWidgetControl widget)
        {
            foreach (KeyValuePair<string, PropertyModel> properties in widget.GetAttributesPropertiesList())
            {
                if (link)
                {
                    StoreDataAndAssociatedWidgetProperty((Control)widget, properties.Key, topologyPM.PMId + "|" + properties.Value.AttributeName);
                }
                else
                {
                    UnStoreDataAndAssociatedWidgetProperty((Control)widget, properties.Key);
                }
            }

            // While linked, combo boxes also forward user selections to the model; unlinking
            // removes one subscription.
            if (widget is PSComboBoxAdv)
            {

                if (link)
                {
                    ( widget as GUILibrary.Controls.WindowsForms.PSComboBoxAdv).SelectedIndexChanged += OnComboBoxSelectedIndexChanged;
                }
                else if (!link)
                {
                    (widget as GUILibrary.Controls.WindowsForms.PSComboBoxAdv).SelectedIndexChanged -= OnComboBoxSelectedIndexChanged;
                }
            }
            
        }

        /// <summary>
        /// Pushes the new selection to the model under the combo's PSSelectedItem key, the same key
        /// NotificationLinkedDataHasChanged handles in the other direction; relies on SelectedIndex
        /// being a valid position in Items.
        /// </summary>
        private void OnComboBoxSelectedIndexChanged(object sender, EventArgs e)
        {

            var selectedIndexChanged = (PSComboBoxAdv)sender;

            WidgetPropertyData widgetPropertyData = new WidgetPropertyData(selectedIndexChanged, "PSSelectedItem");

            Linker.ChangeModelData<object>(widgetPropertyData, selectedIndexChanged.Items[selectedIndexChanged.SelectedIndex]);
        }

        /// <summary>
        /// Only stores the mode; it takes effect at the next build, link or ReInitialize, so set it
        /// before LinkTopologyInterface.
        /// </summary>
        public void SetTopologyMode(TopologyEditionMode edtionMode)
        {
            currentTopologyMode = edtionMode;
        }

        /// <summary>
        /// In Creation mode, clearing a non-empty name also fires OnTextChanged, so subscribers can
        /// be notified twice. Only the parameters of top-level groups are reinitialized; subgroup
        /// parameters are not visited here.
        /// </summary>
        public void ReInitialize()
        {
            if (currentTopologyMode == TopologyEditionMode.Creation)
            {
                this.deviceNameValue.Text = "";              
            }
  
            foreach (SettingsGroup settingsGroup in DeviceSettingsCollection)
            {
                foreach (ParameterItem props in settingsGroup.ParameterItemsList)
                {
                    props.Initialize(currentTopologyMode);
                }
            }
            this.OnTopologySettingsModified(null, null);

            this.Refresh(); 
        }
        #endregion
        #region Delegate And Events

        /// <summary>
        /// OnTopologySettingsModified invokes this after name edits, after combo selections wired
        /// by UpdatePanel, and in ReInitialize.
        /// </summary>
        public event TopologyControlAsChangedHandler topologyAsChangedHandler;
        #endregion


        #region dependance interface

        /// <summary>
        /// Registers the widget and property pair with the Linker as the key for the given data
        /// path.
        /// </summary>
        private void StoreDataAndAssociatedWidgetProperty(Control control, string propertyName, string dataPath)
        {
            WidgetPropertyData wdProp = new WidgetPropertyData(control, propertyName);
            Linker.RegisterLink(wdProp, dataPath);
        }

        /// <summary>
        /// A new key is built to unregister; as a struct it compares equal, field by field, to the
        /// one built at registration.
        /// </summary>
        private void UnStoreDataAndAssociatedWidgetProperty(Control control, string propertyName)
        {
            WidgetPropertyData wdProp = new WidgetPropertyData(control, propertyName);
            Linker.UnRegisterLink(wdProp);
        }


        #endregion

        #region ILinkerWidgetToPM Membres
        /// <summary>
        /// Model-to-widget path: only WidgetPropertyData keys on PSComboBoxAdv widgets are handled
        /// and other keys are ignored; objectId must not be null because GetType is called on it.
        /// </summary>
        public override void NotificationLinkedDataHasChanged(object objectId, object newValue)
        {
            if (objectId.GetType() == typeof(WidgetPropertyData))
            {
                var wdPropData = (WidgetPropertyData)objectId;
                if (wdPropData.Widget is PSComboBoxAdv)
                {
                    PSComboBoxAdv psComboBoxAdv = (PSComboBoxAdv)wdPropData.Widget;

                    if (wdPropData.PropertyName == "PSItems")
                    {
                        // PSItems requires newValue to be an IList; it is copied into an ArrayList
                        // to get the object array that AddRange takes, then it replaces all
                        // existing items.
                        var arrayList = new ArrayList((IList)newValue);
                        psComboBoxAdv.Items.Clear();
                        psComboBoxAdv.Items.AddRange(arrayList.ToArray());
                    }
                    else if (wdPropData.PropertyName == "PSSelectedItem")
                    {
                        // PSSelectedItem applies the value's string form, so newValue must not be
                        // null.
                        psComboBoxAdv.SelectedItem = newValue.ToString();
                    }
                }
              
            }
            

        }
        #endregion

        #region Utility

        /// <summary>
        /// Identifies one property of one widget as a Linker key; its fields are readonly, so it
        /// cannot change after construction.
        /// </summary>
        public struct WidgetPropertyData
        {
            private readonly string propertyName;

            private readonly Control widget;

            public WidgetPropertyData(Control widgetControl, string graphicPropertyName)
            {
                widget = widgetControl;
                propertyName = graphicPropertyName;
            }


            public Control Widget
            {
                get
                {
                    return widget;
                }
            }

            public string PropertyName
            {
                get
                {
                    return propertyName;
                }
            }
        }
        #endregion
    }

}
