using System.ComponentModel;
using GUILibraryInterfaces.Common;

namespace GUILibraryInterfaces.BaseClassContainer
{
    /// <summary>
    /// Place holder inside a panel for another panel, named by PSReferencedPanelId. The HMI
    /// manager loads the referenced panel into it as its only child control.
    /// </summary>
    public class ReferencedPanelContainer : PanelContainer
    {
        private PSReferencedPanel psReferencedPanelId = new PSReferencedPanel();

        /// <summary>
        /// Id of the panel to display inside this container
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Description("the unique identifier from the refenced panel to display")]
        [Category(Constants.PS_PROPERTIES_CATEGORY_NAME)]
        public PSReferencedPanel PSReferencedPanelId
        {
            get { return psReferencedPanelId; }
            set { psReferencedPanelId = value; }
        }

        /// <summary>
        /// UI owner of the referenced panel
        /// </summary>
        public string UIOwnerName { get; set; }

        /// <summary>
        /// The panel loaded in this container, or null
        /// </summary>
        [Browsable(false)]
        public PanelContainer ReferencedPanel
        {
            get { return Controls.Count > 0 ? Controls[0] as PanelContainer : null; }
        }

        /// <summary>
        /// True when a panel is loaded in this container
        /// </summary>
        public bool HasChild()
        {
            return Controls.Count > 0;
        }

        /// <summary>
        /// Builds the layout of the loaded panel
        /// </summary>
        public override void BuildLayout(string context)
        {
            base.BuildLayout(context);
            if (ReferencedPanel != null) ReferencedPanel.BuildLayout(context);
        }

        /// <summary>
        /// Destroys the layout of the loaded panel
        /// </summary>
        public override void DestroyLayout()
        {
            if (ReferencedPanel != null) ReferencedPanel.DestroyLayout();
            base.DestroyLayout();
        }
    }
}
