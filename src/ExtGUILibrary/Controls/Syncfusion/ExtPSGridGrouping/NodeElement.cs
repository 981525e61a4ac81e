/*
 * Wraps a parameter element, either a group or a configuration, as a grouping-grid node tied to a
 * DataRow. The constructor looks up the group bar setting for the node's type and resolves the
 * name, hide-status and style elements from it. It then writes the name into the row and
 * subscribes to change events. Group events and hide-status changes are relayed through this
 * class's own events, so the grid reacts without touching the element directly. Release detaches
 * those subscriptions, and the finalizer also calls it.
 */
using System;
using System.Windows.Forms;
using Syncfusion.Grouping;
using System.Collections.Generic;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using System.Data;
using ExtGUILibrary.Common;
using ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.Dictionaries;
using ParametersManager.Valorizations.Configurations;

namespace ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping
{
    internal sealed class NodeElement
    {
        /// <summary>
        /// Relayed events carry the element as IElement; the group handlers below pass on the group
        /// they received.
        /// </summary>
        public delegate void NodeParameterAdded(IElement node, IParameter parameter);
        public delegate void NodeParameterRemoved(IElement node, IParameter parameter);
        public delegate void NodeSubNodeAdded(IElement node, IElement subNode);
        public delegate void NodeSubNodeRemoved(IElement node, IElement subNode);
        public delegate void NodeCleared(IElement node);
        public delegate void NodeHideStatusChanged(IElement node, IAttribute hiddenStatus);

        public event NodeParameterAdded OnNodeParameterAdded;
        public event NodeParameterRemoved OnNodeParameterRemoved;
        public event NodeSubNodeAdded OnNodeSubNodeAdded;
        public event NodeSubNodeRemoved OnNodeSubNodeRemoved;
        public event NodeCleared OnNodeCleared;
        public event NodeHideStatusChanged OnNodeHideStatusChanged;

        private DataRow m_dataRow;
        private IElement m_elemNode;
        private string m_strId = string.Empty;
        private string m_strName = string.Empty;
        private IExtendedAttribute m_nameAttribute;
        private IAttribute m_hideNodeAttribute;
        private IExtendedAttribute m_nodeTypeAttribute;
        private IAttribute m_styleElement;

        /// <summary>
        /// Maps style element values to style definitions; it is set only when a group bar setting
        /// exists for this node's type, and stays null otherwise.
        /// </summary>
        private Dictionary<string, StyleDefinitionSetting> m_ElementValueStyleDict;

        public NodeElement(DataRow dataRow, IElement elemNode, string nodeId, GroupBarDictionary groupBarSettingDict)
            : this(dataRow, elemNode, nodeId, groupBarSettingDict, null)
        {
        }

        /// <summary>
        /// When nodeLabel is given, it takes precedence over the setting's linked attribute as the
        /// source of the node name. The shorter overload passes null, so the linked attribute is
        /// used.
        /// </summary>
        public NodeElement(DataRow dataRow, IElement elemNode, string nodeId, GroupBarDictionary groupBarSettingDict, 
                           IExtendedAttribute nodeLabel)
        {
            m_dataRow     = dataRow;
            m_elemNode    = elemNode;
            m_strId       = nodeId;
            if (elemNode != null)
            {
                m_strName = elemNode.Id;
            }
            m_nameAttribute = nodeLabel;

            const string HideGroupStatus = "HideGroupStatus";

            // Reading Type here needs m_elemNode to be assigned already, because the property
            // loads the NodeType attribute from it. Without a matching setting none of the
            // attributes below are resolved, and only an explicit nodeLabel can supply a name.
            if (elemNode != null && groupBarSettingDict != null && groupBarSettingDict.ContainsKey(Type))
            {
                GridSetting.GroupBarSetting groupBarSetting = groupBarSettingDict[Type];
                m_ElementValueStyleDict = groupBarSetting.ElementValueStyleDictionary;

                if (m_elemNode is IGroup)
                {
                    IGroup group = m_elemNode as IGroup;

                    if(nodeLabel==null)
                    {
                        m_nameAttribute = group.GetAttribute(groupBarSetting.LinkedAttributeName);
                    }

                    m_hideNodeAttribute = group.GetAttribute(HideGroupStatus);

                    // Only groups are subscribed to these events, and Release detaches them under
                    // the same IGroup check.
                    group.OnGroupCleared += new GroupCleared(OnGroupCleared);
                    group.OnSubGroupAdded += new SubGroupAdded(OnSubGroupAdded);
                    group.OnSubGroupRemoved += new SubGroupRemoved(OnSubGroupRemoved);
                    group.OnParameterAdded += new ParameterAdded(OnParameterAdded);
                    group.OnParameterRemoved += new ParameterRemoved(OnParameterRemoved);
                }
                else if(m_elemNode is IConfiguration)
                {
                    IConfiguration config = m_elemNode as IConfiguration;

                    if(nodeLabel==null)
                    {
                        m_nameAttribute = config.GetAttribute(groupBarSetting.LinkedAttributeName);
                    }

                    m_hideNodeAttribute = config.GetAttribute(HideGroupStatus);
                }

                // attach style
                if (m_nameAttribute != null)
                {
                    // The setting chooses the style source: either a property of the name
                    // attribute or an attribute of the element. Without a name attribute no style
                    // element is attached, so Style returns null.
                    if (groupBarSetting.StyleElementType == eElementType.Property)
                    {
                        m_styleElement = m_nameAttribute.GetProperty(groupBarSetting.StyleElementName);
                    }
                    else if (groupBarSetting.StyleElementType == eElementType.Attribute)
                    {
                        if(m_elemNode is IGroup)
                        {
                            IGroup group = m_elemNode as IGroup;
                            m_styleElement = group.GetAttribute(groupBarSetting.StyleElementName);
                        }
                        else if(m_elemNode is IConfiguration)
                        {
                            IConfiguration config = m_elemNode as IConfiguration;
                            m_styleElement = config.GetAttribute(groupBarSetting.StyleElementName);
                        }
                    }
                }

                // hide node
                if (m_hideNodeAttribute != null)
                {
                    // This subscription keeps the node reachable from the attribute until Release
                    // removes it.
                    m_hideNodeAttribute.ValueChanged += new IAttributeValueChangedHandler(OnHideNodeAttribute_ValueChanged);
                }
            }

            // This runs even without a group bar setting, so an explicit nodeLabel still names
            // both the node and the row.
            if (m_nameAttribute != null)
            {
                m_strName = m_nameAttribute.AsString();

                // sets the name in a column of data row
                if (m_dataRow != null)
                {
                    // The row's table must define this column, since the DataRow indexer throws
                    // for an unknown column name. The value changed handler below writes to the
                    // same column.
                    m_dataRow["ExtPSGridGrouping_Name"] = m_strName;
                }

                // adds name value changed event
                m_nameAttribute.ValueChanged += new IAttributeValueChangedHandler(m_nameAttribute_ValueChanged);
            }
        }

        public void Release()
        {
            if (m_nameAttribute != null)
            {
                // Removing with a new delegate works because delegates compare equal when their
                // target and method match, so this detaches the handler added in the constructor.
                m_nameAttribute.ValueChanged -= new IAttributeValueChangedHandler(m_nameAttribute_ValueChanged);
            }

            // The hide-status subscription made in the constructor is removed here.
            if (m_hideNodeAttribute != null)
            {
                m_hideNodeAttribute.ValueChanged -= new IAttributeValueChangedHandler(OnHideNodeAttribute_ValueChanged);
            }

            if (m_elemNode!=null && m_elemNode is IGroup)
            {
                IGroup group = m_elemNode as IGroup;

                group.OnGroupCleared -= new GroupCleared(OnGroupCleared);
                group.OnSubGroupAdded -= new SubGroupAdded(OnSubGroupAdded);
                group.OnSubGroupRemoved -= new SubGroupRemoved(OnSubGroupRemoved);
                group.OnParameterAdded -= new ParameterAdded(OnParameterAdded);
                group.OnParameterRemoved -= new ParameterRemoved(OnParameterRemoved);
            }
        }

        /// <summary>
        /// Runs Release on finalization, so the subscriptions are detached even if Release was not
        /// called earlier.
        /// </summary>
        ~NodeElement()
        {
            Release();
        }

        /// <summary>
        /// The name is refreshed only when a data row exists; without one, Name keeps the value
        /// read in the constructor.
        /// </summary>
        void m_nameAttribute_ValueChanged(object sender, IAttribute attribute)
        {
            if (m_dataRow != null)
            {
                m_strName = attribute.AsString();
                m_dataRow["ExtPSGridGrouping_Name"] = m_strName;
            }
        }

        void OnParameterRemoved(IGroup group, IParameter parameter)
        {
            if (OnNodeParameterRemoved != null)
            {
                OnNodeParameterRemoved(group, parameter);
            }
        }

        void OnParameterAdded(IGroup group, IParameter parameter)
        {
            if (OnNodeParameterAdded != null)
            {
                OnNodeParameterAdded(group, parameter);
            }
        }

        void OnSubGroupRemoved(IGroup group, IGroup subGroup)
        {
            if (OnNodeSubNodeRemoved != null)
            {
                OnNodeSubNodeRemoved(group, subGroup);
            }
        }

        void OnSubGroupAdded(IGroup group, IGroup subGroup)
        {
            if (OnNodeSubNodeAdded != null)
            {
                OnNodeSubNodeAdded(group, subGroup);
            }
        }

        void OnGroupCleared(IGroup group)
        {
            if (OnNodeCleared != null)
            {
                OnNodeCleared(group);
            }
        }

        void OnHideNodeAttribute_ValueChanged(object sender, IAttribute attribute)
        {
            if (OnNodeHideStatusChanged != null)
            {
                // Passes the wrapped element rather than the sender, so listeners learn which
                // node's hide status changed.
                OnNodeHideStatusChanged(m_elemNode, attribute);
            }
        }

        public string Id
        {
            get
            {
                return m_strId;
            }
        }

        public string Name
        {
            get
            {
                return m_strName;
            }
        }

        /// <summary>
        /// Reads the wrapped element's own Id, so it needs a node built with a non-null element.
        /// Unlike Name, it ignores the label attribute.
        /// </summary>
        public string ElementId
        {
            get
            {
                return m_elemNode.Id;
            }
        }

        /// <summary>
        /// The NodeType attribute is looked up once and cached. While it is missing, the lookup
        /// repeats on each read and the type is an empty string, for example for a configuration
        /// without a NodeType attribute.
        /// </summary>
        public string Type
        {
            get
            {
                string nodeType = string.Empty;
                if(m_nodeTypeAttribute == null && m_elemNode!=null)
                {
                    // load node type attribute
                    if (m_elemNode is IGroup)
                    {
                        m_nodeTypeAttribute = (m_elemNode as IGroup).GetAttribute("NodeType");
                    }
                    else if (m_elemNode is IConfiguration)
                    {
                        m_nodeTypeAttribute = (m_elemNode as IConfiguration).GetAttribute("NodeType");
                    }
                }

                if(m_nodeTypeAttribute!=null)
                {
                    nodeType = m_nodeTypeAttribute.AsString();
                }

                return nodeType;
            }
        }

        /// <summary>
        /// The style element's current value is the key into the style dictionary, so changing that
        /// value changes the style on the next read. The result is null when there is no style
        /// element or no matching key.
        /// </summary>
        public StyleDefinitionSetting Style
        {
            get
            {
                StyleDefinitionSetting style = null;
                string valueStyleId = null;

                if (m_styleElement != null)
                {
                    valueStyleId = m_styleElement.AsString();
                }

                if (valueStyleId != null && m_ElementValueStyleDict.ContainsKey(valueStyleId))
                {
                    style = m_ElementValueStyleDict[valueStyleId];
                }

                return style;
            }
        }

        /// <summary>
        /// False when the element has no HideGroupStatus attribute; otherwise it is the attribute's
        /// current boolean value.
        /// </summary>
        public bool HideNodeStatus
        {
            get
            {
                bool hideStatus = false;
                if (m_hideNodeAttribute != null)
                {
                    hideStatus = m_hideNodeAttribute.AsBoolean();
                }

                return hideStatus;
            }
        }

        public bool IsStyleApplied
        {
            get;
            set;
        }
    }
}
