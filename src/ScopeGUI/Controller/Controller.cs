namespace ScopeGUI.Controller
{
    using System;

    /// <summary>
    /// Generic controller class
    /// </summary>
    /// <typeparam name="T">Type of the generic view of the controller</typeparam>
    public abstract class Controller<T>
    {
        /// <summary>
        /// The generic view
        /// </summary>
        private T view;

        /// <summary>
        /// Service manager singleton.
        /// </summary>
        protected Services.ServiceManager servicesManager;

        /// <summary>
        /// Gets or sets the view and informs the controller that view has been set
        /// </summary>
        public T View
        {
            get
            {
                return this.view;
            }

            set
            {
                // Loading is raised around OnViewSet so that setters run while the view fills
                // itself do not push a configuration to the scope.
                this.Loading = true;
                this.view = value;
                this.OnViewSet();
                // If OnViewSet throws, Loading stays true and every later ConfigureScopeService
                // call is silently skipped.
                this.Loading = false;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether widget being loaded.
        /// </summary>
        private bool Loading { get; set; }

        /// <summary>
        /// This method is invoked during the set of the controller View.
        /// </summary>
        protected virtual void OnViewSet()
        {
        }

        protected Controller(Services.ServiceManager serviceManager)
        {
            this.servicesManager = serviceManager;
        }

        /// <summary>
        /// Notify the Scope Service that something has change in the scope settings.
        /// </summary>
        protected void ConfigureScopeService()
        {
            // Changes made during view loading are ignored here; the scope is configured only on
            // user-driven changes.
            if (this.Loading)
            {
                return;
            }

            Architecture.IScopeServices scopeSrv = this.servicesManager.GetService<Architecture.IScopeServices>();
            scopeSrv.ConfigureScope();
        }
    }
}
