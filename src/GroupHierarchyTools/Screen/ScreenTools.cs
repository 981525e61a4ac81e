/*
 * Turns a serialized group and device hierarchy into a WinForms TreeNode tree, keeps the tree's
 * check boxes and the node data selection in step, and turns the tree back into XML.
 * BuildHierarchyTreeNode runs a device reader whose nested readers create one node data object per
 * element. Each object is linked to its TreeNode through Tag, and AddChild attaches child
 * TreeNodes as the readers finish their elements. Check box changes made by the user reach the
 * node data through the AfterCheck handler that InitializeTreeView hooks up. GetHierarchyXml hands
 * the root node data to the shared XML writer, and DestroyHierarchyTreeNode removes label
 * subscriptions and detaches the tree. The provider source must be set before building, because
 * the reading context copies it when the reader is created.
 */
using System; 
using System.Collections.Generic; 
using System.Text; 
using System.Windows.Forms; 
using System.Xml; 

using GroupHierarchyTools.Tools; 
using Tools.Xml; 

namespace GroupHierarchyTools.Screen 
{
    /// <summary> 
    /// this class is a tools designed to help the MMI to display a hierarchy of group and device. 
    /// </summary> 
    public class ScreenTools 
    {
        /// <summary>
        /// This is only the starting capacity of the StringBuilder in GetHierarchyXml; longer
        /// output still grows past it.
        /// </summary>
        private const int _HierarchyStringDefaultLength = 4096; 

        /// <summary> the current version of the hierarchy xml format. </summary> 
        public const string _CurrentXmlVersion = "1.0.0.0"; 
        public const string _DeviceXmlNodeName = "DeviceGroupHierarchy"; 
        public const string _GroupXmlNodeName = "Group"; 
        public const string _GroupIdXmlAttributeName = "groupId"; 
        public const string _VersionXmlAttributeName = "version"; 
        public const string _LabelXmlAttributeName = "label"; 
        public const string _SelectedXmlAttributeName = "selected"; 
        #region Constants 
        protected const string _FunctionNameBuildFactorySettingsTreeView = "BuildFactorySettingsTreeView"; 
        // error messages 
        protected const string _ErrorMsgNoFactorySettingsHierarchyToDisplay = "{0}-{1} : no factory settings hierarchy " + 
            "to display."; 
        #endregion Constants 

        #region Attributes 
        /// <summary>
        /// One writer instance serves every GetHierarchyXml call, so its selected-only flag is
        /// overwritten on each call and keeps the last value.
        /// </summary>
        private readonly GroupHierarchyXmlWriterDefault hierarchyXmlWriter = new GroupHierarchyXmlWriterDefault(); 
        private IHierarchyDeviceDataProvidersProvider hierarchyDeviceDataProvidersProvider; 
        #endregion Attributes 

        #region properties 
        /// <summary>
        /// CreateDeviceXmlReader copies this value into each new reading context, and
        /// DestroyHierarchyNode reads it at release time. When it is null, labels show their raw
        /// ids and no label subscriptions are made or removed.
        /// </summary>
        public IHierarchyDeviceDataProvidersProvider HierarchyDeviceDataProvidersProvider { 
            get { return hierarchyDeviceDataProvidersProvider; } 
            set { hierarchyDeviceDataProvidersProvider = value; } 
        }
        #endregion properties 

        #region methods 
        public void InitializeTreeView(TreeView treeView) {
            if (treeView != null) {
                // The handler is static, so the same handler serves every tree view passed in.
                treeView.AfterCheck += new TreeViewEventHandler(_HierarchyTreeViewItemChecked);
            }
        }
        public void ReleaseTreeView(TreeView treeView) {
            if (treeView != null) {
                // Removal works with a new delegate instance because delegates to the same static
                // method compare equal. Without this call the tree view keeps routing check
                // changes to the handler.
                treeView.AfterCheck -= new TreeViewEventHandler(_HierarchyTreeViewItemChecked);
            }
        }
        /// <summary>
        /// this method build a tree of node from a serialized tree.
        /// </summary>
        /// <param name="groupHierarchy">the serialized tree of group.</param>
        /// <returns>the constructed tree.</returns>
        public TreeNode BuildHierarchyTreeNode(string groupHierarchy) {
            TreeNode result = null;
            // Null or empty input returns null without creating any reader.
            if (!string.IsNullOrEmpty(groupHierarchy)) {
                XmlReader factorySettingsReader =
                    global::Tools.Xml.Reading.CreateXmlReader(groupHierarchy, true, true, null);
                // Moves the XmlReader to the first DeviceGroupHierarchy element, so the device
                // reader starts on the root element and any content before it is skipped.
                factorySettingsReader.ReadToFollowing(_DeviceXmlNodeName);

                CustomNodeReader factorySettingsXmlReader = CreateDeviceXmlReader();
                // Registers the readers for nested Device and Group elements, so it must run
                // before Read.
                factorySettingsXmlReader.Initialize();
                // Read returns the object produced by the root reader's EndRead, which is the
                // DeviceHierarchyNodeData for the root element. Its TreeNode already holds the
                // whole subtree, because each AddChild appended the child's TreeNode under its
                // parent's.
                HierarchyTreeViewNodeData factorySettings = (HierarchyTreeViewNodeData)
                    factorySettingsXmlReader.Read(factorySettingsReader);
                result = factorySettings.TreeViewNode;

                factorySettingsXmlReader.Release();
            }
            return result;
        }

        /// <summary>
        /// Each build gets a new context, and so an empty device id stack. The context captures the
        /// provider value current at this moment.
        /// </summary>
        protected virtual CustomNodeReader CreateDeviceXmlReader() {
            ScreenToolsHierarchyXmlReaderContextBase loadingContext =
                new ScreenToolsHierarchyXmlReaderContextBase(hierarchyDeviceDataProvidersProvider);

            // The root reader is a device reader, so the top element is always read as a device.
            return new ScreenToolsDeviceHierarchyXmlReaderDefault(loadingContext);
        }
        
        /// <summary> 
        /// this method relase all ressources used by the tree nodes. 
        /// </summary> 
        /// <param name="hierarchyTreeNode"> the node to release. </param> 
        public void DestroyHierarchyTreeNode(TreeNode hierarchyTreeNode) {
            // Only nodes whose Tag holds the nested HierarchyNodeDataBase type are released. A
            // null node, or a root already destroyed and so with a cleared Tag, is ignored.
            if (hierarchyTreeNode != null && hierarchyTreeNode.Tag is HierarchyNodeDataBase) {
                DestroyHierarchyNode((HierarchyNodeDataBase)hierarchyTreeNode.Tag);
            }
        }

        protected virtual void DestroyHierarchyNode(HierarchyNodeDataBase hierarchyNode) {
            // Clearing Tag first unlinks the TreeNode from its node data, so a second
            // DestroyHierarchyTreeNode on the same root does nothing.
            hierarchyNode.TreeViewNode.Tag = null;

            //unsubscribe from label change notification
            if (hierarchyDeviceDataProvidersProvider != null) {
                // For group nodes DeviceId is the enclosing device's id, which the group readers
                // stored, so this finds the same provider that ReadRoot used to subscribe.
                IHierarchyDeviceDataProvider deviceDataProvider = hierarchyDeviceDataProvidersProvider.GetDeviceDataProvider(hierarchyNode.DeviceId);
                // continue only if deviceDataProvider is not null and subscribe for label change
                if (deviceDataProvider != null && hierarchyNode.HasSubscribeToLabelChange) {
                    // HasSubscribeToLabelChange is true only when ReadRoot found a translation and
                    // subscribed, so untranslated labels are not unsubscribed. Resetting the flag
                    // prevents a second unsubscribe.
                    deviceDataProvider.UnSubscribeToLabelValueChanged(hierarchyNode.LabelId,
                        new HierarchyLabelValueChangedDelegate(hierarchyNode.LabelChangedHandler));
                    hierarchyNode.HasSubscribeToLabelChange = false;
                }
            }


            // destroy childs 
            IList<IHierarchyNodeData> childs = hierarchyNode.Childs;
            // Each child is released depth first before RemoveChilds below clears this level. The
            // count is read once, and this list stays unchanged during the loop, because a child's
            // release only empties the child's own list and touches this node's selected set.
            int childrenCount = childs.Count;
            for (int iChild = 0; iChild < childrenCount; iChild++) {
                DestroyHierarchyNode((HierarchyNodeDataBase)childs[iChild]);
            }
            // RemoveChild takes each child's TreeNode out of this node's Nodes, clears the child's
            // Parent and drops it from the selected set. Removing the last selected child also
            // unchecks this node, and the change can pass up to its parent.
            hierarchyNode.RemoveChilds();
        }

        /// <summary>
        /// this method allow to retreive the information of the tree node to fill a txt file to write.
        /// </summary>
        /// <param name="hierarchyTreeNode">the node from wich information must be retreived.</param>
        /// <param name="buildSelectedOnly">true to write only the selected nodes.</param>
        /// <returns>the constructed string representing the tree.</returns>
        public string GetHierarchyXml(TreeNode hierarchyTreeNode, bool buildSelectedOnly) {
            string result = null;
            // Returns null for a null node, for a Tag that is not a HierarchyTreeViewNodeData, or
            // when the writer emitted nothing.
            if (hierarchyTreeNode != null) {
                // This is set before writing because the shared writer checks it at every node to
                // decide whether unselected nodes and their subtrees are skipped.
                hierarchyXmlWriter.BuilSelectedOnly = buildSelectedOnly;
                if (hierarchyTreeNode.Tag != null &&
                    hierarchyTreeNode.Tag is HierarchyTreeViewNodeData) {
                    StringBuilder sb = new StringBuilder(_HierarchyStringDefaultLength);
                    XmlWriter xmlWriter = Writing.CreateXmlWriter(true, true, sb);
                    xmlWriter.WriteStartDocument();
                    // Writes the root element, and recursively every child element that passes the
                    // selected-only test.
                    hierarchyXmlWriter.BuildSelectedFactorySettingsXmlNode(xmlWriter, 
                        (HierarchyTreeViewNodeData)hierarchyTreeNode.Tag);

                    // verify if document has been written           
                    WriteState writeState = xmlWriter.WriteState;
                    // After WriteStartDocument the state stays Prolog until an element is written.
                    // With selected-only on and an unselected root, nothing is written, so null is
                    // returned instead of a document with no root element.
                    if (writeState != WriteState.Prolog) {
                        xmlWriter.WriteEndDocument();
                        xmlWriter.Flush();
                        xmlWriter.Close();
                        // The string is taken only after Flush and Close, so all buffered output
                        // is in the StringBuilder.
                        result = sb.ToString();
                    } else {
                        // nothing was written 
                        xmlWriter.Close();
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Changes to Checked made in code, such as those HierarchyTreeViewNodeData makes while
        /// selection propagates, raise AfterCheck with TreeViewAction.Unknown. Skipping them here
        /// means only user mouse or keyboard actions change the node data, and propagation does not
        /// trigger itself again.
        /// </summary>
        public static void _HierarchyTreeViewItemChecked(
            object sender, TreeViewEventArgs eventDatas) {
            //was this a mouse or keyboard action?
            if (eventDatas.Action != TreeViewAction.Unknown)
            {                
                TreeNode node = eventDatas.Node;
                // The Tag holds the node data set by the HierarchyTreeViewNodeData constructor,
                // and the cast expects every checked node to carry one.
                HierarchyTreeViewNodeData nodeData = (HierarchyTreeViewNodeData)node.Tag;
                // Setting IsSelected passes the same state down to every descendant and makes each
                // ancestor selected while it has at least one selected child. For example,
                // checking one leaf under an unchecked group checks the group too, and unchecking
                // the group's last checked child unchecks the group.
                nodeData.IsSelected = node.Checked;
            }
        }
        #endregion methods 

        #region inner class definitions 
        /// <summary>
        /// this class is a node data for a base hierarchy node.
        /// </summary>
        public class HierarchyNodeDataBase : HierarchyTreeViewNodeData, IDeviceNodeData {
            #region Attributes 
            /// <summary>
            /// This is the device the node belongs to; for group nodes it is the enclosing device's
            /// id. It is used to find the label provider on release.
            /// </summary>
            private readonly string deviceId; 
            /// <summary>
            /// The raw label id read from the XML, kept as the key for unsubscribing from label
            /// changes.
            /// </summary>
            private readonly string labelId; 
            private bool hasSubscribeToLabelChange; 
            #endregion Attributes 

            #region constructors 
            /// <summary>
            /// constructor from XML node.
            /// </summary>
            /// <param name="nodeType">the hierarchy node type.</param>
            /// <param name="myTreeNode">node on which this object is synchronized.</param>
            /// <param name="myDeviceId">device associed to the point.</param>
            /// <param name="myLabelId">the label id to retreive.</param>
            public HierarchyNodeDataBase(HierarchyNodeType nodeType, TreeNode myTreeNode,
                string myDeviceId, string myLabelId) : base(nodeType, myTreeNode) {
                deviceId = myDeviceId;
                labelId = myLabelId;
            }
            #endregion constructors 

            #region properties 
            /// <summary>
            /// this property is the id of the attribute on which the operation works.
            /// </summary>
            public string LabelId {
                get { return labelId; }
            }
            /// <summary> 
            /// this property give information about a subscribe to label change. 
            /// </summary> 
            public bool HasSubscribeToLabelChange {
                get { return hasSubscribeToLabelChange; }
                set { hasSubscribeToLabelChange = value; }
            }

            public string DeviceId {
                get { return deviceId; }
            }
            #endregion properties 

            #region methods 
            /// <summary>
            /// The provider calls this when a subscribed label value changes. Only the new value is
            /// used, replacing the TreeNode text; the device and label ids are ignored.
            /// </summary>
            public void LabelChangedHandler(string theDeviceId, string theLabelId, string theLabelValue) {
                TreeViewNode.Text = theLabelValue;
            }
            #endregion methods 
        }

        /// <summary>
        /// this class is a node data for a device node.
        /// </summary>
        public class DeviceHierarchyNodeData : HierarchyNodeDataBase {
            #region Constructors 
            /// <summary>
            /// constructor from XML node.
            /// </summary>
            /// <param name="myTreeNode">node on which this object is synchronized.</param>
            /// <param name="myDeviceId">device associed to the point.</param>
            /// <param name="myLabelId">the label id to retreive.</param>
            public DeviceHierarchyNodeData(TreeNode myTreeNode, string myDeviceId, string myLabelId) :
                base(HierarchyNodeType.Device, myTreeNode, myDeviceId, myLabelId) {
            }
            #endregion Constructors 
        }

        /// <summary>
        /// this class is a node data for a group node.
        /// </summary>
        public class GroupHierarchyNodeData : HierarchyNodeDataBase, IGroupNodeData {
            #region Attributes 
            /// <summary> id node attribut. </summary>
            private string groupId; 
            #endregion Attributes 

            #region constructors 
            /// <summary>
            /// constructor from XML node.
            /// </summary>
            /// <param name="myTreeNode">node on which this object is synchronized.</param>
            /// <param name="myDeviceId">device associed to the point.</param>
            /// <param name="myGroupId">id of the hierarchy group.</param>
            /// <param name="myLabelId">the label id to retreive.</param>
            public GroupHierarchyNodeData(TreeNode myTreeNode, string myDeviceId, 
                string myGroupId, string myLabelId) : 
                base(HierarchyNodeType.Group, myTreeNode, myDeviceId, myLabelId) {
                
                groupId = myGroupId;
            }
            #endregion constructors 

            #region properties 
            public string GroupId { 
                get { return groupId; } 
            }
            #endregion properties 
        }

        protected class ScreenToolsHierarchyXmlReaderContextBase : HierarchyXmlReaderContextBase {
            private readonly IHierarchyDeviceDataProvidersProvider hierarchyDeviceDataProvidersProvider; 
            /// <summary>
            /// Holds the ids of the device elements open while reading. The top is the innermost
            /// device, which group readers take as their owning device.
            /// </summary>
            private readonly Stack<string> deviceIds = new Stack<string>(); 
            public ScreenToolsHierarchyXmlReaderContextBase(IHierarchyDeviceDataProvidersProvider myHierarchyDeviceDataProvidersProvider) {
                hierarchyDeviceDataProvidersProvider = myHierarchyDeviceDataProvidersProvider;
            }

            public IHierarchyDeviceDataProvidersProvider HierarchyDeviceDataProvidersProvider { 
                get { return hierarchyDeviceDataProvidersProvider; } 
            }

            public void SetCurrentDeviceId(string deviceId) {
                // The device reader pushes here in ReadRoot, and each push must be matched by
                // RemoveCurrentDeviceId in that reader's EndRead.
                deviceIds.Push(deviceId);
            }

            public void RemoveCurrentDeviceId() {
                deviceIds.Pop();
            }

            public string CurrentDeviceId {
                // Peek throws InvalidOperationException on an empty stack, so this is only valid
                // while a device element is open.
                get { return deviceIds.Peek(); }
            }
        }

        protected abstract class ScreenToolsDeviceHierarchyXmlReaderBase
            <DeviceNodeDataType, ReaderContextType> :
            DeviceHierarchyXmlReaderBase<ReaderContextType>
            where DeviceNodeDataType : DeviceHierarchyNodeData
            where ReaderContextType : ScreenToolsHierarchyXmlReaderContextBase {

            private TreeNode treeViewNode; 
            private String labelText; 
            private DeviceNodeDataType hierarchyNodeData = default(DeviceNodeDataType);

            protected ScreenToolsDeviceHierarchyXmlReaderBase(ReaderContextType myContext) : base(myContext) {
                HasChilds = true;
            }
            
            protected TreeNode TreeViewNode { 
                get { return treeViewNode; } 
                set { treeViewNode = value; } 
            }

            protected DeviceNodeDataType HierarchyNodeData { 
                get { return hierarchyNodeData; } 
                set { hierarchyNodeData = value; } 
            }
            
            protected string MyLabelText { 
                get { return labelText; } 
            }
            /// <summary>
            /// Runs once per Device element. It reads the common attributes through base.ReadRoot,
            /// pushes DeviceId so nested groups see this device as current until EndRead, then
            /// builds the TreeNode and node data and subscribes to label changes when a translation
            /// exists.
            /// </summary>
            protected override void ReadRoot() {
                base.ReadRoot();
                
                // find controler for label id 
                IHierarchyDeviceDataProvider deviceDataProvider = null;
                // When there is no provider source, or it has no provider for this device, the raw
                // label id is shown and no subscription is made.
                if (Context.HierarchyDeviceDataProvidersProvider != null) {
                    deviceDataProvider = Context.HierarchyDeviceDataProvidersProvider.GetDeviceDataProvider(DeviceId);
                }

                // initialize context device id
                Context.SetCurrentDeviceId(DeviceId);

                string translatedLabel = null;
                // read text of the node
                if (deviceDataProvider != null) {
                    // translate label
                    translatedLabel = deviceDataProvider.GetLabel(MyLabel);
                } 

                // A null or empty translation counts as missing. For example, if GetLabel returns
                // "" for label id "L1", the node shows "L1" and no subscription is made.
                bool labelHasTranslation = !string.IsNullOrEmpty(translatedLabel);
                if (!labelHasTranslation) {
                    // either no provider or 
                    // label can not be translated
                    labelText = MyLabel;
                } else {
                    labelText = translatedLabel;
                }
                // create node for serialized node
                treeViewNode = new TreeNode(labelText);
                // Checked comes from the XML selected attribute. CreateDeviceNodeData then links
                // this TreeNode to the new node data through the HierarchyTreeViewNodeData
                // constructor.
                treeViewNode.Checked = IsSelected;

                hierarchyNodeData = CreateDeviceNodeData();
                // This keeps the node data's own flag in step with Checked. The node has no
                // children yet, so nothing passes down at this point.
                hierarchyNodeData.IsSelected = IsSelected;

                // subscribe to label change notification 
                if (deviceDataProvider != null && labelHasTranslation) {
                    // The subscription is recorded on the node data, so DestroyHierarchyNode
                    // removes exactly the subscriptions made here.
                    deviceDataProvider.SubscribeToLabelValueChanged(MyLabel,
                        new HierarchyLabelValueChangedDelegate(hierarchyNodeData.LabelChangedHandler));
                    hierarchyNodeData.HasSubscribeToLabelChange = true;
                }
            }

            /// <summary>
            /// Implementations build the node data from TreeViewNode, so ReadRoot sets that field
            /// before calling this.
            /// </summary>
            protected abstract DeviceNodeDataType CreateDeviceNodeData();

            protected override void ChildEndRead(CustomNodeReader.IReaderProvider readerProvider, 
                object childEndReadData) {

                // childEndReadData is what the child reader's EndRead returned. AddChild appends
                // the child's TreeNode under this one and re-evaluates selection, so after all
                // children are added, a node with children ends selected only if at least one
                // child is selected. For example, a device read with selected="true" whose only
                // child has selected="false" ends unselected and unchecked.
                hierarchyNodeData.AddChild((HierarchyTreeViewNodeData) childEndReadData);
            }

            protected override object EndRead() {
                // Pops the id pushed in ReadRoot, so the enclosing device becomes current again
                // for later sibling elements.
                Context.RemoveCurrentDeviceId();
                return hierarchyNodeData;
            }
        }

        protected class ScreenToolsDeviceHierarchyXmlReaderDefault :
            ScreenToolsDeviceHierarchyXmlReaderBase<DeviceHierarchyNodeData, ScreenToolsHierarchyXmlReaderContextBase> {
            public ScreenToolsDeviceHierarchyXmlReaderDefault(ScreenToolsHierarchyXmlReaderContextBase myContext) : 
                base(myContext) {
            }

            #region Methods 
            /// <summary>
            /// Registers a reader provider for nested Device elements and one for nested Group
            /// elements, so a device element can contain both.
            /// </summary>
            public override void Initialize() {
                DeviceHierarchyXmlReaderProvider deviceHierarchyXmlReaderProvider =
                    new DeviceHierarchyXmlReaderProvider(Context);
                deviceHierarchyXmlReaderProvider.NodeName = _DeviceXmlNodeName;
                deviceHierarchyXmlReaderProvider.MustCheckNodeName = true;
                RegisterChildReader(deviceHierarchyXmlReaderProvider);

                ScreenToolsGroupHierarchyXmlReaderDefault.GroupHierarchyXmlReaderProvider
                    groupHierarchyXmlReaderProvider =
                    new ScreenToolsGroupHierarchyXmlReaderDefault.GroupHierarchyXmlReaderProvider(Context);
                groupHierarchyXmlReaderProvider.NodeName = _GroupXmlNodeName;
                groupHierarchyXmlReaderProvider.MustCheckNodeName = true;
                RegisterChildReader(groupHierarchyXmlReaderProvider);
            }

            protected override DeviceHierarchyNodeData CreateDeviceNodeData() {
                // The raw label id is passed as LabelId, the key later used to unsubscribe.
                DeviceHierarchyNodeData result =
                    new DeviceHierarchyNodeData(TreeViewNode, DeviceId, MyLabel);
                // MyLabel keeps the raw label id, so saving writes the id, not the translation.
                result.MyLabel = MyLabel;
                return result;
            }

            public class DeviceHierarchyXmlReaderProvider : ContextualDynamicReaderProviderBase<
                ScreenToolsHierarchyXmlReaderContextBase> {
                public DeviceHierarchyXmlReaderProvider(ScreenToolsHierarchyXmlReaderContextBase loadingContext) :
                    base(loadingContext) {
                    AllowPersistentReader = true;
                }

                protected override CustomNodeReader CreateReader() {
                    // Each created device reader shares this provider's context, and so the same
                    // device id stack.
                    return new ScreenToolsDeviceHierarchyXmlReaderDefault(ReaderContext);
                }
            }
            #endregion Methods 
        }

        protected abstract class ScreenToolsGroupHierarchyXmlReaderBase
            <GroupNodeDataType, ReaderContextType> :
            GroupHierarchyXmlReaderBase<ReaderContextType>
            where GroupNodeDataType : GroupHierarchyNodeData
            where ReaderContextType : ScreenToolsHierarchyXmlReaderContextBase {

            protected const string _ErrorMsgCanNotFindLabel = "{0}-{1} : can not find the label for the label id " +
                "\"{2}\".";

            private TreeNode treeViewNode;
            private String labelText;
            private GroupNodeDataType hierarchyNodeData = default(GroupNodeDataType);

            protected ScreenToolsGroupHierarchyXmlReaderBase(ReaderContextType myContext) : base(myContext) {
                HasChilds = true;
            }

            protected TreeNode TreeViewNode {
                get { return treeViewNode; }
                set { treeViewNode = value; }
            }

            protected GroupNodeDataType HierarchyNodeData {
                get { return hierarchyNodeData; }
                set { hierarchyNodeData = value; }
            }

            protected string MyLabelText {
                get { return labelText; }
            }
            /// <summary>
            /// Follows the same steps as the device reader, except that the provider is looked up
            /// with the enclosing device id from the context and nothing is pushed on the device id
            /// stack.
            /// </summary>
            protected override void ReadRoot() {
                base.ReadRoot();

                // find controler for label id 
                IHierarchyDeviceDataProvider deviceDataProvider = null;
                if (Context.HierarchyDeviceDataProvidersProvider != null) {
                    deviceDataProvider = Context.HierarchyDeviceDataProvidersProvider.GetDeviceDataProvider(Context.CurrentDeviceId);
                }

                string translatedLabel = null;
                // read text of the node
                if (deviceDataProvider != null) {
                    // translate label
                    translatedLabel = deviceDataProvider.GetLabel(MyLabel);
                } 

                bool labelHasTranslation = !string.IsNullOrEmpty(translatedLabel);
                if (!labelHasTranslation) {
                    // either no provider or 
                    // label can not be translated
                    labelText = MyLabel;
                } else {
                    labelText = translatedLabel;
                }
                // create node for serialized node
                treeViewNode = new TreeNode(labelText);
                treeViewNode.Checked = IsSelected;

                // CreateGroupNodeData reads TreeViewNode, so the TreeNode must be created above
                // first.
                hierarchyNodeData = CreateGroupNodeData();
                hierarchyNodeData.IsSelected = IsSelected;

                // subscribe to label change notification 
                if (deviceDataProvider != null && labelHasTranslation) {
                    deviceDataProvider.SubscribeToLabelValueChanged(MyLabel,
                        new HierarchyLabelValueChangedDelegate(hierarchyNodeData.LabelChangedHandler));
                    hierarchyNodeData.HasSubscribeToLabelChange = true;
                }
            }

            protected abstract GroupNodeDataType CreateGroupNodeData();

            protected override void ChildEndRead(
                CustomNodeReader.IReaderProvider readerProvider, object childEndReadData) {

                // Children are added the same way as under a device, so after reading, a group's
                // selection also follows its children.
                hierarchyNodeData.AddChild((HierarchyTreeViewNodeData) childEndReadData);
            }

            protected override object EndRead() {
                // Nothing is popped here, because group readers never push onto the device id
                // stack.
                return hierarchyNodeData;
            }
        }

        protected class ScreenToolsGroupHierarchyXmlReaderDefault :
            ScreenToolsGroupHierarchyXmlReaderBase<GroupHierarchyNodeData, ScreenToolsHierarchyXmlReaderContextBase> {
            public ScreenToolsGroupHierarchyXmlReaderDefault(ScreenToolsHierarchyXmlReaderContextBase myContext) :
                base(myContext) {
            }

            #region Methods 
            /// <summary>
            /// Only a Group child reader is registered, so within a group only nested Group
            /// elements get a reader here.
            /// </summary>
            public override void Initialize() {
                GroupHierarchyXmlReaderProvider groupHierarchyXmlReaderProvider =
                    new GroupHierarchyXmlReaderProvider(Context);
                groupHierarchyXmlReaderProvider.NodeName = _GroupXmlNodeName;
                groupHierarchyXmlReaderProvider.MustCheckNodeName = true;
                RegisterChildReader(groupHierarchyXmlReaderProvider);
            }

            protected override GroupHierarchyNodeData CreateGroupNodeData() {
                GroupHierarchyNodeData result =
                    new GroupHierarchyNodeData(TreeViewNode, Context.CurrentDeviceId, GroupId, MyLabel);
                // As with devices, the raw label id is kept for saving.
                result.MyLabel = MyLabel;

                return result;
            }

            public class GroupHierarchyXmlReaderProvider : ContextualDynamicReaderProviderBase<
                ScreenToolsHierarchyXmlReaderContextBase> {
                public GroupHierarchyXmlReaderProvider(ScreenToolsHierarchyXmlReaderContextBase loadingContext) :
                    base(loadingContext) {

                    AllowPersistentReader = true;
                }

                protected override CustomNodeReader CreateReader() {
                    // Each created group reader shares this provider's context, and so the same
                    // device id stack.
                    return new ScreenToolsGroupHierarchyXmlReaderDefault(ReaderContext);
                }
            }
            #endregion Methods 
        }
        #endregion inner class definitions 
    }
}
