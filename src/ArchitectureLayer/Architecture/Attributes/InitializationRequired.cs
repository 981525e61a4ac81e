namespace ArchitectureLayer.Architecture.Attributes
{
	/// <summary>
	/// Tells whether the provider of a consumed port must be initialized before its consumer.
	/// </summary>
	public enum InitializationRequired
	{
		Without,
		Optional = Without,
		YES,
		Yes = YES,
		True = YES
	}
}
