using ArchitectureLayer.Architecture;

namespace ScopePanel.UserFunction
{
    /// <summary>
    /// ScopeCopyTraceImageService is a user service to save trace graph image.
    /// </summary>
    public class ScopeCopyTraceImageService : ScopeFunction
    {
        #region Constant

        private const string _functionModelId = "ScopeCopyTraceImageService";
        private const string _ServiceId = "ScopeCopyTraceImageService";
        
        #endregion

        #region Constructor

        /// <summary>
		/// ScopeCopyTraceImageService constructor.
		/// The serviceId is "ScopeCopyTraceImageService"
		/// </summary>	
		/// <param name="serviceOwner">Service owner necessary to post commands</param>	
		public ScopeCopyTraceImageService(IArchitectureElement serviceOwner) : base(_ServiceId, _functionModelId, serviceOwner)
        {
        }

        #endregion
    
        #region Protected Methods

        /// <summary>
        /// Method used to execute the service
        /// Copy Trace Image
        /// </summary>
        /// <returns> Service execution status </returns>
        protected override bool ExecuteFunction()
        {
            // Returns false only when ScopeGui is null.
            if (ScopeGui != null)
            {
                // With no view attached no image is saved, yet the service still reports success.
                if (ScopeGui.Controller.View != null)
                {
                          ScopeGui.Controller.View.SaveCopyTraceImage();
                }
                return true;
            }
            return false;
        }

        #endregion
    }
}
