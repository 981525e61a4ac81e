using ArchitectureLayer.Architecture;

namespace ScopePanel.UserFunction
{
    /// <summary>
    /// ScopeAddTraceCommentService is a user service to add a comment to a trace.
    /// </summary>
    public class ScopeAddTraceCommentService : ScopeFunction
    {
        #region Constant

        private const string _functionModelId = "ScopeAddTraceCommentService";
        private const string _ServiceId = "ScopeAddTraceCommentService";
        
        #endregion

        #region Constructor

        /// <summary>
		/// ScopeAddTraceCommentService constructor.
		/// The serviceId is "ScopeAddTraceCommentService"
		/// </summary>	
		/// <param name="serviceOwner">Service owner necessary to post commands</param>	
		public ScopeAddTraceCommentService(IArchitectureElement serviceOwner) : base(_ServiceId, _functionModelId, serviceOwner)
        {
        }

        #endregion
        
        #region Protected Methods

        /// <summary>
        /// Method used to execute the service
        /// Add Trace Comment
        /// </summary>
        /// <returns> Service execution status </returns>
        protected override bool ExecuteFunction()
        {
            // Returns false only when ScopeGui is null.
            if (ScopeGui != null)
            {
                // With no view attached nothing is done, yet the service still reports success.
                if (ScopeGui.Controller.View != null)
                {
                   ScopeGui.Controller.View.AddTraceComment();
                }
                return true;
            }
            return false;
        }

        #endregion
    }
}
