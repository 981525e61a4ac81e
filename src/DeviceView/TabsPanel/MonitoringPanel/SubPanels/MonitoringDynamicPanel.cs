/*
 * Dynamic panel that, when shown, registers widget types from the model's "MonitoringWidgetList"
 * group by loading their assemblies through reflection, then picks the group named by the dataset
 * property and caches a child for its first parameter with the widgets that group references. A
 * tooltip then invites a click, and clicking the panel adds the cached child's parameter to the
 * model's "ActiveMonitoringParameterList" group. Closing a child, clearing all children or
 * unregistering a client removes it again, and a per-Id counter makes the parameter leave the
 * group only when its last reference goes. Property changes are marshalled to the UI thread, and
 * the data source properties must be set before SHOW_DYNAMIC_PANEL true arrives.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using GUILibrary.Panels;
using ParametersManager.Architecture;
using ArchitectureLayer.Architecture;
using System.Reflection;
using System.ComponentModel;
using System.Drawing;

using ParametersManager.Valorizations.Parameters;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Attributes;
using Linker;

namespace DeviceView.TabsPanel.MonitoringPanel.SubPanels
{
	public partial class MonitoringDynamicPanel : DynamicPanel
	{
		#region const attributes

		/// <summary>
		/// Property keys for the data source: a KeyValuePair of parameters manager port and model
		/// name, and the dataset group name. They are stored through SetPropertyValue and read back
		/// with GetPropertyValue by ShowPanel and AddOrRemoveActiveMonitoringParameter.
		/// </summary>
		private const string DATA_SOURCE_PMPORT_MODELID = "DATA_SOURCE_PMPORT_MODELID";
		private const string DATA_SOURCE_DATASET = "DATA_SOURCE_DATASET";
		/// <summary>
		/// SHOW_DYNAMIC_PANEL carries a bool that selects ShowPanel or HidePanel; REGISTER_CLIENT
		/// and UNREGISTER_CLIENT are the only names IsPropertySupported reports as supported.
		/// </summary>
		private const string SHOW_DYNAMIC_PANEL = "SHOW_DYNAMIC_PANEL";
		/// <summary>
		/// Name of the model group that holds the parameters currently monitored; parameters are
		/// added to and removed from it with reference counting.
		/// </summary>
		private const string ACTIVE_MONITORING_GROUP = "ActiveMonitoringParameterList";
		private const string REGISTER_CLIENT = "REGISTER_CLIENT";
		private const string UNREGISTER_CLIENT = "UNREGISTER_CLIENT";

		#endregion

		#region private attributes

		/// <summary>
		/// Keyed by widget group Id and kept across ShowPanel calls, so a widget already described
		/// is not loaded again.
		/// </summary>
		private IDictionary<string, WidgetDescription> allAvailableWidgets; // widgets known by this dynamic panel
		/// <summary>
		/// An entry is created with 1 when the parameter first enters the active monitoring group,
		/// and it is removed, together with the group entry, when its count drops back to zero.
		/// </summary>
		private IDictionary<string, int> parameterReferencesCounter; // describes how many add requests a parameter already received
		/// <summary>
		/// SetPropertyValue applies nothing while this is true.
		/// </summary>
		private bool isUnloaded;

		#endregion

		#region ctor
		public MonitoringDynamicPanel()
		{
			InitializeComponent();
			// Runs after the designer code so that the two null data source values pass through
			// the SetPropertyValue override into the base property store, and so that both
			// dictionaries exist before any property arrives.
			InitializeComponent2();
		}
		#endregion

		#region inits

		private void InitializeComponent2()
		{
			SetPropertyValue(DATA_SOURCE_PMPORT_MODELID, null);
			SetPropertyValue(DATA_SOURCE_DATASET, null);
			allAvailableWidgets = new Dictionary<string, WidgetDescription>();
			parameterReferencesCounter = new Dictionary<string, int>();
		}

		#endregion

		#region public methods

		/// <summary>
		/// Every property, supported or not, is routed through SetPropertyValue and gets the same
		/// thread marshalling and special-case handling.
		/// </summary>
		public override void ApplyProperty(string propertyName, object propertyValue)
		{
			SetPropertyValue(propertyName, propertyValue);
		}

		/// <summary>
		/// Every other name, SHOW_DYNAMIC_PANEL included, returns false.
		/// </summary>
		public override bool IsPropertySupported(string propertyName)
		{
			bool isSupported = false;
			switch (propertyName)
			{
				case REGISTER_CLIENT:
                case UNREGISTER_CLIENT:
                    isSupported = true;
					break;
			}
			return isSupported;
		}

		public override void SetPropertyValue(string propertyName, object propertyValue)
		{
			// When called from another thread, the call is re-posted to the UI thread with
			// BeginInvoke and this call returns at once, so the change is applied asynchronously.
			if (InvokeRequired)
			{
				MethodInvoker methodInvoker = delegate()
				{
					SetPropertyValue(propertyName, propertyValue);
				};
				BeginInvoke(methodInvoker);
				return;
			}

			if (!isUnloaded)
			{
                if (propertyName == SHOW_DYNAMIC_PANEL)
                {
                    // The value must be a boxed bool; the cast throws for null or for any other
                    // type.
                    bool show = (bool)propertyValue;
                    if (show)
                    {
                        ShowPanel();
                    }
                    else
                    {
                        HidePanel();
                    }
                }
				else if (propertyName == UNREGISTER_CLIENT)
				{
                    // The value is an object array whose first element names the client. With
                    // domain "D1" and client "C7" the owner Id becomes
                    // "D1#C7#DeviceModule.CD.ParameterModel", which is matched against each
                    // child's parameter PMId.
                    string uiOwnerId = kernel.DomainId + "#" + ((object[])propertyValue)[0] + "#" + "DeviceModule.CD.ParameterModel";
                    UpdateWidgetsList(propertyName, uiOwnerId);
				}
				else
				{
					// All other names, including REGISTER_CLIENT and the data source keys, are
					// stored by the base class.
					base.SetPropertyValue(propertyName, propertyValue);
				}
			}
		}

        #endregion

        #region private methods

        /// <summary>
        /// Both data source properties must already be set: a null or wrongly typed pair makes the
        /// unboxing cast throw, and a null dataset makes ToString throw.
        /// </summary>
        private void ShowPanel()
        {
            object pmPortModel = this.GetPropertyValue(DATA_SOURCE_PMPORT_MODELID);
            object dataset = this.GetPropertyValue(DATA_SOURCE_DATASET);
            string datasetName;
            // The kernel is read with "as", so a missing KERNEL property gives null, which fails
            // only when a new widget assembly has to be resolved.
            IKernel kernel = this.GetPropertyValue("KERNEL") as IKernel;

            KeyValuePair<IParametersManagerPort, string> parametersManagerModelPair = (KeyValuePair<IParametersManagerPort, string>)pmPortModel;
            datasetName = dataset.ToString();

            IModel serviceModel = parametersManagerModelPair.Key.GetModel(parametersManagerModelPair.Value.ToString());

            // Widgets are registered before the group is displayed because SetNextChildToDisplay
            // filters the group's widget references against allAvailableWidgets.
            UpdateAvailableWidgetsListFrom(serviceModel, allAvailableWidgets, kernel);
            // If GetGroup returns null for the dataset name, SetNextChildToDisplay clears the
            // cached child and hides the tooltip.
            IGroup selectedGroup = serviceModel.GetGroup(datasetName);
            SetNextChildToDisplay(selectedGroup);
        }

        /// <summary>
        /// Hiding only closes the tooltip; the cached child and the children already displayed stay
        /// in place.
        /// </summary>
        private void HidePanel()
        {
            HideNotificationControl();
        }

        /// <summary>
        /// Builds the widget list to be displayed in DynamicMonitoringPanel, 
        /// based on the widget definitions of the model
        /// </summary>
        private void UpdateAvailableWidgetsListFrom(IModel model, IDictionary<string, WidgetDescription> availableWidgets, IKernel theKernel)
        {
            // Scans the Monitoring WidgetList in order to build the available list of widgets
            IGroup monitoringWidgetListGroup = model.GetGroup("MonitoringWidgetList");
            // A model without the widget list group adds nothing and leaves the entries registered
            // earlier untouched.
            if (monitoringWidgetListGroup != null)
            {
                // Retrieves all the registered widgets
                IList<IGroup> widgetList = monitoringWidgetListGroup.GetSubgroups();
                string widgetAssemblyFile;
                string widgetFullTypeName;
                string widgetLabel;
                string realWidgetAssemblyFile;
                WidgetDescription widgetDescription;

                // For a widget, build its widget description
                foreach(IGroup widgetGroup in widgetList)
                {
                    // Known Ids are skipped, so repeated ShowPanel calls only add new widgets, and
                    // a repeated Id within the same list is skipped because its first occurrence
                    // was already added below.
                    if (!availableWidgets.ContainsKey(widgetGroup.Id))
                    {
                        widgetAssemblyFile = widgetGroup.GetAttribute("WidgetAssemblyFile").AsString();
                        widgetFullTypeName = widgetGroup.GetAttribute("WidgetFullTypeName").AsString();
                        widgetLabel = widgetGroup.GetAttribute("WidgetLabel").AsString();
                        // The kernel resolves the assembly file attribute into the absolute path
                        // that is handed to Assembly.LoadFrom.
                        realWidgetAssemblyFile = theKernel.GetFullAbsoluteBinPath(widgetAssemblyFile);
						widgetDescription = new WidgetDescription();

                        // Basics
                        widgetDescription.Id = widgetGroup.Id;
                        widgetDescription.Label = widgetLabel;

                        // Load assembly
                        Assembly assembly = Assembly.LoadFrom(realWidgetAssemblyFile);
                        // GetType returns null when the name is not found in the assembly, and
                        // that null becomes the widget type.
                        Type widgetType = assembly.GetType(widgetFullTypeName);

                        widgetDescription.WidgetType = widgetType;

                        // Retrieve its attributes
                        Dictionary<string, IExtendedAttribute> attributes = widgetGroup.GetAttributes();
                        // Only attributes that carry a true IsMonitoringMapping property become
                        // mappings; PropertyName is the attribute key.
                        if (attributes != null)
                        {
                            foreach (KeyValuePair<string, IExtendedAttribute> attrib in attributes)
                            {
                                IExtendedAttribute ea = attrib.Value;
                                IAttribute isMonitoringMapping = ea.GetProperty("IsMonitoringMapping");
                                if(isMonitoringMapping != null && isMonitoringMapping.AsBoolean())
                                {
                                    WidgetMapping widgetMapping = new WidgetMapping();
                                    widgetMapping.PropertyName = attrib.Key;

                                    // specific code for accessing hidden parameters
                                    if ("PSHidden".Equals(widgetMapping.PropertyName))
                                    {
                                        // For PSHidden with both HiddenElementType and
                                        // HiddenElementName present and the type equal to
                                        // "Property", the mapping targets a property. For example,
                                        // element name "P9" and attribute value "Min" give
                                        // Attribute "P9", Property "Min" and IsProperty true.
                                        // Every other case maps the attribute's string value, as
                                        // for ordinary keys.
                                        IAttribute hiddenElementType = ea.GetProperty("HiddenElementType");
                                        IAttribute hiddenElementName = ea.GetProperty("HiddenElementName");
                                        string hiddenElementAttributeName = ea.AsString();

                                        if (hiddenElementType != null && hiddenElementName != null)
                                        {
                                            if ("Property".Equals(hiddenElementType.AsString()))
                                            {
                                                string hiddenElementParameterName = hiddenElementName.AsString();
                                                widgetMapping.IsProperty = true;
                                                widgetMapping.Attribute = hiddenElementParameterName;
                                                widgetMapping.Property = hiddenElementAttributeName;
                                            }
                                            else
                                            {
                                                widgetMapping.Attribute = ea.AsString();
                                            }
                                        }
                                        else
                                            // fallback
                                            widgetMapping.Attribute = ea.AsString();
                                    }
                                    else
                                        // standard code for accessing exposed parameters or properties
                                        widgetMapping.Attribute = ea.AsString();

                                    widgetDescription.MappingList.Add(widgetMapping);
                                }
                            }
                        }

						availableWidgets.Add(widgetDescription.Id, widgetDescription);
                    }
                }
            }
        }

        /// <summary>
        /// Filter the widget list, to build the appropriate widget list for a given parameter
        /// Returns a list of WidgetDescription
        /// </summary>
        private IList<WidgetDescription> GetFilteredWidgets(IGroup parameterGroup, IDictionary<string, WidgetDescription> widgetsToFilter)
        {
            // Each subgroup of the parameter group names a widget by its Id. Ids not registered
            // are dropped without error, and the result keeps the subgroup order.
            IList<IGroup> widgetRefList = parameterGroup.GetSubgroups();
            IList<WidgetDescription> filteredWidgets = new List<WidgetDescription>();
            foreach (IGroup widgetRefGroup in widgetRefList)
            {
                if (widgetsToFilter.ContainsKey(widgetRefGroup.Id))
                {
                    WidgetDescription widgetDescription = widgetsToFilter[widgetRefGroup.Id];
                    filteredWidgets.Add(widgetDescription);
                }
            }

            return filteredWidgets;
        }

        #endregion

        #region overloaded methods

        /// <summary>
        /// Launch dynamic panel refresh with the right side content
        /// </summary>
        /// <param name="context">A parameter group, in order to determine which parameter to build/display the appropriate panel</param>
        public override void SetNextChildToDisplay(object context)
        {
            // A context that is not an IGroup, null included, clears the cached child and hides
            // the tooltip.
            IGroup parameterGroup = context as IGroup;
            if (parameterGroup != null)
            {
                // A group without parameters leaves the previous cached child and tooltip in
                // place.
                if (parameterGroup.GetParameters().Count > 0)
                {
                    // Only the group's first parameter is monitored.
                    IParameter parameter = parameterGroup.GetParameters()[0];
                    IList<WidgetDescription> widgetList = GetFilteredWidgets(parameterGroup, allAvailableWidgets);
                    // The child is only cached here; its parameter joins the active monitoring
                    // group when the panel is next clicked.
                    CurrentCachedChild = new MonitoringDynamicPanelChild(parameter, widgetList, kernel);
                    ShowNotificationControl(parameter);
                }
            }
            else
            {
                CurrentCachedChild = null;
                HideNotificationControl();
            }
        }

        /// <summary>
        /// A click anywhere on the panel while a child is cached hides the tooltip and adds one
        /// reference to the cached parameter, so repeated clicks on the same cached child count
        /// several times.
        /// </summary>
        protected override void OnMouseClick(MouseEventArgs e)
        {
            if (CurrentCachedChild != null)
            {
                notificationTooltip.Hide(this);
                AddActiveMonitoringParameter(((MonitoringDynamicPanelChild)CurrentCachedChild).CurrentParameter);
            }
            base.OnMouseClick(e);
        }

        protected override void OnChildClose(object child)
        {
            // The reference is released before the base class closes the child; the cast throws
            // for a child that is not a MonitoringDynamicPanelChild.
            RemoveActiveMonitoringParameter(((MonitoringDynamicPanelChild)child).CurrentParameter);
            base.OnChildClose(child);
        }

        private void ShowNotificationControl(IParameter selectedParameterToMonitor)
        {
            // Build the tooltip content
            ComponentResourceManager resources = new ComponentResourceManager(typeof(MonitoringDynamicPanel));
            string parameterLabel = CommonUtils.BuildParameterLabel(selectedParameterToMonitor);

            if (parameterLabel != null && notificationTooltip != null)
            {
                // Shows the tooltip only once the panel is on a form, titled with the parameter
                // label.
                if (!string.IsNullOrEmpty(parameterLabel))
                {
                    notificationTooltip.ToolTipTitle = parameterLabel;
                }

                // Shows at (5, 5) inside the panel for 5000 ms, once the panel is on a form (Mono's
                // tooltip throws for a panel that is not).
                if (FindForm() != null)
                    notificationTooltip.Show(Properties.Resources.TOOLTIP_TEXT, this, new Point(5, 5), 5000);
            }
        }

        private void HideNotificationControl()
        {
            if(notificationTooltip != null)
            {
                notificationTooltip.Hide(this);
            }
        }

        private void AddActiveMonitoringParameter(IParameter parameter) {
            AddOrRemoveActiveMonitoringParameter("ADD", parameter);
        }

        private void RemoveActiveMonitoringParameter(IParameter parameter)
        {
            AddOrRemoveActiveMonitoringParameter("REMOVE", parameter);
        }

        /// <summary>
        /// Resolves the active group from whatever data source is set at call time; with no valid
        /// port-model pair it does nothing, and the counter stays unchanged.
        /// </summary>
        private void AddOrRemoveActiveMonitoringParameter(string operation, IParameter parameter)
        {
            object pmPortModel = this.GetPropertyValue(DATA_SOURCE_PMPORT_MODELID);
            if (pmPortModel != null && pmPortModel is KeyValuePair<IParametersManagerPort, string>)
            {
                KeyValuePair<IParametersManagerPort, string> parametersManagerModelPair = (KeyValuePair<IParametersManagerPort, string>)pmPortModel;

                IModel serviceModel = parametersManagerModelPair.Key.GetModel(parametersManagerModelPair.Value.ToString());
                IKernel kernel = this.GetPropertyValue("KERNEL") as IKernel;

                IGroup activeMonitoringGroup = serviceModel.GetGroup(ACTIVE_MONITORING_GROUP);
                // Example: the first ADD of "P1" puts it in the group with count 1, and a second
                // ADD raises it to 2; two REMOVEs bring it to 0, which removes it from both the
                // group and the counter.
                if (operation == "ADD")
                {
                    if (activeMonitoringGroup.GetParameter(parameter.Id) == null)
                    {
                        activeMonitoringGroup.AddParameter(parameter, parameter.Id);
                        parameterReferencesCounter.Add(parameter.Id, 1);
                    }
                    else
                    {
                        parameterReferencesCounter[parameter.Id]++;
                    }
                }

                if (operation == "REMOVE")
                {
                    // REMOVE requires a counter entry for the Id; the indexer throws
                    // KeyNotFoundException for a parameter that was never added through this
                    // panel.
                    parameterReferencesCounter[parameter.Id]--;
                    if (parameterReferencesCounter[parameter.Id] == 0)
                    {
                        activeMonitoringGroup.RemoveParameter(parameter.Id);
                        parameterReferencesCounter.Remove(parameter.Id);
                    }
                }
            }
        }

        /// <summary>
        /// Only UNREGISTER_CLIENT is handled; any other operation does nothing.
        /// </summary>
        private void UpdateWidgetsList(string operation, string uiOwner)
        {
            if (operation == UNREGISTER_CLIENT)
            {
                // Matches are collected first and removed in a second loop, so Controls is not
                // changed while it is being enumerated.
                List<MonitoringDynamicPanelChild> monitoringDynamicPanelChilds = new List<MonitoringDynamicPanelChild>();
                foreach (Control ctrl in this.Controls)
                {
                    if (ctrl is MonitoringDynamicPanelChild)
                    {
                        MonitoringDynamicPanelChild monitoringDynamicPanelChild = (MonitoringDynamicPanelChild)ctrl;
                        if (monitoringDynamicPanelChild.CurrentParameter.PMId == uiOwner)
                        {
                            monitoringDynamicPanelChilds.Add(monitoringDynamicPanelChild);
                            // Each matching child releases one reference to its parameter.
                            AddOrRemoveActiveMonitoringParameter("REMOVE", monitoringDynamicPanelChild.CurrentParameter);
                        }
                    }
                }

                foreach (MonitoringDynamicPanelChild monitoringDynamicPanelChild in monitoringDynamicPanelChilds)
                {
                    this.Controls.Remove(monitoringDynamicPanelChild);
                }

                monitoringDynamicPanelChilds.Clear();
            }
        }

        #endregion

        #region context menu events

        /// <summary>
        /// Lays the children out left to right in rows with a 5-pixel margin and spacing. A new row
        /// starts when another panel of the same width would pass the panel's right edge, and each
        /// row moves down by the tallest height plus spacing seen so far. With a width of 300 and
        /// children 100 wide, the first sits at x 5 and the second at 110; x then becomes 215, and
        /// 215 + 105 &gt; 300 wraps to the next row.
        /// </summary>
        private void arrangeAllToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Stop auto-scrolling while we're rearranging our controls
            this.AutoScroll = false;
            int longestPanelHeightInRow = 0;
            int panelSpacing = 5;
            int locationX = 5;
            int locationY = 5;
            int panelRight;
            int panelBottom;

            // Need to enumerate the controls in reverse order if we're going to preserver their order
            Control[] orderedControls = new Control[this.Controls.Count];
            this.Controls.CopyTo(orderedControls, 0);
            Array.Reverse(orderedControls);
            foreach (Control instrument in orderedControls)
            {
                panelRight = instrument.Width + panelSpacing;
                panelBottom = instrument.Height + panelSpacing;

                if (panelBottom > longestPanelHeightInRow)
                {
                    longestPanelHeightInRow = panelBottom;
                }

                instrument.Location = new Point(locationX, locationY);

                locationX += panelRight;

                if (locationX + panelRight > this.Width)
                {
                    locationX = 5;
                    locationY += longestPanelHeightInRow;
                }
            }

            // Auto-scrolling is restored so children placed below the visible area can be scrolled
            // to.
            this.AutoScroll = true;
        }

        private void contextMenuStrip_Opening(object sender, CancelEventArgs e)
        {
            bool mouseInsideControl = false;
            foreach (Control control in this.Controls)
            {
                if (control.Bounds.Contains(this.PointToClient(Control.MousePosition)))
                {
                    mouseInsideControl = true;
                }
            }
            // The menu opens only over empty background: it is cancelled when there are no
            // children or when the cursor is over any of them.
            e.Cancel = this.Controls.Count <= 0 || mouseInsideControl;
        }

        /// <summary>
        /// Controls are copied to an array first because closing children may change the
        /// collection. Each child is closed through base.OnChildClose rather than the override, so
        /// its parameter reference is released exactly once, by the call just before.
        /// </summary>
        private void clearAllToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Control[] orderedControls = new Control[this.Controls.Count];
            this.Controls.CopyTo(orderedControls, 0);
            foreach (Control instrument in orderedControls)
            {
                MonitoringDynamicPanelChild child = (MonitoringDynamicPanelChild)instrument;
                if (child != null && child.CurrentParameter != null)
                {
                    RemoveActiveMonitoringParameter(child.CurrentParameter);
                    base.OnChildClose(child);
                }
            }
        }

        #endregion

        #region generated code

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Shown by ShowNotificationControl and hidden on a click, by HidePanel or when the
        /// displayed context is cleared.
        /// </summary>
        private ToolTip notificationTooltip;
        private ContextMenuStrip contextMenuStrip;
        private ToolStripMenuItem arrangeAllToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem clearAllToolStripMenuItem;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MonitoringDynamicPanel));
            this.notificationTooltip = new System.Windows.Forms.ToolTip(this.components);
            this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.arrangeAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.clearAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // notificationTooltip
            // 
            this.notificationTooltip.ToolTipIcon = System.Windows.Forms.ToolTipIcon.Info;
            // 
            // contextMenuStrip
            // 
            this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.arrangeAllToolStripMenuItem,
            this.toolStripSeparator1,
            this.clearAllToolStripMenuItem});
            this.contextMenuStrip.Name = "contextMenuStrip";
            resources.ApplyResources(this.contextMenuStrip, "contextMenuStrip");
            this.contextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip_Opening);
            // 
            // arrangeAllToolStripMenuItem
            // 
            this.arrangeAllToolStripMenuItem.Image = global::DeviceView.TabsPanel.MonitoringPanel.SubPanels.Properties.Resources.AlignToGridHS;
            this.arrangeAllToolStripMenuItem.Name = "arrangeAllToolStripMenuItem";
            resources.ApplyResources(this.arrangeAllToolStripMenuItem, "arrangeAllToolStripMenuItem");
            this.arrangeAllToolStripMenuItem.Click += new System.EventHandler(this.arrangeAllToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // clearAllToolStripMenuItem
            // 
            this.clearAllToolStripMenuItem.Image = global::DeviceView.TabsPanel.MonitoringPanel.SubPanels.Properties.Resources.delete_12x12;
            this.clearAllToolStripMenuItem.Name = "clearAllToolStripMenuItem";
            resources.ApplyResources(this.clearAllToolStripMenuItem, "clearAllToolStripMenuItem");
            this.clearAllToolStripMenuItem.Click += new System.EventHandler(this.clearAllToolStripMenuItem_Click);
            // 
            // MonitoringDynamicPanel
            // 
            resources.ApplyResources(this, "$this");
            this.BackColor = System.Drawing.Color.Silver;
            this.ContextMenuStrip = this.contextMenuStrip;
            this.Name = "MonitoringDynamicPanel";
            this.PSBackColor.AttributeName = "";
            this.PSBackColor.AttributeType = "";
            this.PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.enmNone;
            this.PSVisible.AttributeName = "";
            this.PSVisible.AttributeType = "";
            this.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.enmNone;
            this.PSWidgetIdentifer.AttributeName = "";
            this.PSWidgetIdentifer.AttributeType = "";
            this.PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.enmNone;
            this.notificationTooltip.SetToolTip(this, resources.GetString("$this.ToolTip"));
            this.contextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        #endregion
    }
}
