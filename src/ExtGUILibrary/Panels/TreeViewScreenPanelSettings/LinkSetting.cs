/*
 * Immutable holder for one link's eight values, seven string identifiers and an IExtendedAttribute
 * for the data source label, all set once by the constructor and readable afterwards.
 */
using ParametersManager.Valorizations.Attributes;

namespace ExtGUILibrary.Panels.TreeViewScreenPanelSettings
{
    public sealed class LinkSetting
    {
        /// <summary>
        /// Two parameters change names on the way in: clientOwnId becomes ClientOwnerId and
        /// linkIdentifier becomes Id, while the rest map to the property of the same name. No
        /// argument is checked, so nulls are stored as given.
        /// </summary>
        public LinkSetting(
            string clientOwnId,
            string linkIdentifier,
            string tabId,
            string representationId,
            string treeViewStructureNodeId,
            string dataSourceId,
            IExtendedAttribute dataSourceLabelAttr,
            string panelId)
        {
            this.ClientOwnerId = clientOwnId;
            this.Id = linkIdentifier;
            this.TabId = tabId;
            this.RepresentationId = representationId;
            this.TreeViewStructureNodeId = treeViewStructureNodeId;
            this.DataSourceId = dataSourceId;
            this.DataSourceLabelAttr = dataSourceLabelAttr;
            this.PanelId = panelId;
        }

        public string ClientOwnerId
        {
            get;
            // Private setters mean only the constructor assigns these values, so every later read
            // returns what it stored.
            private set;
        }

        public string Id
        {
            get;
            private set;
        }

        public string TabId
        {
            get;
            private set;
        }

        public string RepresentationId
        {
            get;
            private set;
        }

        public string TreeViewStructureNodeId
        {
            get;
            private set;
        }

        public string DataSourceId
        {
            get;
            private set;
        }

        public IExtendedAttribute DataSourceLabelAttr
        {
            get;
            private set;
        }

        public string PanelId
        {
            get;
            private set;
        }
    }
}
