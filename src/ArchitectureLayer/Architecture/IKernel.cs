/*
 * Declares the kernel as the architecture elements use it: the domain id and system tag, an
 * optional module-id update flag, and a user level that callers may also set. It exposes the
 * modules, informations, services, states and files managers, the message executor and the
 * elements provider. It also resolves paths under the data, bitmaps and bin folders, reads keys
 * from the PS3DB store, and takes a notice that the architecture has changed.
 */
using System.Collections.Generic;
using ArchitectureLayer.Architecture.States;
using ArchitectureLayer.Informations;
using ArchitectureLayer.Services;
using CommonTools.IO;
using KernelInterfaces.Architecture;

namespace ArchitectureLayer.Architecture
{
	/// <summary>
	/// The kernel as the architecture elements see it: its managers, its folders and the product
	/// database.
	/// </summary>
	public interface IKernel
	{
		string DomainId { get; }

		string SystemTag { get; }

		bool? ModuleIdUpdateRequired { get; }

		UserLevel UserLevel { get; set; }

		IModulesManager ModulesManager { get; }

		IInformationsManager InformationsManager { get; }

		IServicesManager ServicesManager { get; }

		IStatesManager StatesManager { get; }

		IFilesManager FilesManager { get; }

		IMessageExecutor MessageExecutor { get; }

		ElementsProvider.ElementsProvider ElementsProvider { get; }

		string GetFullAbsoluteDataPath(IArchitectureElement archiElement, string dataRelativePath);

		string GetFullAbsoluteBitmapsPath(string bitmapRelativePath);

		string GetFullAbsoluteBinPath(string binRelativePath);

		string ReadPS3DBValue(string relativePath);

		string ReadPS3DBValueFromRoot(string path);

		List<string> GetPS3DBSubPropertiesKeys(string propertyName);

		void NotifyArchitectureUpdated();
	}
}
