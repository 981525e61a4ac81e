using ArchitectureLayer.Services;

namespace RENLAVO.SysDev.Device
{
	/// <summary>
	/// Superclass for all services directly related to a function in the function list of the system device
	/// </summary>
	public abstract class GraphicalFunctionService : GraphicalService, IFunctionService
	{
		/// <summary>
		/// Id of the function in the menu list
		/// </summary>
		protected string functionModelId;
		
		/// <summary>
		/// Creates a GraphicalFunctionService
		/// </summary>
		/// <param name="myFunctionModelId">Function model id</param>
		/// <param name="serviceId">ID of the service</param>
		protected GraphicalFunctionService (string myFunctionModelId, string serviceId, IServiceOwner serviceOwner) : base(serviceId, serviceOwner)
		{
			// Kept apart from the service id, so a service can be looked up by either the function
			// model id or its own id.
			this.functionModelId = myFunctionModelId;
		}
		
		#region IFunctionService Implementation
		/// <summary>
		/// Function Id
		/// </summary>
		public string FunctionModelId
		{
			get
			{
				return functionModelId;
			}
		}
		
		/// <summary>
		/// Function Id
		/// </summary>
		string IFunctionService.Id
		{
			// Explicit implementation forwarding to the inherited service id, not the function
			// model id.
			get
			{
				return this.Id;
			}
		}
		#endregion IFunctionService Implementation
		
	}
}
