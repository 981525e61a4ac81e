namespace KernelInterfaces.Architecture
{
	/// <summary>
	/// Level of the user logged in the frame.
	/// </summary>
	public enum UserLevel
	{
		Observer,
		USER = Observer,
		Operator,
		Maintenance,
		PlanningEngineer
	}
}
