namespace ArchitectureLayer.Services
{
	/// <summary>
	/// Answer of the service authorization check.
	/// </summary>
	public enum ServiceResult
	{
		Rejected,
		ServiceRejected = Rejected,
		Cancelled,
		Accepted,
		ServiceAccepted = Accepted,
		Success
	}
}
