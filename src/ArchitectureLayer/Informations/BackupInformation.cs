namespace ArchitectureLayer.Informations
{
	/// <summary>
	/// Information placed into History queues fo instance
	/// </summary>
	internal class BackupInformation : Information
	{
		/// <summary>
		/// Ctor: Duplicates an instanciated information
		/// </summary>
		public BackupInformation(Information informationToCopy):
			base(informationToCopy.Id, informationToCopy.FullId, informationToCopy.Visibility, informationToCopy.Value)
		{
		}
	}
}
