/*
 * Reads a tree view screen panel's settings out of a configuration model and keeps them in
 * dictionaries that callers read through the accessors. The constructor stores a client owner id,
 * a root configuration id and the model. LoadConfiguration then runs six loaders in turn, and each
 * one looks up the configuration named by the root id plus a fixed suffix and fills its own
 * dictionary. LoadLinksSettings also builds the per-node representation lists. Release empties
 * every collection and has to run before LoadConfiguration is called again, because the
 * representation and tab loaders use Dictionary.Add, which throws on a repeated key. StylesSetting
 * holds one tab's style definitions and style applications.
 */
#region Project Imports
using System.Collections.Generic;
using Common = ExtGUILibrary.Common;
using ExtGUILibrary.Common;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;
#endregion Project imports

namespace ExtGUILibrary.Panels.TreeViewScreenPanelSettings
{
    /// <summary>
    ///     Represents the settings of the tree view screen panel.
    /// </summary>
    /// <version number="1.0.7">This version number.</version>
    /// <date>2007/12/18</date>
    internal sealed class TreeViewScreenPanelSetting
    {
        #region Constants

        /// <summary>
        ///     Defines the <c>Representations</c> configuration id.
        /// </summary>
        private const string _CONFIG_REPRESENTATIONS = "Representations";

        /// <summary>
        ///     Defines the <c>Tabs</c> configuration id.
        /// </summary>
        private const string _CONFIG_TABS = "Tabs";

        /// <summary>
        ///     Defines the <c>Links</c> configuration id.
        /// </summary>
        private const string _CONFIG_LINKS = "Links";

        /// <summary>
        ///     Defines the <c>Filters</c> configuration id.
        /// </summary>
        private const string _CONFIG_FILTERS = "Filters";

        /// <summary>
        ///     Defines the <c>TreeViewStructureTabLinks</c> configuration id.
        /// </summary>
        private const string _CONFIG_TREEVIEWSTRUCTURETABLINKS = "TreeViewStructureTabLinks";

        /// <summary>
        ///     Defines the <c>TreeViewStyles</c> configuration id.
        /// </summary>
        private const string _CONFIG_TREEVIEWSTYLES = "TreeViewStyles";

        /// <summary>
        ///     Defines the <c>Styles</c> sub configuration id.
        /// </summary>
        private const string _SUBCONFIG_STYLES = "Styles";

        /// <summary>
        ///     Defines the <c>StylesApplications</c> sub configuration id.
        /// </summary>
        private const string _SUBCONFIG_STYLESAPPLICATIONS = "StylesApplications";

        /// <summary>
        ///     Defines the separator used for sub config id building.
        /// </summary>
        private const string _SUBCONFIGID_SEPARATOR = ".";

        /// <summary>
        ///     Defines the <c>bitmapFileName</c> attribute id.
        /// </summary>
        private const string _ATTRIB_BITMAPFILENAME = "bitmapFileName";

        /// <summary>
        ///     Defines the <c>label</c> attribute id.
        /// </summary>
        private const string _ATTRIB_LABEL = "label";

        /// <summary>
        ///     Defines the identifier for attribute is "TabId".
        /// </summary>
        private const string _ATTTRIB_TABID = "tabId";

        /// <summary>
        ///     Defines the identifier for attribute is "linkId".
        /// </summary>
        private const string _ATTTRIB_LINKID = "linkId";

        /// <summary>
        ///     Defines the identifier for attribute is "filterAttribute".
        /// </summary>
        private const string _ATTTRIB_FILTERATTRIBUTEID = "filterAttribute";

        /// <summary>
        ///     Defines the identifier for attribute is "filterValue".
        /// </summary>
        private const string _ATTTRIB_FILTERVALUE = "filterValue";

        /// <summary>
        ///     Defines the identifier for attribute is "RepresentationId".
        /// </summary>
        private const string _ATTRIB_REPRESENTATIONID = "representationId";

        /// <summary>
        ///     Defines the identifier for attribute is "TreeViewStructureId".
        /// </summary>
        private const string _ATTRIB_TREEVIEWSTRUCTID = "treeViewStructureId";

        /// <summary>
        ///     Defines the identifier for attribute is "TreeViewStructureNodeId".
        /// </summary>
        private const string _ATTRIB_TREEVIEWSTRUCTNODEID = "treeViewStructureNodeId";

        /// <summary>
        ///     Defines the identifier for attribute is "dataSourceId".
        /// </summary>
        private const string _ATTRIB_DATASOURCEID = "dataSourceId";

        /// <summary>
        ///     Defines the identifier for attribute is "dataSourceLabel".
        /// </summary>
        private const string _ATTRIB_DATASOURCELABEL = "dataSourceLabel";

        /// <summary>
        ///     Defines the identifier for attribute is "panelId".
        /// </summary>
        private const string _ATTRIB_PANELID = "panelId";

        /// <summary>
        ///     Defines the message said that the model has no configuration with its identifier.
        /// </summary>
        private const string _EXCEPTION_MODEL_HAS_NO_CONFIG = "The model has no '%1' configuration!";

        /// <summary>
        ///     Defines the message said that a configuration has no sub configuration with its identifier.
        /// </summary>
        private const string _EXCEPTION_CONFIG_HAS_NO_SUBCONFIG = "The configuration '%1' has no '%2' sub-configuration!";

        /// <summary>
        ///     Defines the message said that a configuration has no defined parameter.
        /// </summary>
        private const string _EXCEPTION_CONFIG_HAS_NO_DEFINED_PARAM = "The configuration '%1' has no parameter defined!";

        /// <summary>
        ///     Defines the message said that a configuration has no well formed attribute with its identifier.
        /// </summary>
        private const string _EXCEPTION_CONFIG_HAS_NO_WELL_FORMED_ATTRIB =
            "The configuration '%1' has no well formed '%2' attribute!";

        #endregion Constants

        #region Members

        /// <summary>
        ///     The configuration model.
        /// </summary>
        private IModel m_configModel = null;

        /// <summary>
        ///     The representations settings.
        /// </summary>
        private readonly Dictionary<string, RepresentationSetting> m_representationsSettings =
            new Dictionary<string, RepresentationSetting>();

        /// <summary>
        ///     The tabs settings.
        /// </summary>
        private readonly Dictionary<string, TabSetting> m_tabsSettings = new Dictionary<string, TabSetting>();

        /// <summary>
        ///     The link settings.
        /// </summary>
        private readonly Dictionary<string, LinkSetting> m_linksSettings = new Dictionary<string, LinkSetting>();

        /// <summary>
        ///     The filter settings.
        /// </summary>
        private readonly Dictionary<string, List<FilterSetting>> m_filterSettings =
            new Dictionary<string, List<FilterSetting>>();

        /// <summary>
        ///     The treeView styles settings.
        /// </summary>
        private readonly Dictionary<string, StylesSetting> m_treeViewStyleSettings =
            new Dictionary<string, StylesSetting>();

        /// <summary>
        ///     The TreeViewStructure-tab links.
        /// </summary>
        private readonly Dictionary<string, string> m_treeViewStructureTabLinks = new Dictionary<string, string>();

        /// <summary>
        ///     The root configuration identifier.
        /// </summary>
        private string m_rootConfigId = null;

        /// <summary>
        ///     The client specific identifier.
        /// </summary>
        private string m_clientOwnerId = null;

        /// <summary>
        ///     Representations availibilities for a tree view structure node.
        /// </summary>
        private readonly Dictionary<string, IList<string>> m_nodesRepresentationAvailabilities =
            new Dictionary<string, IList<string>>();

        #endregion Members

        #region Accessors

        /// <summary>
        ///     Tabs settings.
        /// </summary>
        public Dictionary<string, TabSetting> TabsSettings
        {
            // Every accessor returns the live dictionary, not a copy, so callers see later loads
            // and Release, and any change a caller makes alters this object's own state.
            get { return m_tabsSettings; }
        }

        /// <summary>
        ///     Filter settings.
        /// </summary>
        public Dictionary<string, List<FilterSetting>> FilterSettings
        {
            // Keyed by the value of each filter's linkId attribute; each list keeps that key's
            // filters in configuration order, with entries already in the list left out.
            get { return m_filterSettings; }
        }

        /// <summary>
        ///     Link settings.
        /// </summary>
        public Dictionary<string, LinkSetting> LinksSettings
        {
            // Keyed by the composite "representationId#tabId#treeViewStructureNodeId" string built
            // in LoadLinksSettings, not by the link parameter's own Id, which goes inside the
            // LinkSetting instead.
            get { return m_linksSettings; }
        }

        /// <summary>
        ///     TreeView styles settings.
        /// </summary>
        public Dictionary<string, StylesSetting> TreeViewStylesSettings
        {
            // Keyed by tab id, with one StylesSetting per tab even when several style
            // sub-configurations name the same tab.
            get { return m_treeViewStyleSettings; }
        }

        /// <summary>
        ///     TreeView structure-tab links settings.
        /// </summary>
        public Dictionary<string, string> TreeViewStructureTabLinks
        {
            // Maps a tab id to a tree view structure id; when the configuration lists a tab more
            // than once, the first entry read wins.
            get { return m_treeViewStructureTabLinks; }
        }

        /// <summary>
        ///     Representations availibilities.
        /// </summary>
        public Dictionary<string, IList<string>> NodesRepresentationAvailabilities
        {
            // Maps a tree view structure node id to the representation ids of the stored links
            // that target that node, in the order those links were read.
            get { return m_nodesRepresentationAvailabilities; }
        }

        /// <summary>
        ///     Client owner identifier.
        /// </summary>
        public string ClientOwnerId
        {
            // Passed unchanged into every LinkSetting that LoadLinksSettings builds.
            get { return m_clientOwnerId; }
        }

        /// <summary>
        /// Represetations settings.
        /// </summary>
        public Dictionary<string, RepresentationSetting> RepresentationsSettings
        {
            // Keyed by the Id of each representation parameter.
            get { return m_representationsSettings; }
        }

        #endregion Accessors

        #region Methods

        /// <summary>
        ///     Constructor.
        /// </summary>
        /// <param name="clientOwnId">The client identifier.</param>
        /// <param name="rootConfigIdentifier">The root config identifier.</param>
        /// <param name="configurationModel">The configuration model.</param>
        public TreeViewScreenPanelSetting(string clientOwnId, string rootConfigIdentifier, IModel configurationModel)
        {
            // The constructor only stores its arguments; nothing is read from the model until
            // LoadConfiguration runs.
            m_clientOwnerId = clientOwnId;

            m_rootConfigId = rootConfigIdentifier;

            // The model is dereferenced by the first loader, so a null model fails only when
            // LoadConfiguration is called, not here.
            m_configModel = configurationModel;
        }

        /// <summary>
        ///     Releases settings.
        /// </summary>
        public void Release()
        {
            // Contents are cleared instead of replacing the readonly dictionaries, so references
            // that callers got from the accessors stay valid but now see empty collections.
            m_tabsSettings.Clear();

            RepresentationsSettings.Clear();

            m_linksSettings.Clear();

            m_filterSettings.Clear();

            m_treeViewStyleSettings.Clear();

            m_treeViewStructureTabLinks.Clear();

            // Each node's representation list is emptied before the map itself is cleared, so a
            // caller still holding one of those lists also finds it empty.
            foreach (IList<string> i_representations in NodesRepresentationAvailabilities.Values)
            {
                i_representations.Clear();
            }
            NodesRepresentationAvailabilities.Clear();
        }

        /// <summary>
        ///     Loads the whole configuration.
        /// </summary>
        public void LoadConfiguration()
        {
            // The loaders run in this fixed order and do not read each other's results. A loader
            // that finds its configuration missing returns early, and the later loaders still run.
            // An exception thrown inside a loader, such as a duplicate key from Dictionary.Add,
            // stops the whole sequence.
            LoadRepresentationsSettings();

            LoadTabsSettings();

            LoadLinksSettings();

            LoadFilterSettings();

            LoadTreeViewStructureTabLinksSettings();

            LoadTreeViewStyles();
        }

        /// <summary>
        ///     Loads the representation configuration settings.
        /// </summary>
        private void LoadRepresentationsSettings()
        {
            // The root id is a plain prefix with no separator; for example, root "Main" gives
            // "MainRepresentations".
            string s_parametersConfigurationId = m_rootConfigId + _CONFIG_REPRESENTATIONS;

            IConfiguration parametersConfiguration = m_configModel.GetConfiguration(s_parametersConfigurationId);

            if (parametersConfiguration == null)
            {
                new Common.ExtGUILibraryException(
                    "TreeViewScreenPanelSetting::LoadRepresentationsSettings()",
                    _EXCEPTION_MODEL_HAS_NO_CONFIG,
                    new string[]
                        {
                            s_parametersConfigurationId
                        });
                ;

                // When the configuration is missing, RepresentationsSettings is left as it was and
                // LoadConfiguration goes on to the tabs.
                return;
            }

            // A null parameter list returns without adding anything; an empty list loops zero
            // times with the same result.
            IList<IParameter> tabsParameters = parametersConfiguration.GetParameters();

            if (tabsParameters == null)
            {
                new Common.ExtGUILibraryException(
                    "TreeViewScreenPanelSetting::LoadRepresentationsSettings()",
                    _EXCEPTION_CONFIG_HAS_NO_DEFINED_PARAM,
                    new string[]
                        {
                            s_parametersConfigurationId
                        });

                return;
            }

            // Each parameter becomes one RepresentationSetting; the label and bitmap attributes
            // are passed on exactly as GetAttribute returns them, with no null check.
            foreach (IParameter representationParameter in tabsParameters)
            {
                IExtendedAttribute bitmapFileName = representationParameter.GetAttribute(_ATTRIB_BITMAPFILENAME);
                IExtendedAttribute label = representationParameter.GetAttribute(_ATTRIB_LABEL);

                RepresentationSetting representationSetting = new RepresentationSetting(
                    representationParameter.Id,
                    label,
                    bitmapFileName);

                // Dictionary.Add throws ArgumentException on a repeated parameter Id, and nothing
                // here catches it, so it ends this loader and LoadConfiguration with it.
                RepresentationsSettings.Add(representationParameter.Id, representationSetting);
            }
        }

        /// <summary>
        ///     Loads the tabs configuration settings.
        /// </summary>
        private void LoadTabsSettings()
        {
            // For example, root "Main" gives "MainTabs".
            string s_tabsConfigurationId = m_rootConfigId + _CONFIG_TABS;

            IConfiguration tabsConfiguration = m_configModel.GetConfiguration(s_tabsConfigurationId);

            if (tabsConfiguration == null)
            {
                new Common.ExtGUILibraryException(
                    "TreeViewScreenPanelSetting::LoadTabsSettings()",
                    _EXCEPTION_MODEL_HAS_NO_CONFIG,
                    new string[]
                        {
                            s_tabsConfigurationId
                        });
                ;

                return;
            }

            // The same rule applies as for representations: a null or empty parameter list adds no
            // tabs.
            IList<IParameter> tabsParameters = tabsConfiguration.GetParameters();

            if (tabsParameters == null)
            {
                new Common.ExtGUILibraryException(
                    "TreeViewScreenPanelSetting::LoadTabsSettings()",
                    _EXCEPTION_CONFIG_HAS_NO_DEFINED_PARAM,
                    new string[]
                        {
                            s_tabsConfigurationId
                        });

                return;
            }

            foreach (IParameter tabParameter in tabsParameters)
            {
                // The "order" attribute is required. If it is missing, order is null and
                // order.Value throws NullReferenceException; if it is another attribute type, the
                // cast throws InvalidCastException.
                UInt16Attribute order = (UInt16Attribute) tabParameter.GetAttribute("order");

                IExtendedAttribute label = tabParameter.GetAttribute(_ATTRIB_LABEL);
                IExtendedAttribute toolTip = tabParameter.GetAttribute("tooltip");

                // TreeViewBackgroundImage is not mandatory.
                StringAttribute treeViewBackgroundImage =
                    (StringAttribute) tabParameter.GetAttribute("treeViewBackgroundImage");
                // The background image is optional, so the file name stays an empty string when
                // the attribute is absent.
                string treeViewBackgroundImageFileName = string.Empty;
                if (treeViewBackgroundImage != null)
                {
                    treeViewBackgroundImageFileName = treeViewBackgroundImage.Value;
                }

                // "Selected" tab management.
                BooleanAttribute tabSelectionAttribute = (BooleanAttribute) tabParameter.GetAttribute("Selected");
                // A tab counts as selected only when a "Selected" BooleanAttribute is present and
                // true; without it, the tab is unselected.
                bool isSelected = false;
                if (tabSelectionAttribute != null)
                {
                    isSelected = tabSelectionAttribute.Value;
                }

                // Label and tooltip are passed as raw attributes, possibly null, while order,
                // image and selection go in as already-resolved values.
                TabSetting tabSetting = new TabSetting(tabParameter.Id, order.Value, label, toolTip,
                                                       treeViewBackgroundImageFileName, isSelected);

                // A repeated tab Id makes Dictionary.Add throw, just as a repeated representation
                // Id does.
                m_tabsSettings.Add(tabParameter.Id, tabSetting);
            }
        }

        /// <summary>
        ///     Loads the links configuration settings.
        /// </summary>
        private void LoadLinksSettings()
        {
            // For example, root "Main" gives "MainLinks".
            string s_linksConfigurationId = m_rootConfigId + _CONFIG_LINKS;

            IConfiguration linksConfiguration = m_configModel.GetConfiguration(s_linksConfigurationId);

            if (linksConfiguration == null)
            {
                new Common.ExtGUILibraryException(
                    "TreeViewScreenPanelSetting::LoadLinksSettings()",
                    _EXCEPTION_MODEL_HAS_NO_CONFIG,
                    new string[]
                        {
                            s_linksConfigurationId
                        });
                ;

                return;
            }

            // A null or empty parameter list leaves both LinksSettings and
            // NodesRepresentationAvailabilities unchanged.
            IList<IParameter> linksParameters = linksConfiguration.GetParameters();

            if (linksParameters == null)
            {
                new Common.ExtGUILibraryException(
                    "TreeViewScreenPanelSetting::LoadLinksSettings()",
                    _EXCEPTION_CONFIG_HAS_NO_DEFINED_PARAM,
                    new string[]
                        {
                            s_linksConfigurationId
                        });

                return;
            }

            foreach (IParameter link in linksParameters)
            {
                // Every attribute read here except dataSourceLabel is later dereferenced through
                // Value, so each one must be present and be a StringAttribute, or the cast or the
                // dereference throws.
                StringAttribute tabId = (StringAttribute) link.GetAttribute(_ATTTRIB_TABID);
                StringAttribute representationId = (StringAttribute) link.GetAttribute(_ATTRIB_REPRESENTATIONID);
                StringAttribute treeViewStructureNodeId =
                    (StringAttribute) link.GetAttribute(_ATTRIB_TREEVIEWSTRUCTNODEID);
                StringAttribute dataSourceId = (StringAttribute) link.GetAttribute(_ATTRIB_DATASOURCEID);
                IExtendedAttribute dataSourceLabel = link.GetAttribute(_ATTRIB_DATASOURCELABEL);
                StringAttribute panelId = (StringAttribute) link.GetAttribute(_ATTRIB_PANELID);

                // The key joins three ids with '#'; for example, representation "R1", tab "T2" and
                // node "N3" give "R1#T2#N3". A later link with the same triple is skipped
                // entirely, so the first one wins and is not counted again for the node.
                string linkId = representationId.Value + "#" + tabId.Value + "#" + treeViewStructureNodeId.Value;

                if (!LinksSettings.ContainsKey(linkId))
                {
                    LinkSetting linkSetting = new LinkSetting(
                        ClientOwnerId,
                        link.Id,
                        tabId.Value,
                        representationId.Value,
                        treeViewStructureNodeId.Value,
                        dataSourceId.Value,
                        dataSourceLabel,
                        panelId.Value);

                    m_linksSettings.Add(linkId, linkSetting);

                    //representation values of theTreeViewStructure node
                    IList<string> representations = null;
                    // A node's list is created by the first stored link that reaches it and is
                    // then shared with later links; for example, links R1#T2#N3 and R4#T2#N3 leave
                    // ["R1","R4"] under "N3". Because the key includes the tab, R1#T2#N3 and
                    // R1#T5#N3 would leave ["R1","R1"].
                    if (!m_nodesRepresentationAvailabilities.ContainsKey(treeViewStructureNodeId.Value))
                    {
                        representations = new List<string>();
                        m_nodesRepresentationAvailabilities.Add(treeViewStructureNodeId.Value, representations);
                    }
                    else
                    {
                        representations = m_nodesRepresentationAvailabilities[treeViewStructureNodeId.Value];
                    }
                    representations.Add(representationId.Value);
                }
            }
        }

        /// <summary>
        ///     Loads the filters configuration settings.
        /// </summary>
        private void LoadFilterSettings()
        {
            // For example, root "Main" gives "MainFilters". Unlike the other loaders, this
            // configuration is optional, and a missing one just loads no filters.
            string s_filtersConfigurationId = m_rootConfigId + _CONFIG_FILTERS;

            IConfiguration filtersConfiguration = m_configModel.GetConfiguration(s_filtersConfigurationId);

            if (filtersConfiguration != null)
            {
                IList<IParameter> filtersParameters = filtersConfiguration.GetParameters();

                // When the filters configuration exists but has no parameter list, the method
                // returns without adding any filters.
                if (filtersParameters == null)
                {
                    new Common.ExtGUILibraryException(
                        "TreeViewScreenPanelSetting::LoadFilterSettings()",
                        _EXCEPTION_CONFIG_HAS_NO_DEFINED_PARAM,
                        new string[]
                            {
                                s_filtersConfigurationId
                            });

                    return;
                }

                foreach (IParameter filter in filtersParameters)
                {
                    StringAttribute linkId = (StringAttribute) filter.GetAttribute(_ATTTRIB_LINKID);
                    StringAttribute filterAttributeId = (StringAttribute) filter.GetAttribute(_ATTTRIB_FILTERATTRIBUTEID);
                    StringAttribute filterValue = (StringAttribute) filter.GetAttribute(_ATTTRIB_FILTERVALUE);

                    // A filter that lacks any of its three attributes is skipped quietly rather
                    // than stopping the loop.
                    if ((linkId != null) && (filterAttributeId != null) && (filterValue != null))
                    {
                        List<FilterSetting> filters = null;


                        // Filters are grouped by the linkId attribute value, and a new list is
                        // started the first time a link id appears.
                        if (FilterSettings.ContainsKey(linkId.Value))
                        {
                            filters = FilterSettings[linkId.Value];
                        }
                        else
                        {
                            filters = new List<FilterSetting>();
                        }

                        FilterSetting filter1 = new FilterSetting(linkId.Value, filterAttributeId.Value, filterValue.Value);

                        // The duplicate test is List.Contains, so whether two filters count as the
                        // same depends on FilterSetting's Equals.
                        if (!filters.Contains(filter1))
                        {
                            filters.Add(filter1);
                        }

                        // The indexer assignment inserts a new list, or stores the same reference
                        // again for an existing key, so both branches end with the list in the
                        // dictionary.
                        FilterSettings[linkId.Value] = filters;
                    }
                }
            }
        }

        /// <summary>
        ///     Loads the TreeViewStructure-tab link configuration settings.
        /// </summary>
        private void LoadTreeViewStructureTabLinksSettings()
        {
            // For example, root "Main" gives "MainTreeViewStructureTabLinks".
            string s_treeViewBubbleTabLinksConfigurationId = m_rootConfigId + _CONFIG_TREEVIEWSTRUCTURETABLINKS;

            IConfiguration treeViewBubbleTabLinksConfiguration =
                m_configModel.GetConfiguration(s_treeViewBubbleTabLinksConfigurationId);

            if (treeViewBubbleTabLinksConfiguration == null)
            {
                new Common.ExtGUILibraryException(
                    "TreeViewScreenPanelSetting::LoadTreeViewStructureTabLinksSettings()",
                    _EXCEPTION_MODEL_HAS_NO_CONFIG,
                    new string[]
                        {
                            s_treeViewBubbleTabLinksConfigurationId
                        });
                ;

                return;
            }

            // A null or empty parameter list leaves TreeViewStructureTabLinks unchanged.
            IList<IParameter> treeViewBubbleTabLinksParameters = treeViewBubbleTabLinksConfiguration.GetParameters();

            if (treeViewBubbleTabLinksParameters == null)
            {
                new Common.ExtGUILibraryException(
                    "TreeViewScreenPanelSetting::LoadTreeViewStructureTabLinksSettings()",
                    _EXCEPTION_CONFIG_HAS_NO_DEFINED_PARAM,
                    new string[]
                        {
                            s_treeViewBubbleTabLinksConfigurationId
                        });

                return;
            }

            foreach (IParameter link in treeViewBubbleTabLinksParameters)
            {
                // Both tabId and treeViewStructureId are dereferenced through Value, so each entry
                // needs both as StringAttributes.
                StringAttribute tabId = (StringAttribute) link.GetAttribute(_ATTTRIB_TABID);
                StringAttribute treeViewStructureId = (StringAttribute) link.GetAttribute(_ATTRIB_TREEVIEWSTRUCTID);

                // Only the first structure id read for a tab is kept; later entries for the same
                // tab are ignored without error.
                if (!m_treeViewStructureTabLinks.ContainsKey(tabId.Value))
                {
                    m_treeViewStructureTabLinks.Add(tabId.Value, treeViewStructureId.Value);
                }
            }
        }

        /// <summary>
        ///     Loads the style configuration settings.
        /// </summary>
        private void LoadTreeViewStyles()
        {
            // For example, root "Main" gives "MainTreeViewStyles". The styles live in
            // sub-configurations of this configuration rather than in parameters.
            string s_treeViewStylesConfigurationId = m_rootConfigId + _CONFIG_TREEVIEWSTYLES;

            IConfiguration treeViewStylesConfiguration = m_configModel.GetConfiguration(s_treeViewStylesConfigurationId);

            if (treeViewStylesConfiguration == null)
            {
                new Common.ExtGUILibraryException(
                    "TreeViewScreenPanelSetting::LoadTreeViewStyles()",
                    _EXCEPTION_MODEL_HAS_NO_CONFIG,
                    new string[]
                        {
                            s_treeViewStylesConfigurationId
                        });
                ;

                return;
            }

            // Each sub-configuration describes the styles of one tab; a null list loads no styles.
            IList<IConfiguration> treeViewStyles = treeViewStylesConfiguration.GetSubConfigurations();

            if (treeViewStyles != null)
            {
                foreach (IConfiguration treeViewStyle in treeViewStyles)
                {
                    // Read TabId attribute.
                    string tabId = null;

                    // The tab id is read through AsString, so any attribute type is accepted as
                    // long as it yields a non-empty string.
                    IExtendedAttribute treeViewStyleAttribute = treeViewStyle.GetAttribute(_ATTTRIB_TABID);
                    if (treeViewStyleAttribute != null)
                    {
                        tabId = treeViewStyleAttribute.AsString();
                    }

                    // A sub-configuration whose tabId is missing or empty is skipped with
                    // continue, and the remaining sub-configurations still load.
                    if (string.IsNullOrEmpty(tabId))
                    {
                        new Common.ExtGUILibraryException(
                            "TreeViewScreenPanelSetting::LoadTreeViewStyles()",
                            _EXCEPTION_CONFIG_HAS_NO_WELL_FORMED_ATTRIB,
                            new string[]
                                {
                                    treeViewStyle.Id,
                                    _ATTTRIB_TABID
                                });
                        ;

                        continue;
                    }

                    StylesSetting treeViewStyleSettings = new StylesSetting();

                    // Sub-configurations that share a tab id merge into one StylesSetting; in that
                    // case the instance just created is dropped and the stored one is filled
                    // instead.
                    if (!m_treeViewStyleSettings.ContainsKey(tabId))
                    {
                        m_treeViewStyleSettings.Add(tabId, treeViewStyleSettings);
                    }
                    else
                    {
                        treeViewStyleSettings = m_treeViewStyleSettings[tabId];
                    }

                    // The child id is the parent's Id, a ".", then "Styles"; for example, "Blue"
                    // gives "Blue.Styles".
                    IConfiguration styleDefinitionsConfiguration =
                        treeViewStyle.GetSubConfiguration(treeViewStyle.Id + _SUBCONFIGID_SEPARATOR + _SUBCONFIG_STYLES);

                    // Without a Styles sub-configuration no definitions are added, yet the
                    // applications below are still read against whatever definitions the tab
                    // already has.
                    if (styleDefinitionsConfiguration == null)
                    {
                        new Common.ExtGUILibraryException(
                            "TreeViewScreenPanelSetting::LoadTreeViewStyles()",
                            _EXCEPTION_CONFIG_HAS_NO_SUBCONFIG,
                            new string[]
                                {
                                    treeViewStyle.Id,
                                    _SUBCONFIG_STYLES
                                });
                    }
                    else
                    {
                        // A null parameter list adds no definitions for this sub-configuration.
                        IList<IParameter> styleDefinitions = styleDefinitionsConfiguration.GetParameters();

                        if (styleDefinitions != null)
                        foreach (IParameter styleDefinition in styleDefinitions)
                        {
                            StyleDefinitionSetting styleDefinitionSetting = new StyleDefinitionSetting(styleDefinition);

                            // Remove followed by Add replaces the entry, so a later definition
                            // with the same Id overrides an earlier one, even one from another
                            // sub-configuration for the same tab.
                            if (treeViewStyleSettings.DefinitionSettings.ContainsKey(styleDefinitionSetting.Id))
                            {
                                treeViewStyleSettings.DefinitionSettings.Remove(styleDefinitionSetting.Id);
                            }

                            treeViewStyleSettings.DefinitionSettings.Add(styleDefinitionSetting.Id,
                                                                         styleDefinitionSetting);
                        }
                    }

                    // Applications are read after definitions because each StyleApplicationSetting
                    // is built with the tab's DefinitionSettings dictionary; swapping the two
                    // blocks would give it only the definitions loaded so far.
                    IConfiguration styleApplicationsConfiguration =
                        treeViewStyle.GetSubConfiguration(treeViewStyle.Id + _SUBCONFIGID_SEPARATOR +
                                                          _SUBCONFIG_STYLESAPPLICATIONS);

                    if (styleApplicationsConfiguration == null)
                    {
                        new Common.ExtGUILibraryException(
                            "TreeViewScreenPanelSetting::LoadTreeViewStyles()",
                            _EXCEPTION_CONFIG_HAS_NO_SUBCONFIG,
                            new string[]
                                {
                                    treeViewStyle.Id,
                                    _SUBCONFIG_STYLESAPPLICATIONS
                                });
                    }
                    else
                    {
                        // A null parameter list adds no applications for this sub-configuration.
                        IList<IParameter> styleApplications = styleApplicationsConfiguration.GetParameters();

                        if (styleApplications != null)
                        foreach (IParameter styleApplication in styleApplications)
                        {
                            StyleApplicationSetting styleApplicationSetting = new StyleApplicationSetting(
                                styleApplication,
                                treeViewStyleSettings.DefinitionSettings);

                            // The same override rule as for definitions applies: the last
                            // application read with a given Id is the one kept.
                            if (treeViewStyleSettings.ApplicationSettings.ContainsKey(styleApplicationSetting.Id))
                            {
                                treeViewStyleSettings.ApplicationSettings.Remove(styleApplicationSetting.Id);
                            }

                            treeViewStyleSettings.ApplicationSettings.Add(styleApplicationSetting.Id,
                                                                          styleApplicationSetting);
                        }
                    }
                }
            }
        }

        #endregion Methods
    }

    /// <summary>
    ///     Represents the styles settings.
    /// </summary>
    /// <version number="1.4.9">This version number.</version>
    /// <date>2007/07/25</date>
    internal sealed class StylesSetting
    {
        #region Members

        /// <summary>
        ///     The style definitions.
        /// </summary>
        private readonly Dictionary<string, StyleDefinitionSetting> m_styleDefinitionSettings =
            new Dictionary<string, StyleDefinitionSetting>();

        /// <summary>
        ///     The style applications.
        /// </summary>
        private readonly Dictionary<string, StyleApplicationSetting> m_styleApplicationSettings =
            new Dictionary<string, StyleApplicationSetting>();

        #endregion Members

        #region Accessors

        /// <summary>
        ///     Style definitions settings.
        /// </summary>
        public Dictionary<string, StyleDefinitionSetting> DefinitionSettings
        {
            // Filled by LoadTreeViewStyles and keyed by style definition Id; a definition read
            // later with a repeated Id replaces the earlier one.
            get { return m_styleDefinitionSettings; }
        }

        /// <summary>
        ///     Style applications settings.
        /// </summary>
        public Dictionary<string, StyleApplicationSetting> ApplicationSettings
        {
            // Keyed by style application Id; each entry was built with this same object's
            // DefinitionSettings, so it shares the definitions of the same tab.
            get { return m_styleApplicationSettings; }
        }

        #endregion Accessors

        #region Methods

        /// <summary>
        ///     Constructor.
        /// </summary>
        public StylesSetting()
        {
        }

        #endregion Methods
    }
}
