/*
 * Links the channel and trace views to the scope configuration. It builds the tree of device
 * parameters a user can pick from, binds picked parameters to free channels and trace slots, and
 * pushes sampling, colour, enable and display changes to the trace view. Lookups walk
 * ActiveScope.Channels with a running counter and use that counter to index ChannelLinkList, so
 * the two lists must stay in the same order. Configuration events are forwarded to
 * traceController.View, which must exist before they fire. Binding changes, the sampling level and
 * trace config descriptions end with a call to ConfigureScopeService.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;

using ScopeGUI.IView;
using ScopeGUI.Architecture;
using ScopeGUI.Services;
using ScopeGUI.Architecture.ScopeModel;
using System.Drawing;

namespace ScopeGUI.Controller
{
    /// <summary>
    /// Channel controller
    /// </summary>
    public class ChannelController : Controller<IChannelView>
    {
        /// <summary>
        /// These are the tags searched for in the entries of a parameter path. CFGMAIN contains
        /// CFG, so it must be tested before CFG or main configurations would get their own nodes.
        /// </summary>
        private const string CFG = "CFG";
        private const string CFGMAIN = "CFG#Main";
        private const string MDL = "MDL";
        private const string PRM = "PRM";
        /// <summary>
        /// This character separates the entries of ChannelParameterInfo.Path; each entry is matched
        /// against the tags above.
        /// </summary>
        private const char SPLITTER = '|';

        /// <summary>
        /// This is the data handed to the view's LoadData on OnViewSet and ReloadData.
        /// </summary>
        private readonly ScopeData.ChannelData channelData;
        private readonly IDeviceParameterService iDeviceParameterService;
        private readonly IScopeConfiguration iScopeConfiguration;
        private readonly TraceController traceController;
        /// <summary>
        /// This is the number of samples in the slow-scope display window. The constructor
        /// overwrites the 180 with the configured WindowPoints, and SetTraceSampling multiplies it
        /// by the rate.
        /// </summary>
        private double windowPoints = 180;

        /// <summary>
        /// Initializes a new instance of the <see cref="ChannelController"/> class.
        /// </summary>
        /// <param name="channelData">The channel data.</param>
        /// <param name="traceController">The trace controller.</param>
        /// <param name="serviceManager">The service manager.</param>
        public ChannelController(ScopeData.ChannelData channelData,
                                 TraceController traceController,
                                 ServiceManager serviceManager)
            : base(serviceManager)
        {
            this.channelData = channelData;
            this.traceController = traceController;

            // This sets the base class field directly, next to the base constructor call that also
            // receives the manager.
            this.servicesManager = serviceManager;
            this.iDeviceParameterService = serviceManager.GetService<IDeviceParameterService>();
            this.iScopeConfiguration = serviceManager.GetService<IScopeConfiguration>();
            // The window size is read once here, so a later change to Acquisition.WindowPoints has
            // no effect until a new controller is built.
            this.windowPoints = iScopeConfiguration.Acquisition.WindowPoints;

            // These five subscriptions only forward configuration events to the trace view. Every
            // handler except TraceRemoved dereferences traceController.View without a check.
            this.iScopeConfiguration.TraceDataUpdated += new EventHandler<TraceDataUpdateEventArgs>(iScopeConfiguration_TraceDataUpdated);
            this.iScopeConfiguration.TraceDataPointsCleared += new EventHandler(iScopeConfiguration_TraceDataPointsCleared);
            this.iScopeConfiguration.KeepTraceChanged += new EventHandler<KeepTraceChangedEventArgs>(iScopeConfiguration_KeepTraceChanged);
            this.iScopeConfiguration.TraceImported += new EventHandler(iScopeConfiguration_TraceImported);
            this.iScopeConfiguration.TraceRemoved += new EventHandler<TraceRemovedEventArgs>(iScopeConfiguration_TraceRemoved);
        }

        void iScopeConfiguration_TraceRemoved(object sender, TraceRemovedEventArgs e)
        {
            // This is the only handler that tolerates a missing trace controller or view; the
            // event is then dropped.
            if (traceController != null && traceController.View != null)
            {
                traceController.View.RemoveChannel(e.TraceId);
            }
        }

        void iScopeConfiguration_TraceImported(object sender, EventArgs e)
        {
            // The imported trace arrives as the sender rather than in the event args. Any other
            // sender type is ignored.
            TraceData traceData = sender as TraceData;
            if (traceData != null)
            {
                traceController.View.AddChannel(traceData);
            }
        }

        void iScopeConfiguration_KeepTraceChanged(object sender, KeepTraceChangedEventArgs e)
        {
            traceController.View.UpdateChannel(e.ChannelInfoData, e.KeepTraceActive);
        }

        void iScopeConfiguration_TraceDataUpdated(object sender, TraceDataUpdateEventArgs e)
        {
            traceController.View.UpdateTrace(e.TraceId, e.Data);
        }

        void iScopeConfiguration_TraceDataPointsCleared(object sender, EventArgs e)
        {
            // As with imports, the cleared trace is the sender, and only its Id is passed on to
            // the view.
            TraceData traceData = sender as TraceData;

            if (traceData != null)
            {
                traceController.View.ClearDataPoints(traceData.Id);
            }
        }

        /// <summary>
        /// Loads the data into the view once it is set.
        /// </summary>
        protected override void OnViewSet()
        {
            // The view is loaded before the base handler runs.
            this.View.LoadData(channelData, iScopeConfiguration);
            base.OnViewSet();
        }

        /// <summary>
        /// Gets the parameter list.
        /// </summary>
        /// <returns></returns>
        public TreeNode GetParameterList()
        {
            return GetParameterListFromDevice();
        }

        /// <summary>
        /// Gets the paramater list.
        /// </summary>
        /// <returns></returns>
        private TreeNode GetParameterListFromDevice()
        {
            // The device tree is rebuilt from the root model on every call. Pruning runs only
            // after the whole tree exists, because it needs to see which configuration nodes
            // received parameters.
            var rootNode = new TreeNode();
            LoadDataCaptureparameter2(this.iDeviceParameterService.RootDeviceModel, rootNode);
            RemoveEmtyConfigNode(rootNode);
            return rootNode;
        }
        /// <summary>
        /// This fills parent with one device's parameters grouped as module, then configuration,
        /// then parameter, and then recurses into child devices. Each device gets a single module
        /// node, so its label is whichever MDL entry was read last, and every configuration of the
        /// device hangs under it. A parameter whose path has no plain CFG entry, including one
        /// under CFG#Main only, is added to a node that is never attached, so it does not appear in
        /// the tree.
        /// </summary>
        private static void LoadDataCaptureparameter2(IDeviceModel iDeviceModel, TreeNode parent)
        {
            parent.Text = iDeviceModel.DeviceLabel;
            TreeNode mdlParent = new TreeNode();
            TreeNode cfgParentNode;

            //Add modules and configurations nodes
            foreach (ChannelParameterInfo parameter in iDeviceModel.ActiveScopeSettings.Channels.ChannelParameters)
            {
                // A fresh detached node is created per parameter, so a PRM entry seen before any
                // CFG entry in the same path goes nowhere.
                cfgParentNode = new TreeNode();
                String[] parameterPathArray = parameter.Path.Split(SPLITTER);

                foreach (String pathEntry in parameterPathArray)
                {
                    if (pathEntry.Contains(MDL))
                    {
                        // The first four characters are dropped, which is a three-letter tag plus
                        // its separator. For example, "MDL#Pump" gives "Pump".
                        mdlParent.Text = pathEntry.Substring(4, pathEntry.Length - 4);
                    }
                    else if (pathEntry.Contains(CFGMAIN))
                    {
                    }
                    else if (pathEntry.Contains(CFG))
                    {
                        // AddConfig reuses an existing configuration node with the same name.
                        // Parameters from different paths with the same configuration name
                        // therefore collect under one node.
                        cfgParentNode = AddConfig(mdlParent, pathEntry.Substring(4, pathEntry.Length - 4));
                    }
                    else if (pathEntry.Contains(PRM))
                    {
                        // The caption is item 0, followed by " : " and item 1 when item 1 is
                        // non-empty. For example, "Speed" and "rpm" give "Speed : rpm", while
                        // "Speed" and "" give "Speed".
                        var prmString = parameter.ParameterCaption(0);
                        prmString += string.IsNullOrEmpty(parameter.ParameterCaption(1)) ? "" : " : " + parameter.ParameterCaption(1);
                        var prmTreeNode = new TreeNode(prmString);
                        // The Tag holds the ChannelParameterInfo. RemoveEmtyConfigNode uses a
                        // non-null Tag to recognise real parameter leaves.
                        prmTreeNode.Tag = parameter;
                        cfgParentNode.Nodes.Add(prmTreeNode);
                    }
                }
            }

            // A device whose parameters produced no configuration nodes gets no module node.
            if (mdlParent.Nodes.Count > 0)
                parent.Nodes.Add(mdlParent);

            //Add root children
            foreach (IDeviceModel childModel in iDeviceModel.DeviceModels)
            {
                // The child node is labelled here and again by the recursive call, which sets its
                // Text to the same DeviceLabel.
                var childNode = new TreeNode(childModel.DeviceLabel);
                parent.Nodes.Add(childNode);
                LoadDataCaptureparameter2(childModel, childNode);
            }
        }
        /// <summary>
        /// Adds a treenode of Configuration.
        /// </summary>
        /// <param name="deviceParameterNode"></param>
        /// <param name="configName"></param>
        private static TreeNode AddConfig(TreeNode deviceParameterNode, String configName)
        {
            // This is a linear search by exact, case-sensitive text among the module's direct
            // children. The first match wins, so names stay unique under one module.
            foreach (TreeNode cfgtreenode in deviceParameterNode.Nodes)
                if (cfgtreenode.Text.Equals(configName))
                    return cfgtreenode;
            var newCfg = new TreeNode(configName);
            deviceParameterNode.Nodes.Add(newCfg);
            return newCfg;
        }
        // scope services expect programmable parameters be filled in capture data
        // empty configuration nodes, i.e. nodes without parameter have to be removed
        private static void RemoveEmtyConfigNode(TreeNode rootNode)
        {
            // The keys are nodes to delete and the values are the collections they sit in. Removal
            // is deferred so that no Nodes collection is changed while it is being enumerated, and
            // ContainsKey keeps a node from being added twice.
            Dictionary<TreeNode, TreeNode> cfgNodesToRemove = new Dictionary<TreeNode, TreeNode>();

            // Looks three levels down from the root: device or module, then configuration, then
            // leaf. A node without children that is not a parameter leaf (no Tag) is removed;
            // module nodes nested under child devices sit one level deeper and are not visited.
            foreach (TreeNode parentNode in rootNode.Nodes)
                foreach (TreeNode configNode in parentNode.Nodes)
                {
                    // A second-level node with no children is removed. At root level this is an
                    // empty module or an empty child-device node.
                    if (configNode.Nodes.Count == 0 && !cfgNodesToRemove.ContainsKey(configNode))
                        cfgNodesToRemove.Add(configNode, parentNode);
                    foreach (TreeNode paramNode in configNode.Nodes)
                        if (paramNode.Nodes.Count == 0 && paramNode.Tag == null && !cfgNodesToRemove.ContainsKey(paramNode))
                            cfgNodesToRemove.Add(paramNode, configNode);
                }

            // Each node is removed from the parent recorded with it. A parent emptied by this pass
            // is not removed in turn.
            foreach (KeyValuePair<TreeNode, TreeNode> entry in cfgNodesToRemove)
                entry.Value.Nodes.Remove(entry.Key);
        }

        /// <summary>
        /// Gets the selected parameters.
        /// </summary>
        /// <returns>The selected parameters</returns>
        public List<ParameterInfo> GetSelectedParameters()
        {
            // The result follows channel order and skips channels with no bound parameter. It
            // holds the channels' own ChannelParameterInfo objects, not copies.
            List<ParameterInfo> selectedParameters = new List<ParameterInfo>();

            foreach (ChannelInfo channel in this.iScopeConfiguration.ActiveScope.Channels)
            {
                if (channel.ChannelParamInfo != null)
                {
                    selectedParameters.Add(channel.ChannelParamInfo);
                }
            }
            return selectedParameters;
        }

        /// <summary>
        /// Adds the parameter to channel.
        /// </summary>
        /// <param name="parameterInfo">The parameter info.</param>
        /// <returns></returns>
        public bool AddParameter(ChannelParameterInfo parameterInfo)
        {
            // A parameter is identified by Path plus DeviceName. Both must be non-null on every
            // bound channel, because Equals is called on them.
            if (parameterInfo == null) throw new ArgumentNullException("parameterInfo");

            // This index follows ActiveScope.Channels and is reused for ChannelLinkList, so it is
            // correct only while both lists hold matching channels in the same order.
            Int32 channelCounter = 0;
            foreach (ChannelInfo channel in this.iScopeConfiguration.ActiveScope.Channels)
            {
                if (channel.ChannelParamInfo != null && channel.ChannelParamInfo.Path.Equals(parameterInfo.Path) && channel.ChannelParamInfo.DeviceName.Equals(parameterInfo.DeviceName))
                {
                    // A parameter that is already bound to any channel is refused rather than
                    // bound twice.
                    return false;
                }
            }

            //Add the parameter only if the channel has not this parameter attached in active channels list
            foreach (ChannelInfo channel in this.iScopeConfiguration.ActiveScope.Channels)
            {
                // A channel counts as free only when both its device name and its path are null or
                // empty.
                if (String.IsNullOrEmpty(channel.DeviceName) && String.IsNullOrEmpty(channel.ParameterPath))
                {
                    channel.DeviceName = parameterInfo.DeviceName;
                    channel.ParameterPath = parameterInfo.Path;
                    channel.ChannelParamInfo = parameterInfo;

                    // Add the parameter information to the active data
                    this.iScopeConfiguration.ChannelLinkList[channelCounter].ActiveTrace = 1;
                    // Slot 1 becomes the active trace and takes the parameter together with the
                    // next free trace from the configuration's pool.
                    this.iScopeConfiguration.ChannelLinkList[channelCounter].AddTraceData(1, parameterInfo, this.iScopeConfiguration.GetFreeTrace(), iScopeConfiguration);

                    // Add the parameter information to all other channels when keeptrace enable
                    if (iScopeConfiguration.Acquisition.KeepTrace)
                    {
                        // In keep-trace mode, slots 2 to 4 each take another free trace from the
                        // pool without a parameter. One binding can therefore use four pool
                        // traces.
                        this.iScopeConfiguration.ChannelLinkList[channelCounter].AddTraceData(2, this.iScopeConfiguration.GetFreeTrace(), iScopeConfiguration);
                        this.iScopeConfiguration.ChannelLinkList[channelCounter].AddTraceData(3, this.iScopeConfiguration.GetFreeTrace(), iScopeConfiguration);
                        this.iScopeConfiguration.ChannelLinkList[channelCounter].AddTraceData(4, this.iScopeConfiguration.GetFreeTrace(), iScopeConfiguration);
                    }

                    // The view is told only after all trace slots are filled, so it receives the
                    // complete channel link.
                    traceController.View.AddChannel(this.iScopeConfiguration.ChannelLinkList[channelCounter]);
                    ConfigureScopeService();

                    return true;
                }
                channelCounter++;
            }

            // No more free channel
            return false;
        }

        /// <summary>
        /// Modifies the parameter.
        /// </summary>
        /// <param name="oldParameterInfo">The old parameter info.</param>
        /// <param name="newParameterInfo">The new parameter info.</param>
        /// <returns></returns>
        public bool ModifyParameter(ChannelParameterInfo oldParameterInfo, ChannelParameterInfo newParameterInfo)
        {
            // Either null argument raises the exception.
            if (oldParameterInfo == null || newParameterInfo == null) throw new ArgumentNullException("oldParameterInfo");

            Int32 channelCounter = 0;
            foreach (ChannelInfo channel in this.iScopeConfiguration.ActiveScope.Channels)
            {
                if (channel.ChannelParamInfo != null && channel.ChannelParamInfo.Path.Equals(oldParameterInfo.Path) && channel.ChannelParamInfo.DeviceName.Equals(oldParameterInfo.DeviceName))
                {
                    channel.DeviceName = newParameterInfo.DeviceName;
                    channel.ParameterPath = newParameterInfo.Path;
                    channel.ChannelParamInfo = newParameterInfo;

                    // The view drops the old channel before its traces are released and rebuilt,
                    // and it gets the rebuilt link back at the end.
                    traceController.View.RemoveChannel(this.iScopeConfiguration.ChannelLinkList[channelCounter]);
                    // Remove all data from the data channel
                    this.iScopeConfiguration.ChannelLinkList[channelCounter].ActiveTrace = 0;
                    // Unlike RemoveParameter, this releases every non-null slot whatever parameter
                    // it holds. Only slot 1 is refilled afterwards, even in keep-trace mode.
                    foreach (TraceData channelData in this.iScopeConfiguration.ChannelLinkList[channelCounter].Traces)
                    {
                        if (channelData != null)
                        {
                            this.iScopeConfiguration.SetFreeTraceByName(channelData.TraceId);
                        }
                    }

                    this.iScopeConfiguration.ChannelLinkList[channelCounter].ActiveTrace = 1;
                    this.iScopeConfiguration.ChannelLinkList[channelCounter].AddTraceData(1, newParameterInfo, this.iScopeConfiguration.GetFreeTrace(), iScopeConfiguration);

                    traceController.View.AddChannel(this.iScopeConfiguration.ChannelLinkList[channelCounter]);
                    ConfigureScopeService();

                    return true;
                }
                channelCounter++;
            }
            return false;
        }

        /// <summary>
        /// Removes the parameter.
        /// </summary>
        /// <param name="parameterInfo">The parameter info.</param>
        /// <returns></returns>
        public bool RemoveParameter(ChannelParameterInfo parameterInfo)
        {
            if (parameterInfo == null) throw new ArgumentNullException("parameterInfo");

            Int32 channelCounter = 0;
            foreach (ChannelInfo channel in this.iScopeConfiguration.ActiveScope.Channels)
            {
                if (channel.ChannelParamInfo != null && channel.ChannelParamInfo.Path.Equals(parameterInfo.Path) && channel.ChannelParamInfo.DeviceName.Equals(parameterInfo.DeviceName))
                {
                    // The channel is cleared to the same empty state that AddParameter looks for
                    // when searching for a free channel.
                    channel.DeviceName = String.Empty;
                    channel.ParameterPath = String.Empty;
                    channel.ChannelParamInfo = null;

                    traceController.View.RemoveChannel(this.iScopeConfiguration.ChannelLinkList[channelCounter]);
                    // Remove all data from the data channel
                    this.iScopeConfiguration.ChannelLinkList[channelCounter].ActiveTrace = 0;
                    // Every trace slot still holding this parameter is returned to the pool here,
                    // including any keep-trace slots.
                    foreach (TraceData channelTrace in this.iScopeConfiguration.ChannelLinkList[channelCounter].Traces)
                    {
                        if (channelTrace != null && channelTrace.ParameterPath == parameterInfo.Path && channelTrace.ParameterDeviceName == parameterInfo.DeviceName)
                        {
                            this.iScopeConfiguration.SetFreeTraceByName(channelTrace.TraceId);
                        }
                    }

                    // The trace view is not told to add anything back here, so the channel stays
                    // removed from it.
                    ConfigureScopeService();

                    return true;
                }
                channelCounter++;
            }
            return false;
        }

        /// <summary>
        /// Removes the trace.
        /// </summary>
        /// <param name="traceId">The trace id.</param>
        public void RemoveTrace(string traceId)
        {
            // An empty id is rejected as well as a null one, and both raise ArgumentNullException.
            if (string.IsNullOrEmpty(traceId)) throw new ArgumentNullException("traceId");

            foreach (ChannelData channelLink in this.iScopeConfiguration.ChannelLinkList)
            {
                // The counter is reset for each link and advanced for every slot, null slots
                // included, so it gives the slot's position for RemoveTraceData. Every link is
                // searched, so each trace with that Id is removed.
                Int32 counter = 0;
                foreach (TraceData trace in channelLink.Traces)
                {
                    if ((trace != null) && (trace.Id.Equals(traceId)))
                    {
                        channelLink.RemoveTraceData(counter);
                    }
                    counter++;
                }
            }
        }

        /// <summary>
        /// Changes the trace selection.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <param name="deviceName">Name of the device.</param>
        /// <param name="isSelected">if set to <c>true</c> [is selected].</param>
        public void ChangeTraceSelection(String path, String deviceName, Boolean isSelected)
        {
            // There is no break, so every link bound to the parameter is reported to the view.
            foreach (ChannelData channel in this.iScopeConfiguration.ChannelLinkList)
            {
                if (channel.ChannelParamInfo != null && channel.ChannelParamInfo.Path.Equals(path) && channel.ChannelParamInfo.DeviceName.Equals(deviceName))
                {
                    traceController.View.ChangeTraceSelection(channel.Id, isSelected);
                }
            }
        }

        /// <summary>
        /// Samplings the number of points changed.
        /// </summary>
        /// <param name="selectedNbOfPoints">The selected nb of points.</param>
        public void SetSamplingNbOfPoints(double selectedNbOfPoints)
        {
            // Only the value is stored. Unlike duration and rate, a change here neither refreshes
            // the trace view nor reconfigures the scope service.
            this.iScopeConfiguration.ActiveScope.Sampling.NbOfPoints = selectedNbOfPoints;
        }

        /// <summary>
        /// Samplings the duration changed.
        /// </summary>
        /// <param name="selectedDuration">The selected duration.</param>
        public void SetSamplingDuration(double selectedDuration)
        {
            // The value is stored first because SetTraceSampling and SetTraceConfigDescription
            // read it back from the configuration.
            this.iScopeConfiguration.ActiveScope.Sampling.Duration = selectedDuration;
            SetTraceSampling();
            SetTraceConfigDescription();
        }

        /// <summary>
        /// Samplings the rate changed.
        /// </summary>
        /// <param name="selectedSamplingRate">The selected sampling rate.</param>
        public void SetSamplingRate(double selectedSamplingRate)
        {
            this.iScopeConfiguration.ActiveScope.Sampling.Rate = selectedSamplingRate;
            SetTraceSampling();
            SetTraceConfigDescription();
        }

        private void SetTraceConfigDescription()
        {
            // Only acquired traces get the new description. ConfigureScopeService is called once
            // per acquired trace, and not at all when there is none.
            foreach (TraceData trace in this.iScopeConfiguration.TraceDataList)
            {
                if ((trace != null) && (trace.Type == TraceType.Acquired))
                {
                    // Duration and rate are joined by a dollar sign. For example, duration 500 and
                    // rate 20 give "500$20".
                    trace.ConfigDescription = string.Format("{0}${1}", this.iScopeConfiguration.ActiveScope.Sampling.Duration, this.iScopeConfiguration.ActiveScope.Sampling.Rate);
                    ConfigureScopeService();
                }
            }
        }

        /// <summary>
        /// A duration of -1 stands for no set duration and is replaced by 50 samples at the current
        /// rate. For example, rate 20 and duration -1 give 50 × 20 / 1000 = 1 for the fast scope.
        /// The slow scope with 180 window points gets a window of 20 / 1000 × 180 = 3.6, and its
        /// duration also becomes 3.6. With duration 500 instead, the slow scope gets window 3.6 and
        /// duration 0.5.
        /// </summary>
        private void SetTraceSampling()
        {
            Double duration;
            if (iScopeConfiguration.ActiveScope.Sampling.Duration == -1)
            {
                duration = 50 * iScopeConfiguration.ActiveScope.Sampling.Rate;
            }
            else
            {
                duration = iScopeConfiguration.ActiveScope.Sampling.Duration;
            }
            duration = duration / 1000;

            if (iScopeConfiguration.ActiveScopeType == ScopeType.FastScope)
            {
                traceController.View.SetTraceSampling(duration);
            }
            else
            {
                Double windowTime = (this.iScopeConfiguration.ActiveScope.Sampling.Rate / 1000) * windowPoints;
                Double durationTime;
                if (iScopeConfiguration.ActiveScope.Sampling.Duration == -1)
                {
                    durationTime = windowTime;
                }
                else
                {
                    durationTime = iScopeConfiguration.ActiveScope.Sampling.Duration / 1000;
                }

                traceController.View.SetTraceSamplingWindow(windowTime, durationTime);
            }
        }

        /// <summary>
        /// Samplings the level changed.
        /// </summary>
        /// <param name="selectedSamplingLevel">The selected sampling level.</param>
        public void SetSamplingLevel(String selectedSamplingLevel)
        {
            // The preset is passed on to the scope service at once. The trace view's sampling
            // window is not recomputed.
            this.iScopeConfiguration.ActiveScope.Sampling.PresetRate = selectedSamplingLevel;
            ConfigureScopeService();
        }

        /// <summary>
        /// Sets the trace display mode.
        /// </summary>
        /// <param name="selectedDisplayMode">The selected display mode.</param>
        public void SetTraceDisplayMode(TraceDisplayType selectedDisplayMode)
        {
            // Choosing the current mode does nothing, which avoids a full redraw.
            if (iScopeConfiguration.ActiveDisplayType == selectedDisplayMode)
                return;

            iScopeConfiguration.ActiveDisplayType = selectedDisplayMode;

            this.traceController.View.DisplayType = selectedDisplayMode;
            // The clear and the reload of all traces happen between BeginUpdate and EndUpdate.
            // AutoScale runs only once every trace is back.
            this.traceController.View.BeginUpdate();

            this.traceController.View.ClearDataPoints();

            // Each entry must be non-null, because Type is read without a check. Free traces are
            // skipped, so only imported and acquired traces are redrawn.
            foreach (TraceData trace in iScopeConfiguration.TraceDataList)
            {
                if (trace.Type != TraceType.Free)
                {
                    this.traceController.View.UpdateTraceData(trace.Id, trace.Data);
                }
            }

            this.traceController.View.EndUpdate();
            this.traceController.View.AutoScale();
        }

        /// <summary>
        /// Sets the channel color.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <param name="deviceName">Name of the device.</param>
        /// <param name="channelColor">Color of the channel.</param>
        public void SetChannelColor(String path, String deviceName, Color channelColor)
        {
            // The counter pairs the matching channel with its link in ChannelLinkList, whose Id
            // the view uses. Only the first matching channel is changed.
            Int32 channelCounter = 0;

            foreach (ChannelInfo channel in iScopeConfiguration.ActiveScope.Channels)
            {
                if (channel.ChannelParamInfo != null && channel.ChannelParamInfo.Path.Equals(path) && channel.ChannelParamInfo.DeviceName.Equals(deviceName))
                {
                    channel.ChannelParamInfo.ChannelColor = channelColor;
                    // The colour is written to the link's parameter too, so it is set even where
                    // the link holds a separate object from the channel.
                    this.iScopeConfiguration.ChannelLinkList[channelCounter].ChannelParamInfo.ChannelColor = channelColor;
                    this.traceController.View.ChangeTraceColor(this.iScopeConfiguration.ChannelLinkList[channelCounter].Id, channelColor);
                    break;
                }
                channelCounter++;
            }
        }

        /// <summary>
        /// Sets the channel color
        /// </summary>
        /// <param name="parameterInfo"></param>
        /// <param name="channelColor"></param>
        public void SetChannelColor(ChannelParameterInfo parameterInfo, Color channelColor)
        {
            // This overload sets the colour only on the channel's parameter before notifying the
            // view, and stops at the first match.
            Int32 channelCounter = 0;

            foreach (ChannelInfo channel in iScopeConfiguration.ActiveScope.Channels)
            {
                if (channel.ChannelParamInfo != null && channel.ChannelParamInfo.Path.Equals(parameterInfo.Path) && channel.ChannelParamInfo.DeviceName.Equals(parameterInfo.DeviceName))
                {
                    channel.ChannelParamInfo.ChannelColor = channelColor;
                    traceController.View.ChangeTraceColor(this.iScopeConfiguration.ChannelLinkList[channelCounter].Id, channelColor);
                    break;
                }
                channelCounter++;
            }
        }

        /// <summary>
        /// Sets the channel enable.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <param name="deviceName">Name of the device.</param>
        /// <param name="enabled">if set to <c>true</c> [enabled].</param>
        public void SetChannelEnable(String path, String deviceName, Boolean enabled)
        {
            Int32 channelCounter = 0;

            foreach (ChannelInfo channel in this.iScopeConfiguration.ActiveScope.Channels)
            {
                if (channel.ChannelParamInfo != null && channel.ChannelParamInfo.Path.Equals(path) && channel.ChannelParamInfo.DeviceName.Equals(deviceName))
                {
                    channel.ChannelParamInfo.ChannelEnabled = enabled;
                    this.iScopeConfiguration.ChannelLinkList[channelCounter].ChannelParamInfo.ChannelEnabled = enabled;
                    // The view shows or hides the trace according to the flag read back from the
                    // link that was just updated.
                    this.traceController.View.ShowTrace(this.iScopeConfiguration.ChannelLinkList[channelCounter].Id, this.iScopeConfiguration.ChannelLinkList[channelCounter].ChannelParamInfo.ChannelEnabled);
                    break;
                }
                channelCounter++;
            }
        }

        /// <summary>
        /// Gets the parameter.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <param name="deviceName">Name of the device.</param>
        /// <returns></returns>
        public ChannelParameterInfo GetParameter(String path, String deviceName)
        {
            // This returns the first channel bound to path and device name, or null when none is.
            foreach (ChannelInfo channel in this.iScopeConfiguration.ActiveScope.Channels)
            {
                if (channel.ChannelParamInfo != null && channel.ChannelParamInfo.Path.Equals(path) && channel.ChannelParamInfo.DeviceName.Equals(deviceName))
                {
                    return channel.ChannelParamInfo;
                }
            }
            return null;
        }

        /// <summary>
        /// Reloads the data.
        /// </summary>
        public void ReloadData()
        {
            // This repeats the load done in OnViewSet without invoking the base handler again.
            this.View.LoadData(channelData, this.iScopeConfiguration);
        }

        /// <summary>
        /// Adds the comment.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <param name="comment">The comment.</param>
        public void AddComment(ChannelParameterInfo parameter, string comment)
        {
            foreach (ChannelData channelLink in this.iScopeConfiguration.ChannelLinkList)
            {
                // A link whose parameter is null is skipped.
                if (channelLink.ChannelParamInfo != null && channelLink.ChannelParamInfo.Path.Equals(parameter.Path) && channelLink.ChannelParamInfo.DeviceName.Equals(parameter.DeviceName))
                {
                    // The comment goes to the link's currently active trace and only to the first
                    // matching link.
                    channelLink.ActiveTraceData.Comments = comment;
                    break;
                }
            }
        }

        public void AddComment(string traceId, string comment)
        {
            // The first trace with this Id gets the comment. Every entry must be non-null, because
            // Id is read without a check.
            foreach(TraceData trace in iScopeConfiguration.TraceDataList)
            {
                if(trace.Id.Equals(traceId))
                {
                    trace.Comments = comment;
                    break;
                }
            }
        }

        /// <summary>
        /// Gets the active trace of the channel linked to the parameter
        /// </summary>
        /// <param name="path">The parameter path</param>
        /// <param name="deviceName">The device name</param>
        /// <returns></returns>
        public TraceData GetTraceData(string path, string deviceName)
        {
            // This returns the active trace of the first link bound to the parameter, or null when
            // no link matches.
            foreach (ChannelData channel in iScopeConfiguration.ChannelLinkList)
            {
                if (channel != null)
                {
                    if (channel.ChannelParamInfo != null && channel.ChannelParamInfo.Path.Equals(path) && channel.ChannelParamInfo.DeviceName.Equals(deviceName))
                    {
                        return channel.ActiveTraceData;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Adds the data to the channels linked list
        /// </summary>
        /// <param name="channel"></param>
        public void AddChannelInfoToTrace(Architecture.ScopeModel.ChannelInfo channel)
        {
            // The counter advances once per channel on both branches, so it stays aligned with
            // ChannelLinkList even where channels are unbound.
            Int32 channelCounter = 0;
            foreach (ChannelInfo ch in this.iScopeConfiguration.ActiveScope.Channels)
            {
                if (ch.ChannelParamInfo == null)
                    channelCounter++;
                else
                {
                    // Matching uses the incoming channel's parameter, which must be non-null. The
                    // trace is then bound with this channel's own ChannelParamInfo.
                    if (ch.ChannelParamInfo.Path.Equals(channel.ChannelParamInfo.Path) && ch.ChannelParamInfo.DeviceName.Equals(channel.ChannelParamInfo.DeviceName))
                    {

                        // Add the parameter information to the active data if it is not an acquired Trace
                        iScopeConfiguration.ChannelLinkList[channelCounter].ActiveTrace = 1;
                        // The channel's own trace is checked, so a trace that it already holds is
                        // kept. The keep-trace checks below read TraceDataList by channel position,
                        // which is only correct when trace order follows channel order.
                        if (iScopeConfiguration.ChannelLinkList[channelCounter].ActiveTraceData?.Type != TraceType.Acquired)
                        {
                            // When slot 1 is filled here, it takes the next free trace from the
                            // pool together with the existing parameter.
                            iScopeConfiguration.ChannelLinkList[channelCounter].AddTraceData(1, ch.ChannelParamInfo, iScopeConfiguration.GetFreeTrace(), iScopeConfiguration);
                        }

                        // Add the parameter information to all other channels when keeptrace enable
                        if (iScopeConfiguration.Acquisition.KeepTrace)
                        {
                            if (iScopeConfiguration.TraceDataList[channelCounter].Type != TraceType.Acquired)
                            {
                                iScopeConfiguration.ChannelLinkList[channelCounter].AddTraceData(2, iScopeConfiguration.GetFreeTrace(), iScopeConfiguration);
                            }

                            if (iScopeConfiguration.TraceDataList[channelCounter].Type != TraceType.Acquired)
                            {
                                iScopeConfiguration.ChannelLinkList[channelCounter].AddTraceData(3, iScopeConfiguration.GetFreeTrace(), iScopeConfiguration);
                            }

                            if (iScopeConfiguration.TraceDataList[channelCounter].Type != TraceType.Acquired)
                            {
                                iScopeConfiguration.ChannelLinkList[channelCounter].AddTraceData(4, iScopeConfiguration.GetFreeTrace(), iScopeConfiguration);
                            }
                        }

                        // The link is added to the view and the service is reconfigured for every
                        // match, because the loop does not stop after the first one.
                        this.traceController.View.AddChannel(iScopeConfiguration.ChannelLinkList[channelCounter]);
                        ConfigureScopeService();
                    }
                    channelCounter++;
                }
            }
        }
    }
}
