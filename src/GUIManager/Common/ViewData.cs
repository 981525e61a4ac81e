using GUIManager.Services;

namespace GUIManager.Common
{    
    /// <summary>
    /// Store View's UIs data
    /// </summary>
    public class ViewData
    {
        /// <summary>
        /// View id
        /// </summary>
        private string id;

        /// <summary>
        /// associated GraphicalService
        /// </summary>
        GUIGraphicalService graphicalService;

        /// <summary>
        /// The service reference is fixed at construction; the class exposes no setter, only the
        /// getter below.
        /// </summary>
        public ViewData(string viewId, GUIGraphicalService graphicalService)
        {
            this.id = viewId;
            this.graphicalService = graphicalService;
        }

        /// <summary>
        /// Grt view id
        /// </summary>
        public string Id
        {
            get { return id; }
        }

        /// <summary>
        /// Gets and sets the GraphicalService associated witht the view.
        /// </summary>
        /// <value>The screen container.</value>
        public GUIGraphicalService GraphicalService
        {
            get { return this.graphicalService; }
        }
    }
}
