/*
 * Links the settings view to the active scope configuration. When the view is set, the controller
 * gives it the settings data, the scope configuration and the device scope attribute mapping. It
 * builds a tree of configurable parameters from the device model hierarchy, grouped by model and
 * configuration names taken from each parameter path, then drops empty configuration nodes. Add,
 * remove, modify and set work on the active scope's SettingsData, and each then calls
 * ConfigureScopeService; add and remove also update the trace data parameter settings first.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ScopeGUI.Architecture;
using ScopeGUI.Architecture.ScopeModel;
using ScopeGUI.IView;
using ScopeGUI.ScopeData;
using ScopeGUI.Services;

namespace ScopeGUI.Controller
{
    /// <summary>
    /// Controller class for settings view
    /// </summary>
    public class SettingsController : Controller<ISettingsView>
    {
        #region Member Variables

        /// <summary>
        /// Each segment prefix is four characters long, which matches the Substring(4) calls that
        /// strip it.
        /// </summary>
        private const string CFG = "CFG#";
        private const string CFGMAIN = "CFG#Main";
        private const string MDL = "MDL#";
        private const string PRM = "PRM#";
        /// <summary>
        /// Separates the segments of a parameter path.
        /// </summary>
        private const char Splitter = '|';
        private readonly IDeviceParameterService iDeviceParameterService;
        private readonly IScopeConfiguration iScopeConfiguration;
        /// <summary>
        /// Passed to the view on OnViewSet and ReloadData.
        /// </summary>
        private readonly SettingsData settingsData;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public SettingsController(SettingsData settingsData, ServiceManager servicesManager)
            : base(servicesManager)
        {
            this.settingsData = settingsData;
            iDeviceParameterService = servicesManager.GetService<IDeviceParameterService>();
            iScopeConfiguration = servicesManager.GetService<IScopeConfiguration>();
        }
        #endregion

        #region Object Overrides

        /// <summary>
        /// Called when a view is set for the controller
        /// </summary>
        protected override void OnViewSet()
        {
            // The view is loaded before the base handler runs.
            View.LoadData(settingsData, iScopeConfiguration, servicesManager.GetService<DeviceScopeAttributeMapping>());
            base.OnViewSet();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Get full list of parameters
        /// </summary>
        /// <returns>Tree node</returns>
        public TreeNode GetParameterList()
        {
            return GetParameterListFromDevice();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// The root node takes the root device's label; RemoveEmtyConfigNode runs only after the
        /// whole hierarchy has been built.
        /// </summary>
        private TreeNode GetParameterListFromDevice()
        {
            TreeNode deviceparameter = new TreeNode();
            LoadDataCaptureparameter(iDeviceParameterService.RootDeviceModel, deviceparameter);
            RemoveEmtyConfigNode(deviceparameter);
            return deviceparameter;
        }

        /// <summary>
        /// Fills parent from one device model, then recurses into each child device model under a
        /// new node labelled with that child's DeviceLabel.
        /// </summary>
        private void LoadDataCaptureparameter(IDeviceModel iDeviceModel, TreeNode parent)
        {
            parent.Text = iDeviceModel.DeviceLabel;
            // One model node is shared by all configurable parameters of this device; its text is
            // set by the last MDL segment seen.
            TreeNode modelNode = new TreeNode();
            foreach (ParameterInfo parameter in iDeviceModel.ActiveScopeSettings.ConfigurableParameters)
            {
                TreeNode subConfigNode = new TreeNode();
                // For a path such as "MDL#Drive|CFG#Speed|PRM#Kp", the segments give model
                // "Drive", configuration "Speed" and one parameter leaf.
                string[] pathArray = parameter.Path.Split(new[] {Splitter});
                foreach (string data in pathArray)
                {
                    // Segments are matched with Contains, not StartsWith, so a prefix anywhere in
                    // a segment counts.
                    if (data.Contains(MDL))
                    {
                        // Removes the four-character prefix, so "MDL#Drive" becomes "Drive".
                        modelNode.Text = data.Substring(4, data.Length - 4);
                    }
                    else if (!data.Contains(CFGMAIN))
                    {
                        // Segments containing "CFG#Main" have already been left out. Any other CFG
                        // segment finds or creates the named configuration node under the model
                        // node.
                        if (data.Contains(CFG))
                        {
                            subConfigNode = AddConfig(modelNode, data.Substring(4, data.Length - 4));
                        }
                        else if (data.Contains(PRM))
                        {
                            // Leaf text is caption 0, with " : " and caption 1 added when caption
                            // 1 is not empty. For example, "Gain" and "Kp" give "Gain : Kp".
                            string parameterValue = parameter.ParameterCaption(0);
                            parameterValue += String.IsNullOrEmpty(parameter.ParameterCaption(1))
                                                  ? ""
                                                  : " : " + parameter.ParameterCaption(1);
                            TreeNode parameterNode = new TreeNode(parameterValue);
                            parameterNode.Tag = parameter;
                            // If no other CFG segment came before the PRM segment, subConfigNode
                            // is the fresh node made for this parameter. That node is never
                            // attached, so the parameter does not appear in the tree.
                            subConfigNode.Nodes.Add(parameterNode);
                        }
                    }
                }
            }
            // A model node with no configurations is left out of the tree.
            if (modelNode.Nodes.Count > 0)
            {
                parent.Nodes.Add(modelNode);
            }

            foreach (IDeviceModel deviceModel in iDeviceModel.DeviceModels)
            {
                TreeNode tn = new TreeNode(deviceModel.DeviceLabel);
                parent.Nodes.Add(tn);
                LoadDataCaptureparameter(deviceModel, tn);
            }
        }


        /// <summary>
        /// Returns the existing child with the same text, so parameters of one configuration share
        /// a node; only when no child matches is a new one added.
        /// </summary>
        private TreeNode AddConfig(TreeNode deviceParameterNode, string configName)
        {
            foreach (TreeNode item in deviceParameterNode.Nodes)
            {
                if (item.Text.Equals(configName))
                {
                    return item;
                }
            }
            TreeNode tn = new TreeNode(configName);
            deviceParameterNode.Nodes.Add(tn);
            return tn;
        }

        private void RemoveEmtyConfigNode(TreeNode rootNode)
        {
            // Nodes are gathered first and removed afterwards, so the collections being enumerated
            // stay unchanged during the walk. The dictionary also keeps each node only once.
            var parent = new Dictionary<TreeNode, TreeNode>();
            foreach (TreeNode item in rootNode.Nodes)
            {
                foreach (TreeNode node in item.Nodes)
                {
                    foreach (TreeNode subNode in node.Nodes)
                    {
                        // Only the third level is inspected: any node there without children that
                        // is not a parameter node is removed from its parent.
                        if (subNode.Nodes.Count == 0 && !(subNode.Tag is ParameterInfo) && !parent.ContainsKey(subNode))
                        {
                            parent.Add(subNode, node);
                        }
                    }
                }
            }
            // Each collected node is removed from the parent recorded with it.
            foreach (KeyValuePair<TreeNode, TreeNode> keyValue in parent)
            {
                keyValue.Value.Nodes.Remove(keyValue.Key);
            }
        }

        #endregion


        #region IScopeConfiguration methods

        /// <summary>
        /// Get list of selected parameters
        /// </summary>
        /// <returns>list of parameters</returns>
        public List<ParameterInfo> GetSelectedParameters()
        {
            // Reads from the active scope's settings data, not from the settingsData passed to the
            // constructor.
            return iScopeConfiguration.ActiveScope.SettingsData.ParameterList;
        }

        /// <summary>
        /// Adds the specified parameter.
        /// </summary>
        /// <param name="parameterInfo">The parameter info.</param>
        /// <returns>true if parameter is added successfully; otherwise false.</returns>
        public bool AddParameter(SettingParameterInfo parameterInfo)
        {
            if (parameterInfo == null)
            {
                throw new ArgumentNullException("parameterInfo");
            }
            // The result of SettingsData.AddParameter is returned, but the trace settings update
            // and service configuration run whether it succeeded or not.
            bool retVal = iScopeConfiguration.ActiveScope.SettingsData.AddParameter(parameterInfo);
            iScopeConfiguration.UpdateTraceDataParameterSettings();
            ConfigureScopeService();
            return retVal;
        }

        /// <summary>
        /// Removes the specified parameter.
        /// </summary>
        /// <param name="parameterInfo">The parameter info.</param>
        /// <returns>true if parameter is removed successfully; otherwise false.</returns>
        public bool RemoveParameter(SettingParameterInfo parameterInfo)
        {
            if (parameterInfo == null)
            {
                throw new ArgumentNullException("parameterInfo");
            }
            bool retVal = iScopeConfiguration.ActiveScope.SettingsData.RemoveParameter(parameterInfo);
            iScopeConfiguration.UpdateTraceDataParameterSettings();
            ConfigureScopeService();
            return retVal;
        }

        /// <summary>
        /// Gets the parameter
        /// </summary>
        /// <param name="path">The parameter path</param>
        /// <param name="deviceName">The device name</param>
        /// <returns>settings parameter info class</returns>
        public SettingParameterInfo GetParameter(string path, string deviceName)
        {
            // An empty or null path or device name throws ArgumentNullException, reported against
            // "path".
            if (String.IsNullOrEmpty(path) || String.IsNullOrEmpty(deviceName))
            {
                throw new ArgumentNullException("path");
            }
            return iScopeConfiguration.ActiveScope.SettingsData.GetParameter(path, deviceName);
        }

        /// <summary>
        /// Modifies the specified parameter.
        /// </summary>
        /// <param name="oldParameter">The old parameter info.</param>
        /// <param name="newParameter">new parameter info.</param>
        /// <returns></returns>
        public bool ModifyParameter(SettingParameterInfo oldParameter, SettingParameterInfo newParameter)
        {
            // Either argument being null throws, reported against "oldParameter". This method
            // calls ConfigureScopeService but not UpdateTraceDataParameterSettings.
            if (oldParameter == null | newParameter == null)
            {
                throw new ArgumentNullException("oldParameter");
            }
            bool retVal = iScopeConfiguration.ActiveScope.SettingsData.ModifyParameter(oldParameter, newParameter);
            ConfigureScopeService();
            return retVal;
        }

        /// <summary>
        /// Sets the parameter value
        /// </summary>
        /// <param name="path">The parameter path</param>
        /// <param name="deviceName">The device name</param>
        /// <param name="parameterValue">The parameter value</param>
        public void SetParameter(string path, string deviceName, string parameterValue)
        {
            if (String.IsNullOrEmpty(path) || String.IsNullOrEmpty(deviceName))
            {
                throw new ArgumentNullException("path");
            }
            // Goes through the public GetParameter; a parameter that is not found is ignored
            // without an error.
            SettingParameterInfo parameterInfo = GetParameter(path, deviceName);
            if (parameterInfo != null)
            {
                SetParameter(parameterInfo);
            }
        }

        /// <summary>
        /// Sets the parameter.
        /// </summary>
        /// <param name="parameterInfo">The parameter info.</param>
        /// <returns></returns>
        public void SetParameter(SettingParameterInfo parameterInfo)
        {
            if (parameterInfo == null)
            {
                throw new ArgumentNullException("parameterInfo");
            }
            // The value is stored on the active scope's settings data, and then the scope service
            // is configured again.
            iScopeConfiguration.ActiveScope.SettingsData.SetParameterValue(parameterInfo);
            ConfigureScopeService();
        }

        #endregion
        /// <summary>
        /// Repeats the load that OnViewSet does, so the view can be refreshed after the
        /// configuration changes.
        /// </summary>
        public void ReloadData()
        {
            View.LoadData(settingsData, iScopeConfiguration, servicesManager.GetService<DeviceScopeAttributeMapping>());
        }
    }
}
