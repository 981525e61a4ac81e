using System.Collections.Generic;
using ArchitectureLayer.Architecture.ElementsProvider;

namespace ArchitectureLayer.Languages
{
	/// <summary>
	/// The translations manager of a domain, fed by the modules with their translation files.
	/// </summary>
	public interface ILanguagesManager : IAccessible
	{
		void Activate();

		void AddTranslationsFromFiles(string ownerId, string[] rulesPath);

		void RemoveTranslation(string ownerId);

		void SetCurrentLanguage(int languageId);

		IEnumerable<int> GetSupportedLanguages();
	}
}
