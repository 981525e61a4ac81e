using System;
using System.Collections.Generic;
using ExtGUILibrary.Common;
using ParametersManager.Valorizations.Attributes;
using PM_Attribute = ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Enum;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Architecture;

namespace ExtGUILibrary.Controls.Syncfusion.ExtPSTreeView
{
    /// <summary>
    /// This class is used to store node structure. When a node structure list is sent to the _ExtPSTreeView control
    /// to display, a node corresponds to a TreeViewStructureNode
    /// </summary>
    internal sealed class TreeViewStructureNode
    {
        #region Constants
        private const string _AREA = "area";
        /// <summary>
        /// Placeholder in the attribute-name templates, replaced by the area number, e.g.
        /// "area%1Value" becomes "area3Value".
        /// </summary>
        private const string _AREA_X_ARG = "%1";
        private const string _ATTRIB_AREATYPE = "area%1Type";
        private const string _ATTRIB_AREAVALUE = "area%1Value";
        private const string _ATTRIB_STYLEELEMPATH = "area%1StyleElementPath";
        private const string _ATTRIB_NODETYPE = "nodeType";
        private const string _ATTRIB_MULTISELECT = "MultiSelection";
        private const string _ATTRIB_SELECTABLE = "Selectable";
        private const string _ATTRIB_SELECTED = "Selected";
        private const string _ATTRIB_EXPANDED = "Expanded";
        private const string _ATTRIB_DRAGALLOWED = "DragAllowed";
        /// <summary>
        /// Area numbers run 1 to 6 inclusive, so a node has at most six areas.
        /// </summary>
        private const int _FIRST_AREA_INDEX = 1;
        private const int _MAX_AREA_COUNT = 6;
        #endregion

        #region Public events
        /// <summary>
        /// Event fired when a node area value is changed
        /// </summary>
        public event EventHandler<AreaChangedEventArgs> AreaValueChanged;

        /// <summary>
        /// Event fired when a node area style is changed
        /// </summary>
        public event EventHandler<AreaChangedEventArgs> AreaStyleChanged;
        #endregion

        #region Constructor & Destructor
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="nodeId">Id of the node</param>
        /// <param name="nodeGroup">Group of the node</param>
        public TreeViewStructureNode(string nodeId, IGroup nodeGroup)
        {
            Id = nodeId;
            // Default true, so a node without a Selectable attribute can be selected.
            Selectable = true;
            Areas = new List<NodeArea>();

            // Specific attributes.
            {
                // Each lookup is a direct cast, so an attribute of a different type throws. A
                // missing attribute leaves the default.
                var attribNodeType = (StringAttribute)nodeGroup.GetAttribute(_ATTRIB_NODETYPE);
                if (attribNodeType != null)
                {
                    NodeType = attribNodeType.Value;
                }

                var attribMultiSelect = (BooleanAttribute)nodeGroup.GetAttribute(_ATTRIB_MULTISELECT);
                if (attribMultiSelect != null)
                {
                    MultiSelection = attribMultiSelect.Value;
                }

                var attribSelectable = (BooleanAttribute)nodeGroup.GetAttribute(_ATTRIB_SELECTABLE);
                if (attribSelectable != null)
                {
                    Selectable = attribSelectable.Value;
                }

                var attribSelected = (BooleanAttribute)nodeGroup.GetAttribute(_ATTRIB_SELECTED);
                if (attribSelected != null)
                {
                    Selected = attribSelected.Value;
                    // A selected node is always made selectable, even if the Selectable attribute
                    // said false.
                    if (Selected)
                        Selectable = true;   // forced at selectable for selected nodes
                }

                var attribExpanded = (BooleanAttribute)nodeGroup.GetAttribute(_ATTRIB_EXPANDED);
                if (attribExpanded != null)
                {
                    Expanded = attribExpanded.Value;
                }

                var attribDragAllowed = (BooleanAttribute)nodeGroup.GetAttribute(_ATTRIB_DRAGALLOWED);
                if (attribDragAllowed != null)
                {
                    DragAllowed = attribDragAllowed.Value;
                }
            }

            bool labelAreaFound = false;
            for (int areaIndex = _FIRST_AREA_INDEX; areaIndex <= _MAX_AREA_COUNT; areaIndex++)
            {
                // A missing or unparseable area type falls back to Text.
                eAreaType type = eAreaType.Text;
                string styleElementPath = string.Empty;

                // Get area type.
                var attribAreaType = (EnumAttribute<ushort>)nodeGroup.GetAttribute(_ATTRIB_AREATYPE.Replace(_AREA_X_ARG, areaIndex.ToString(System.Globalization.CultureInfo.InvariantCulture)));
                if (attribAreaType != null)
                {
                    try
                    {
                        type = (eAreaType)Enum.Parse(typeof(eAreaType), attribAreaType.AsString());
                    }
                    catch
                    {
                        type = eAreaType.Text;
                    }
                }

                // Get area value.
                StringAttribute attribAreaValue = (StringAttribute)nodeGroup.GetAttribute(_ATTRIB_AREAVALUE.Replace(_AREA_X_ARG, areaIndex.ToString(System.Globalization.CultureInfo.InvariantCulture)));

                // Get area style.
                StringAttribute attribAreaStyleElementPath = (StringAttribute)nodeGroup.GetAttribute(_ATTRIB_STYLEELEMPATH.Replace(_AREA_X_ARG, areaIndex.ToString(System.Globalization.CultureInfo.InvariantCulture)));
                if (attribAreaStyleElementPath != null)
                {
                    styleElementPath = attribAreaStyleElementPath.Value;
                }

                // Only the first Text area is kept. After that, only Bitmap areas are added, so a
                // node holds at most one label area and Areas indices need not match area numbers.
                if(!labelAreaFound || type == eAreaType.Bitmap)
                {
                    // The value attribute may be null when the group has no value for this area.
                    NodeArea nodeArea = new NodeArea(type, attribAreaValue, styleElementPath);
                    nodeArea.ValueChanged += new EventHandler(area_ValueChanged);
                    nodeArea.StyleChanged += new EventHandler(area_StyleChanged);
                    Areas.Add(nodeArea);
                }

                if (type == eAreaType.Text)
                    labelAreaFound = true;
            }
        }

        /// <summary>
        /// The finalizer releases the areas too, but handlers are detached deterministically only
        /// when Release is called.
        /// </summary>
        ~TreeViewStructureNode()
        {
            Release();
        }

        /// <summary>
        /// Release allocation. To be called before release all datatables in _ExtPSTreeView control.
        /// </summary>
        public void Release()
        {
            foreach (NodeArea area in Areas)
            {
                area.ValueChanged -= area_ValueChanged;
                area.StyleChanged -= area_StyleChanged;
                area.Release();
            }
        }
        #endregion
 
        #region Public methods
        /// <summary>
        /// Set current style application setting for the node.
        /// </summary>
        /// <param name="styleApplication">StyleApplicationSetting</param>
        /// <param name="pmPort">ParametersManagerPort</param>
        /// <param name="modelId">If of the model</param>
        public void SetStyleApplication(StyleApplicationSetting styleApplication, IParametersManagerPort pmPort, string modelId)
        {
            // AreaNumber is 1-based and is checked against the built Areas list, not the original
            // attribute numbers.
            if (Areas.Count > 0 && styleApplication.AreaNumber > 0 && styleApplication.AreaNumber <= Areas.Count)
            {
                NodeArea atreeAreaStyle = Areas[styleApplication.AreaNumber - 1];
                IModel ps_model = pmPort.GetModel(modelId);
                if (ps_model != null)
                {
                    // The style attribute path is the model path, then '|', then the area's style
                    // element path.
                    string styleElement = ps_model.Path + '|' + atreeAreaStyle.StyleElementPath;
                    IAttribute ps_attribStyle = pmPort.GetAttribute(styleElement);
                    if (ps_attribStyle != null)
                    {
                        atreeAreaStyle.AddValueStyle(styleApplication.StyleElementValue,
                                                     styleApplication.Style,
                                                     ps_attribStyle);
                    }
                }
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Id of the node
        /// </summary>
        public string Id { get; private set; }

        /// <summary>
        /// List of the node areas. Each area contains value and style of a sub part: bitmap, label or step.
        /// </summary>
        public IList<NodeArea> Areas { get; private set; }

        /// <summary>
        /// Node type. ie: Element, Relation, ... Not currently used.
        /// </summary>
        public string NodeType { get; private set; }

        /// <summary>
        /// Is node multiselectable
        /// </summary>
        public bool MultiSelection { get; private set; }

        /// <summary>
        /// Is the node selectable by user (ctrl + click)
        /// </summary>
        public bool Selectable { get; set; }

        /// <summary>
        /// Node selected
        /// </summary>
        public bool Selected { get; set; }

        /// <summary>
        /// Node expanded
        /// </summary>
        public bool Expanded { get; set; }

        /// <summary>
        /// Is node draggable
        /// </summary>
        public bool DragAllowed { get; private set; }

        /// <summary>
        /// Label area index in structured row (Flat side effect)
        /// </summary>
        public int LabelIndex
        {
            // Returns the position of the first Text area in Areas, or -1 when there is none.
            get
            {
                int result = -1;
                if (Areas != null)
                {
                    foreach (NodeArea area in Areas)
                    {
                        if (area.Type == eAreaType.Text)
                        {
                            result = Areas.IndexOf(area);
                            break;
                        }
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Label area value of the node
        /// </summary>
        public string Label
        {
            get
            {
                string result = string.Empty;
                int labelAreaIndex = LabelIndex;
                // With no Text area, Label is empty rather than null.
                if (Areas != null && labelAreaIndex >= 0)
                {
                    result = Areas[labelAreaIndex].Value;
                }
                return result;
            }
        }
        #endregion

        #region Private evenements
        /// <summary>
        /// Method called when the area value is changed. A call of the same method of the parent node is made.
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Empty event arguments</param>
        private void area_ValueChanged(object sender, EventArgs e)
        {
            // Rewraps the area event with this node as sender, so subscribers only listen to
            // nodes.
            if (AreaValueChanged != null)
            {
                // if a child area has changed, event is fired.
                AreaValueChanged(this, new AreaChangedEventArgs((NodeArea)sender));
            }
        }

        /// <summary>
        /// Method called when the area style changes. A call of the same method of the parent node is made.
        /// </summary>       
        /// <param name="sender">Event sender</param>
        /// <param name="e">Empty event arguments</param>
        private void area_StyleChanged(object sender, EventArgs e)
        {
            if (AreaStyleChanged != null)
            {
                // if a child area has changed, event is fired.
                AreaStyleChanged(this, new AreaChangedEventArgs((NodeArea)sender));
            }
        }
        #endregion
    }
}
