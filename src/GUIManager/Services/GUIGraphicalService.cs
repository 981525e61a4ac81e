using System;
using System.Drawing;
using System.Windows.Forms;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.HMI;
using ArchitectureLayer.Services;
using GUILibraryInterfaces.UIPresenter;
using GUIManager.Manager;
using GUILibraryInterfaces.BaseClassContainer;

namespace GUIManager.Services
{    
    /// <summary>
    /// GUIGraphicalService
    /// </summary>
    [DefaultService(true)]
    public class GUIGraphicalService : GraphicalService
    {
        /// <summary>
        /// The screen responsible for presenting views
        /// </summary>
        private IDomainScreen screen;

        /// <summary>
        /// The GUiProvider
        /// </summary>
        IGUIProvider uiProvider;

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the GUIGraphicalService class.
        /// </summary>
        /// <param name="guiProvider">The GUI manager</param>
        /// <param name="serviceId">The service identifier.</param>
        /// <param name="serviceOwner">The service owner.</param>
        /// <param name="panelToLoad">the panel to load.</param>
        public GUIGraphicalService(IGUIProvider guiProvider, string serviceId, IServiceOwner serviceOwner, IPanelContainer panelToLoad)
            : base(serviceId, serviceOwner)
        {
            this.uiProvider = guiProvider;
        }

        #endregion

        /// <summary>
        /// Get or Make a screen instance to use to display requested view
        /// </summary>
        protected override bool InstanciateNewScreen()
        {
            // The measured duration is never used or reported.
            DateTime dt = DateTime.Now;
            // Registers the view by this service's id, and returns whether a screen could be
            // provided.
            bool ok = this.uiProvider.RegisterViewToDisplay(this.id);
            DateTime dt1 = DateTime.Now;
            TimeSpan ts2 = dt1 - dt;

            return ok;
        }

        /// <summary>
        /// Same as above, and also returns the size of the content container.
        /// </summary>
        protected override bool InstanciateNewScreen(out Size controlSize)
        {
            DateTime dt = DateTime.Now;
            bool ok = this.uiProvider.RegisterViewToDisplay(this.id, out controlSize);
            DateTime dt1 = DateTime.Now;
            TimeSpan ts2 = dt1 - dt;

            return ok;
        }
       

        #region Delegates

        private delegate void SetPanelDelegate(Control panel);
        #endregion

    }
}
