namespace KernelInterfaces.Techno
{
	/// <summary>
	/// The informations of the other domains (the frame and the other DTMs), as the kernel reads
	/// and follows them.
	/// </summary>
	public interface IRemoteInformationProvider
	{
		string GetDtmID();

		string GetRemoteInformation(string domainId, string infoId);

		string GetRemoteInformationList(string domainId);

		void NotifyInformationChanged(string infoId, string newValue);

		void NotifyInformationListChanged(string newValue);

		bool SubscribeToRemoteInformationChange(string domainId, string infoId);

		bool UnsubscribeToRemoteInformationChange(string domainId, string infoId);
	}
}
