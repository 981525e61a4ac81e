using System;
using System.Collections.Generic;

namespace Consistency
{
    public interface IInstallComponents
    {
        /// <summary>
        /// Prepare settings to remove an existing component from the database.
        /// </summary>
        /// <param name="componentToRemove">Component to remove</param>
        /// <param name="installedDatabase">List of installed component to updadate according to the component removal.
        /// </param>
        /// Throws exeption: ArgumentNullException, InvalidOperationException.
        void RemoveComponent(XmlDocumentCom componentToRemove, XmlDocumentCom installedDatabase);

        /// <summary>
        /// Prepare settings to install a new component in a new version of a Software.
        /// </summary>
        /// <param name="componentToInstall">Component to install</param>
        /// <param name="installedDatabase">List of installed component which interfere
        /// with the new component installation.
        /// </param>
        /// <returns>
        /// Return an error list regardless of verdict.
        /// </returns>
        /// Throws exeption: ArgumentNullException, InvalidOperationException.
        ErrorList InstallComponent(XmlDocumentCom componentToInstall, XmlDocumentCom installedDatabase);

        /// <summary>
        /// Prepare settings to install new components in a new version of a Software.
        /// </summary>
        /// <param name="componentToInstall">list of components to install</param>
        /// <param name="installedDatabase">List of installed component which interfere
        /// with the new component installation.
        /// </param>
        /// <returns>
        /// Return an error list regardless of verdict.
        /// </returns>
        /// Throws exeption: ArgumentNullException, InvalidOperationException.
        ErrorList InstallComponents(List <XmlDocumentCom> componentToInstall,
            XmlDocumentCom installedDatabase);
    }
}
