/*
 * Serializes a node data tree depth first into nested DeviceGroupHierarchy and Group elements.
 * Each element gets the node's label id, its selected flag and its id attribute, then its
 * children, before the element is closed. BuildSelectedFactorySettingsXmlNode expects the
 * XmlWriter to be positioned already and calls itself for each child. The BuilSelectedOnly flag,
 * true by default, decides whether unselected nodes are left out.
 */
using System; 
using System.Collections.Generic; 
using System.Xml; 

using Tools.Xml; 

namespace GroupHierarchyTools.Tools 
{
    /// <summary> 
    /// xml writer to use in order to save a group hierarchy. 
    /// </summary> 
    public class GroupHierarchyXmlWriterDefault 
    {
        private const string _DeviceXmlNodeName = "DeviceGroupHierarchy"; 
        private const string _LabelXmlAttributeName = "label"; 
        private const string _SelectedXmlAttributeName = "selected"; 
        private const string _VersionXmlAttributeName = "version"; 
        private const string _CurrentXmlVersion = "1.0.0.0"; 
        private const string _DeviceIdXmlAttributeName = "deviceId"; 
        private const string _GroupXmlNodeName = "Group"; 
        private const string _GroupIdXmlAttributeName = "groupId"; 
        #region Attributes 
        /// <summary>
        /// When true, an unselected node is left out together with its whole subtree, even any
        /// children that are selected.
        /// </summary>
        private bool builSelectedOnly = true;
        #endregion 

        #region properties 
        public bool BuilSelectedOnly { 
            get { return builSelectedOnly; } 
            set { builSelectedOnly = value; } 
        }
        #endregion properties 

        #region methods 
        /// <summary> 
        /// this method build an xml node with all structure of the hierarchy. 
        /// </summary> 
        /// <param name="xmlWriter"> an XmlWriter already on the right place. </param> 
        /// <param name="hierarchyNodeData"> the hierarchyNodeData to build. </param> 
        public void BuildSelectedFactorySettingsXmlNode(XmlWriter xmlWriter, IHierarchyNodeData hierarchyNodeData) {
            // Node types other than Device and Group write nothing. A Device node must implement
            // IDeviceNodeData and a Group node IGroupNodeData, or the casts below throw
            // InvalidCastException.
            switch (hierarchyNodeData.NodeType) {
                case HierarchyNodeType.Device:
                    if (!builSelectedOnly || hierarchyNodeData.IsSelected) {
                        xmlWriter.WriteStartElement(_DeviceXmlNodeName); _WriteCommonGroupHierarchyXmlNodeAttributes(xmlWriter, hierarchyNodeData);
                        xmlWriter.WriteAttributeString(_DeviceIdXmlAttributeName,
                            ((IDeviceNodeData)hierarchyNodeData).DeviceId);
                        // Only device elements carry the version attribute; group elements have
                        // none.
                        xmlWriter.WriteAttributeString(_VersionXmlAttributeName, _CurrentXmlVersion); 
                        IList<IHierarchyNodeData> childs = hierarchyNodeData.Childs;
                        int iMax = childs.Count;
                        for (int i = 0; i < iMax; i++) {
                            BuildSelectedFactorySettingsXmlNode(xmlWriter, childs[i]);
                        }
                        xmlWriter.WriteEndElement(); 
                    }
                    break;
                case HierarchyNodeType.Group:
                    if (!builSelectedOnly || hierarchyNodeData.IsSelected) {
                        xmlWriter.WriteStartElement(_GroupXmlNodeName); _WriteCommonGroupHierarchyXmlNodeAttributes(xmlWriter, hierarchyNodeData);
                        xmlWriter.WriteAttributeString(_GroupIdXmlAttributeName, ((IGroupNodeData)hierarchyNodeData).GroupId); 
                        IList<IHierarchyNodeData> childs = hierarchyNodeData.Childs;
                        int iMax = childs.Count;
                        for (int i = 0; i < iMax; i++) {
                            BuildSelectedFactorySettingsXmlNode(xmlWriter, childs[i]);
                        }
                        xmlWriter.WriteEndElement(); }
                    break;
            }
        }

        private static void _WriteCommonGroupHierarchyXmlNodeAttributes(XmlWriter xmlWriter, IHierarchyNodeData hierarchyNodeData) {
            xmlWriter.WriteAttributeString(_LabelXmlAttributeName, hierarchyNodeData.MyLabel);
            // bool.ToString gives "True" or "False", lowered here to "true" or "false"; the
            // reader's bool.TryParse accepts either case.
            xmlWriter.WriteAttributeString(_SelectedXmlAttributeName, hierarchyNodeData.IsSelected.ToString().ToLower());
        }
        #endregion methods 
    }
}
