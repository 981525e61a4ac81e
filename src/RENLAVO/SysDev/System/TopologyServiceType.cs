namespace RENLAVO.SysDev.System
{
	/// <summary>
	/// Kind of topology service to perform (argument 0 of the "TopologyService" service)
	/// </summary>
	public enum TopologyServiceType
	{
		None,
		BeforeTopologyUpdate,
		AfterTopologyUpdate
	}
}
