namespace ArchitectureLayer.Informations
{
	/// <summary>
	/// Visibility of an information: a public one is also published to the other domains.
	/// </summary>
	public enum InformationVisibility
	{
		Private,
		PROTECTED = Private,
		Public
	}
}
