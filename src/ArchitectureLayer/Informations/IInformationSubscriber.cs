using ArchitectureLayer.Architecture;

namespace ArchitectureLayer.Informations
{
	/// <summary>
	/// Subscriber told of the changes of a domain information.
	/// </summary>
	public interface IInformationSubscriber
	{
		IArchitectureElement Owner { get; }

		void NotifyDomainInformationChanged(string domainId, string infoId, string newValue);
	}
}
