namespace ScopeGUI.Controller
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using ScopeGUI.Architecture;
    using ScopeGUI.Architecture.ScopeModel;
    
    /// <summary>
    /// Works on the active trigger of the active scope. TriggerList[0] holds the normal or start
    /// conditions and TriggerList[1] the stop conditions, so start/stop calls need two lists.
    /// </summary>
    public class TriggerController : Controller<IView.ITriggerView>
    {
        #region Constants

        /// <summary>
        /// "CFG"
        /// </summary>
        private const string CFG = "CFG";

        /// <summary>
        /// "CFG#Main"
        /// </summary>
        private const string CFGMAIN = "CFG#Main";

        /// <summary>
        /// "MDL"
        /// </summary>
        private const string MDL = "MDL";

        /// <summary>
        /// "PRM"
        /// </summary>
        private const string PRM = "PRM";

        /// <summary>
        /// spliter :'|'
        /// </summary>
        private const char SPLITTER = '|';

        #endregion

        /// <summary>
        /// Provides access to the IDeviceParameterService
        /// </summary>
        private readonly IDeviceParameterService iDeviceParameterService;

        /// <summary>
        /// Provides access to the IScopeConfiguration
        /// </summary>
        private readonly IScopeConfiguration iScopeConfiguration;

        /// <summary>
        /// Provides access to the TriggerData
        /// </summary>
        private readonly ScopeData.TriggerData triggerData;

        /// <summary>
        /// Provides access to the TraceController
        /// </summary>
        private readonly TraceController traceController;

        #region Constructors, Destructors, and Finalizers

        /// <summary>
        /// Initializes a new instance of the <see cref="TriggerController"/> class.
        /// </summary>
        /// <param name="triggerData">the intial data</param>
        /// <param name="trController">TraceController</param>
        /// <param name="serviceManager"> Service manager singleton</param>
        public TriggerController(ScopeData.TriggerData triggerData, TraceController trController, Services.ServiceManager serviceManager)
            : base(serviceManager)
        {
            this.triggerData = triggerData;
            this.iDeviceParameterService = serviceManager.GetService<IDeviceParameterService>();
            this.iScopeConfiguration = this.servicesManager.GetService<IScopeConfiguration>();
            this.traceController = trController;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Invoked when the view set
        /// </summary>
        protected override void OnViewSet()
        {
            // The view is filled from the data before base is called, and inside the Loading
            // window, so filling it does not reconfigure the scope.
            View.LoadData(this.triggerData, this.iScopeConfiguration);
            base.OnViewSet();
        }

        /// <summary>
        /// Returns the trigger Parameters from the dataStore
        /// </summary>
        /// <returns>Returns a list of trigger parameters</returns>
        public TreeNode GetParameterList()
        {
            return this.GetParameterListFromDevice();
        }

        /// <summary>
        /// Gets the trigger Parameters List from the interface device
        /// </summary>
        /// <returns> Return the trigger parameter in a TreeNode</returns>
        private TreeNode GetParameterListFromDevice()
        {
            // The root node has no text of its own; LoadTriggerParameter sets it to the root
            // device label.
            TreeNode rootNode = new TreeNode();

            // recursivly StoreTriggerParameter
            this.LoadTriggerParameter(this.iDeviceParameterService.RootDeviceModel, rootNode);

            // Remove empty Config node
            this.RemoveEmtyConfigNode(rootNode);

            // return the root node, where all the device are attached.
            return rootNode;
        }

        /// <summary>
        /// Loads the Trigger parameter from the device Model
        /// </summary>
        /// <param name="iDeviceModel">The iDeviceModel.</param>
        /// <param name="parent">The parent node</param>
        private void LoadTriggerParameter(IDeviceModel iDeviceModel, TreeNode parent)
        {
            parent.Text = iDeviceModel.DeviceLabel;

            // Create a config node for this device
            TreeNode configNode = new TreeNode();

            // Each parameter path is split on '|' and its MDL, CFG and PRM segments place it in
            // the tree; "CFG#Main" segments are ignored, so main-config parameters hang directly
            // under the last config node met.
            foreach (ParameterInfo pInfo in iDeviceModel.ActiveScopeSettings.Triggers.TriggerParameters)
            {
                // set default value to the TriggerParameter
                TriggerParameterInfo trigParam = pInfo as TriggerParameterInfo;
                if (trigParam != null)
                {
                    // Both levels start at the shown value of the parameter, so a new condition
                    // begins at the current reading.
                    trigParam.HighLevel = pInfo.DisplayValue;
                    trigParam.LowLevel = pInfo.DisplayValue;
                }

                // This will force a representation regarding the MDL/CFG/PRM hierarchy
                TreeNode forLastNode = configNode;
                string[] splitedPath = pInfo.Path.Split(SPLITTER);
                foreach (string s in splitedPath)
                {
                    if (s.Contains(MDL))
                    {
                        // This will use the device name instead of the parameter selector label
                        configNode.Text = s.Substring(4, s.Length - 4);
                    }
                    else if (!s.Contains(CFGMAIN))
                    {
                        if (s.Contains(CFG))
                        {
                            forLastNode = this.AddConfig(configNode, s.Substring(4, s.Length - 4));
                        }
                        else if (s.Contains(PRM))
                        {
                            // Create the caption for this parameter-info instance
                            string caption = pInfo.ParameterCaption(0);
                            // The caption is "first : second" when a second part exists, else only
                            // the first part.
                            caption += string.IsNullOrEmpty(pInfo.ParameterCaption(1)) ? string.Empty : " : " + pInfo.ParameterCaption(1);
                            TreeNode node = new TreeNode(caption);

                            // Store the partial parameter info in the node
                            node.Tag = pInfo;

                            // Add the node
                            forLastNode.Nodes.Add(node);
                        }
                    }
                }
            }

            // Add trigger parameters only if some trigger parameters is found for this device
            if (configNode.Nodes.Count > 0)
            {
                parent.Nodes.Add(configNode);
            }

            // Store sub device parameter
            foreach (IDeviceModel dModel in iDeviceModel.DeviceModels)
            {
                // A node is added for every sub-device, even one without trigger parameters;
                // RemoveEmtyConfigNode prunes some of these.
                TreeNode subNode = new TreeNode(dModel.DeviceLabel);
                parent.Nodes.Add(subNode);
                this.LoadTriggerParameter(dModel, subNode);
            }
        }

        /// <summary>
        /// Add the configuration element to the MDL node if it already not exists
        /// </summary>
        /// <param name="deviceParameterNode">The device parameter node used to create the xml element</param>
        /// <param name="path">The element to add</param>
        /// <returns>The TreeNode created or retrieved</returns>
        private TreeNode AddConfig(TreeNode deviceParameterNode, string path)
        {
            // Iterate through MdlNode children
            foreach (TreeNode child in deviceParameterNode.Nodes)
            {
                // Matching is by text, so two configs with the same name share one node.
                if (child.Text.Equals(path))
                {
                    return child;
                }
            }

            // No child corresponding, create one
            TreeNode name = new TreeNode(path);
            deviceParameterNode.Nodes.Add(name);
            return name;
        }

        /// <summary>
        /// Removes the emty config node.
        /// </summary>
        /// <param name="rootNode">The root node.</param>
        private void RemoveEmtyConfigNode(TreeNode rootNode)
        {
            // Nodes are collected first and removed afterwards, because removing from a Nodes
            // collection while it is enumerated throws.
            Dictionary<TreeNode, TreeNode> delete = new Dictionary<TreeNode, TreeNode>();

            // the root node : this is the main node
            foreach (TreeNode mdlNode in rootNode.Nodes)
            {
                // the Device node
                foreach (TreeNode deviceNode in mdlNode.Nodes)
                {
                    // the Config node
                    foreach (TreeNode cfgNode in deviceNode.Nodes)
                    {
                        if (cfgNode.Nodes.Count == 0 && cfgNode.Tag == null && !delete.ContainsKey(cfgNode))
                        {
                            delete.Add(cfgNode, deviceNode);
                        }
                    }
                }
            }

            // Remove the delete one
            foreach (KeyValuePair<TreeNode, TreeNode> pair in delete)
            {
                // remove the child (key) from the parent (Value)
                pair.Value.Nodes.Remove(pair.Key);
            }
        }

        /// <summary>
        /// Gets a list of ParameterInfo that are selected
        /// </summary>
        /// <returns>Returns a list of ParameterInfo</returns>
        public List<ParameterInfo> GetSelectedParameters()
        {
            return this.iScopeConfiguration.ActiveScope.Triggers.GetSelectedParameterList();
        }

        /// <summary>
        /// Gets a list of Start stop ParameterInfo that are selected
        /// </summary>
        /// <returns>Returns a list of ParameterInfo</returns>
        public List<ParameterInfo> GetSelectedStartStopParameters()
        {
            return this.iScopeConfiguration.ActiveScope.Triggers.GetSelectedStartStopParameterList();
        }

        /// <summary>
        /// Adds the parameter info to the list of parameter info
        /// </summary>
        /// <param name="parameterInfo">Parameter info</param>
        /// <returns>true on success</returns>
        public bool AddParameter(TriggerParameterInfo parameterInfo)
        {
            if (parameterInfo == null)
            {
                throw new ArgumentNullException("parameterInfo");
            }

            // A single-list add always goes to the first trigger list, whatever the trigger mode.
            bool result = this.iScopeConfiguration.ActiveScope.Triggers.ActiveTrigger.TriggerList[0].AddParameter(parameterInfo);

            // Configure scope
            this.ConfigureScopeService();
            return result;
        }

        /// <summary>
        /// Adds the parameter info(s) to this TriggerController corresponding list of parameter info
        /// </summary>
        /// <param name="parameterInfo1">Start stop Error parameter info(s)</param>
        /// <param name="parameterInfo2">Start stop trigger parameter info(s)</param>
        /// <returns>true on success</returns> 
        public bool AddParameter(TriggerParameterInfo parameterInfo1, TriggerParameterInfo parameterInfo2)
        {
            // Check null argument
            if (parameterInfo1 == null | parameterInfo2 == null)
            {
                throw new ArgumentNullException("parameterInfo1");
            }

            // Both start and stop parameters are inserted at position 0, so the newest one heads
            // each list. This needs two trigger lists to exist.
            this.iScopeConfiguration.ActiveScope.Triggers.ActiveTrigger.TriggerList[0].AddParameter(parameterInfo1, 0);
            this.iScopeConfiguration.ActiveScope.Triggers.ActiveTrigger.TriggerList[1].AddParameter(parameterInfo2, 0);

            // Configure scope
            this.ConfigureScopeService();
            // Always true; the results of the two adds are not checked.
            return true;
        }

        /// <summary>
        /// Remove the ParameterInfo from the trigger list
        /// </summary>
        /// <param name="parameterInfo">Parameter info</param>
        /// <param name="triggerList"> type of the Lis to remove the parameter from</param>
        /// <returns>true on success</returns>
        public bool RemoveParameter(TriggerParameterInfo parameterInfo, TriggersList triggerList)
        {
            // Check null argument
            if (parameterInfo == null)
            {
                throw new ArgumentNullException("parameterInfo");
            }

            // The enum value is used as the list index, so TriggersList values must match
            // positions in TriggerList.
            bool result = this.iScopeConfiguration.ActiveScope.Triggers.ActiveTrigger.TriggerList[(int)triggerList].RemoveParameter(parameterInfo);

            // Configure scope
            this.ConfigureScopeService();
            return result;
        }

        /// <summary>
        /// Modify the ParameterInfo in the trigger list
        /// </summary>
        /// <param name="oldParameter">Duration</param>
        /// <param name="newParameter">The new duration</param>
        /// <returns>true on success</returns>
        public bool ModifyParameter(TriggerParameterInfo oldParameter, TriggerParameterInfo newParameter)
        {
            // Either null is reported under the name newParameter.
            if (oldParameter == null | newParameter == null)
            {
                throw new ArgumentNullException("newParameter");
            }

            bool retVal = false;

            // We have start stop
            if (this.iScopeConfiguration.ActiveScope.Triggers.ActiveTrigger.Mode.Id == "StartStop")
            {
                foreach (TriggerData t in this.iScopeConfiguration.ActiveScope.Triggers.ActiveTrigger.TriggerList)
                {
                    retVal |= t.ModifyParameter(oldParameter, newParameter);
                }
            }
            else
            {
                // normal : we only have a list of condition
                retVal = this.iScopeConfiguration.ActiveScope.Triggers.ActiveTrigger.TriggerList[0].ModifyParameter(oldParameter, newParameter);
            }

            // Configure scope
            this.ConfigureScopeService();
            return retVal;
        }

        /// <summary>
        /// Modify the ParameterInfo in the start stop trigger list
        /// </summary>
        /// <param name="startStop">the trigger list</param>
        /// <param name="oldParameter">Duration</param>
        /// <param name="newParameter">The new duration</param>
        /// <returns>true on success</returns>
        public bool ModifyParameter(StartStop startStop, TriggerParameterInfo oldParameter, TriggerParameterInfo newParameter)
        {
            if (oldParameter == null | newParameter == null)
            {
                throw new ArgumentNullException("newParameter");
            }

            bool retVal;

            if (startStop == StartStop.Start)
            {
                retVal = this.iScopeConfiguration.ActiveScope.Triggers.ActiveTrigger.TriggerList[0].ModifyParameter(oldParameter, newParameter);
            }
            else
            {
                retVal = this.iScopeConfiguration.ActiveScope.Triggers.ActiveTrigger.TriggerList[1].ModifyParameter(oldParameter, newParameter);
            }

            // Configure scope
            this.ConfigureScopeService();
            return retVal;
        }

        /// <summary>
        /// Set the multiple or single view of the trigger control
        /// </summary>
        /// <param name="triggerType">Multiple or single trigger view</param>
        public void SetTriggerView(TriggerType triggerType)
        {
            this.iScopeConfiguration.ActiveScope.Triggers.SelectedDisplay = triggerType;

            // Configure scope
            this.ConfigureScopeService();
        }

        /// <summary>
        /// Set the the trigger mode
        /// </summary>
        /// <param name="mode">Trigger mode</param>
        public void SetTriggerMode(EnumDataObject mode)
        {
            this.iScopeConfiguration.ActiveScope.Triggers.ActiveTrigger.Mode = mode;

            // Configure scope
            this.ConfigureScopeService();
        }

        /// <summary>
        /// Set the the trigger delay
        /// </summary>
        /// <param name="selectedDelay">selected delay</param>
        public void SetTriggerDelay(double selectedDelay)
        {
            // Only the first trigger list gets this delay; in start/stop mode the stop list keeps
            // its own.
            this.iScopeConfiguration.ActiveScope.Triggers.ActiveTrigger.TriggerList[0].Delay = selectedDelay;

            // Configure scope
            this.ConfigureScopeService();
        }

        /// <summary>
        /// Sets the trigger filter.
        /// </summary>
        /// <param name="selectedFilter">the selected filter.</param>
        public void SetTriggerFilter(double selectedFilter)
        {
            // Only the first trigger list gets this filter.
            this.iScopeConfiguration.ActiveScope.Triggers.ActiveTrigger.TriggerList[0].Filter = selectedFilter;

            // Configure scope
            this.ConfigureScopeService();
        }

        /// <summary>
        /// Reloads the TriggerData
        /// </summary>
        public void ReloadData()
        {
            // Not wrapped in Loading, so changes the view makes while reloading do reach the
            // scope.
            this.View.LoadData(this.triggerData, this.iScopeConfiguration);
        }
        
        /// <summary>
        /// Gets a list of the trigger parameter.
        /// </summary>
        /// <returns>the list of trigger parameters </returns>
        public List<TriggerParameterInfo> GetStartStopTriggerParameter()
        {
            List<TriggerParameterInfo> list = new List<TriggerParameterInfo>();
            // Parameters are collected depth first from the root device, without duplicates.
            this.LoadTriggerParameter(this.iDeviceParameterService.RootDeviceModel, list);

            // Only the first two parameters are returned, one for start and one for stop. A single
            // parameter gives an empty list, since one cannot fill both.
            if (list.Count >= 2)
            {
                return list.GetRange(0, 2);
            }
            else if (list.Count == 1)
            {
                return list.GetRange(0, 0);
            }
            
            return list; 
        }

        /// <summary>
        /// Loads the trigger parameter.
        /// </summary>
        /// <param name="deviceModel">The device model.</param>
        /// <param name="list">The list.</param>
        private void LoadTriggerParameter(IDeviceModel deviceModel, List<TriggerParameterInfo> list)
        {
            // Uses a typed foreach, so any entry that is not a TriggerParameterInfo throws an
            // InvalidCastException.
            foreach (TriggerParameterInfo triggerParameter in deviceModel.ActiveScopeSettings.Triggers.TriggerParameters)
            {
                // Contains uses Equals, so a parameter that two devices share is kept only once.
                if (!list.Contains(triggerParameter))
                {
                    list.Add(triggerParameter);
                }
            }

            foreach (IDeviceModel dModel in deviceModel.DeviceModels)
            {
                this.LoadTriggerParameter(dModel, list);
            }
        }
        
        /// <summary>
        /// Set the the trigger delay of one of the Start or Stop
        /// </summary>
        /// <param name="startStop">the data</param>
        /// <param name="delay">selected delay</param>
        public void SetTriggerDelay(StartStop startStop, double delay)
        {
            if (startStop == StartStop.Start)
            {
                this.iScopeConfiguration.ActiveScope.Triggers.ActiveTrigger.TriggerList[0].Delay = delay;
            }
            else
            {
                this.iScopeConfiguration.ActiveScope.Triggers.ActiveTrigger.TriggerList[1].Delay = delay;
            }

            // Configure scope
            this.ConfigureScopeService();
        }

        /// <summary>
        /// Sets the filter of one of the Start or Stop to the selected value.
        /// </summary>
        /// <param name="startStop">the data</param>
        /// <param name="filter">the selected filter.</param>
        public void SetTriggerFilter(StartStop startStop, double filter)
        {
            if (startStop == StartStop.Start)
            {
                this.iScopeConfiguration.ActiveScope.Triggers.ActiveTrigger.TriggerList[0].Filter = filter;
            }
            else
            {
                this.iScopeConfiguration.ActiveScope.Triggers.ActiveTrigger.TriggerList[1].Filter = filter;
            }

            // Configure scope
            this.ConfigureScopeService();
        }
        
        /// <summary>
        /// Update the TriggerCondition of the active trigger list with the new parameter
        /// </summary>
        /// <param name="parameter">The following parameter</param> 
        /// <param name="triggersList">The triggerList which contain the parameter</param>
        public void UpdateTrigger(TriggerParameterInfo parameter, TriggersList triggersList)
        {
            if (parameter == null)
            {
                throw new ArgumentNullException("parameter");
            }

            // Get the trigger of the active configuration file regarding the selected tab
            List<TriggerCondition> triggerConditionList = this.iScopeConfiguration.ActiveScope.Triggers.ActiveTrigger.TriggerList[(int)triggersList].Conditions;

            foreach (TriggerCondition triggerCondition in triggerConditionList)
            {
                // Check the path of the tigger condition
                if (!string.IsNullOrEmpty(triggerCondition.ParameterDeviceName) && !string.IsNullOrEmpty(triggerCondition.ParameterPath) && triggerCondition.ParameterPath.Equals(parameter.Path) && triggerCondition.ParameterDeviceName.Equals(parameter.DeviceName))
                {
                    // modify enabled attribute
                    triggerCondition.Enabled = parameter.Enabled;
                    triggerCondition.Type = parameter.Type;
                    triggerCondition.Value1 = parameter.HighLevel;
                    triggerCondition.Value2 = parameter.LowLevel;

                    // modify link
                    if (this.iScopeConfiguration.ActiveScope.Triggers.ActiveTrigger.Mode.Id == "StartStop" || parameter.ConditionLinkWithNext == null)
                    {
                        // The start stop has no link
                        triggerCondition.Linked = false;
                    }
                    else
                    {
                        triggerCondition.Linked = true;
                        triggerCondition.LinkType = parameter.ConditionLinkWithNext;
                    }
                }
            }

            // Configure scope
            this.ConfigureScopeService();
        }

        /// <summary>
        /// Update the TriggerCondition of the a start stop trigger list with the new parameter
        /// </summary>
        /// <param name="startStop">the trigger list</param> 
        /// <param name="parameter">The following parameter</param> 
        public void UpdateTrigger(StartStop startStop, TriggerParameterInfo parameter)
        {
            // Outside start/stop mode nothing is updated, but the scope is still reconfigured
            // below.
            if (this.iScopeConfiguration.ActiveScope.Triggers.ActiveTrigger.Mode.Id == "StartStop")
            {
                if (startStop == StartStop.Start)
                {
                    // Get the data from the start trigger list
                    List<TriggerCondition> triggerConditionList = this.iScopeConfiguration.ActiveScope.Triggers.ActiveTrigger.TriggerList[0].Conditions;

                    foreach (TriggerCondition triggerCondition in triggerConditionList)
                    {
                        // Check the path of the tigger condition
                        if (!string.IsNullOrEmpty(triggerCondition.ParameterDeviceName) && !string.IsNullOrEmpty(triggerCondition.ParameterPath) && triggerCondition.ParameterPath.Equals(parameter.Path) && triggerCondition.ParameterDeviceName.Equals(parameter.DeviceName))
                        {
                            // modify enabled attribute
                            triggerCondition.Enabled = parameter.Enabled;
                            // Unlike the single-list update, Linked is not changed here; only
                            // LinkType is copied.
                            triggerCondition.LinkType = parameter.ConditionLinkWithNext;
                            triggerCondition.Type = parameter.Type;
                            triggerCondition.Value1 = parameter.HighLevel;
                            triggerCondition.Value2 = parameter.LowLevel;
                        }
                    }
                }
                else
                {
                    // Get the data from the stop trigger list
                    List<TriggerCondition> triggerConditionList = this.iScopeConfiguration.ActiveScope.Triggers.ActiveTrigger.TriggerList[1].Conditions;

                    foreach (TriggerCondition triggerCondition in triggerConditionList)
                    {
                        // Check the path of the tigger condition
                        if (!string.IsNullOrEmpty(triggerCondition.ParameterDeviceName) && !string.IsNullOrEmpty(triggerCondition.ParameterPath) && triggerCondition.ParameterPath.Equals(parameter.Path) && triggerCondition.ParameterDeviceName.Equals(parameter.DeviceName))
                        {
                            // modify enabled attribute
                            triggerCondition.Enabled = parameter.Enabled;
                            triggerCondition.LinkType = parameter.ConditionLinkWithNext;
                            triggerCondition.Type = parameter.Type;
                            triggerCondition.Value1 = parameter.HighLevel;
                            triggerCondition.Value2 = parameter.LowLevel;
                        }
                    }
                }
            }

            // Configure scope
            this.ConfigureScopeService();
        }

        /// <summary>
        /// Removes all parameters.
        /// </summary>
        public void RemoveAllParameters()
        {
            List<TriggerData> triggerDatalist = this.iScopeConfiguration.ActiveScope.Triggers.ActiveTrigger.TriggerList;
            foreach (TriggerData triggerData in triggerDatalist)
            {
                // Conditions are kept but their path is cleared, so they no longer match any
                // parameter. ConfigureScopeService is not called here.
                foreach (TriggerCondition triggerCondition in triggerData.Conditions)
                {
                    // Clear the parameter path
                    triggerCondition.ParameterPath = string.Empty;
                }
            }
        }
        #endregion
    }
}
