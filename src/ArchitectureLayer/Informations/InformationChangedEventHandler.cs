namespace ArchitectureLayer.Informations
{
	/// <summary>
	/// Handler called when the value of an information changes.
	/// </summary>
	public delegate void InformationChangedEventHandler(string infoId, string newValue);
}
