using ArchitectureLayer.Architecture;

namespace ArchitectureLayer.Informations
{
	/// <summary>
	/// The kernel informations store: registers the informations of the architecture elements and
	/// notifies their subscribers, in this domain and in the remote ones.
	/// </summary>
	public interface IInformationsManager
	{
		void AllowNotifications(bool allow);

		string GetDomainInformation(string domainId, string infoId);

		void RegisterInformation(Information informationToRegister);

		void UnregisterInformation(string infoId);

		void UnregisterInformations(IArchitectureElement owner);

		bool SubscribeToDomainInformationChange(string domainId, string infoId, IInformationSubscriber subscriber);

		bool UnsubscribeFromDomainInformationChange(string domainId, string infoId, IInformationSubscriber subscriber);

		void UnsubscribeInformationChanges(IArchitectureElement owner);

		string GetDtmId();
	}
}
