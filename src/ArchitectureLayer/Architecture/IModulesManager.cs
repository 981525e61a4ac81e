/*
 * Declares the kernel's module operations: reloading and then post-initializing the dynamic
 * modules, loading and saving all module data as one XmlDocument, and recording which elements
 * must be initialized before a given element. It also passes on to the modules a change in a
 * domain's informations list and the arrival or removal of a remote domain.
 */
using System.Collections.Generic;
using System.Xml;

namespace ArchitectureLayer.Architecture
{
	/// <summary>
	/// The kernel modules manager: loads, links, initializes and saves the modules of the domain.
	/// </summary>
	public interface IModulesManager
	{
		bool UpdateDynamicModules(List<string> modulesToUnload, string modulesToLoad, string modulesContext);

		void PostInitializeDynamicModules();

		bool LoadModulesData(XmlDocument modulesData);

		XmlDocument SaveModulesData();

		void RegisterInitializationDependencies(IArchitectureElement architectureElement, List<IArchitectureElement> requiredInitializedElements);

		void UnregisterInitializationDependencies(IArchitectureElement architectureElement);

		void NotifyDomainInformationsListChanged(string domainId, List<string> addedInformations, List<string> removedInformations);

		void NotifyDomainAdded(string addedRemoteDomainId, List<string> addedRemoteDomainInformationsList);

		void NotifyDomainRemoved(string removedRemoteDomainId);
	}
}
