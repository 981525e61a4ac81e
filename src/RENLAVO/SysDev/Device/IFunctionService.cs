namespace RENLAVO.SysDev.Device
{
	/// <summary>
	/// Interface of the services directly related to a function in the function list of a device
	/// </summary>
	public interface IFunctionService
	{
		/// <summary>
		/// Id of the service
		/// </summary>
		string Id
		{
			get;
		}

		/// <summary>
		/// Id of the function in the functions model
		/// </summary>
		string FunctionModelId
		{
			get;
		}
	}
}
