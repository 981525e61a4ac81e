namespace KernelInterfaces.Architecture
{
	/// <summary>
	/// The public informations of the kernel, as the technological layer reads and follows them.
	/// </summary>
	public interface IInformationsProvider
	{
		string GetInformation(string infoId);

		string GetInformationList();

		bool SubscribeToInformationChange(string infoId);

		bool UnsubscribeToInformationChange(string infoId);

		void NotifyARemoteInformationChanged(string infoId, string newValue, string domainId);

		void NotifyRemoteInformationListChanged(string domainId, string newInfoList);

		void NotifyDomainAdded(string remoteDomainId);
	}
}
