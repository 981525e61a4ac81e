/*
 * Carries out install and remove requests on COM-wrapped XML documents by passing their underlying
 * XmlDocument objects to ConsistencyChecker and InstallationParser. Installing checks the
 * component against the installed database. Through ConsistencyChecker, it then replaces the
 * database document's content with the parser's updated copy and returns the recorded messages
 * whatever the outcome. Removing copies the parser's working database back in the same way.
 */
using System;
using System.Collections.Generic;

namespace Consistency
{
    public class ComponentInstaller : IInstallComponents
    {
        // ===== Private constants ============================================
        private const string _ComponentToInstallParamString = "componentToInstall";
        private const string _InstalledDatabase = "installedDataBase";
        private const string _Errors = "errors";

        // ===== Instance methds ==============================================
        public void RemoveComponent(XmlDocumentCom componentToRemove, XmlDocumentCom installedDatabase)
        {
            InstallationParser Installer = new InstallationParser(componentToRemove.GetXmlDocument(),
                                                installedDatabase.GetXmlDocument());

            Installer.removeComponent();

            // The parser edits its own copy of the database, so the removal reaches the caller
            // only by replacing the wrapped document's markup here.
            installedDatabase.GetXmlDocument().InnerXml = Installer.NewDatabase.InnerXml;
        }

        // ===========================================================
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
        public ErrorList InstallComponent(XmlDocumentCom componentToInstall, XmlDocumentCom installedDatabase)
        {
            if (componentToInstall == null)
            {
                throw new ArgumentNullException(_ComponentToInstallParamString);
            }

            if (installedDatabase == null)
            {
                throw new ArgumentNullException(_InstalledDatabase);
            }

            ConsistencyChecker Checker = new ConsistencyChecker();

            // Before returning the messages, ConsistencyChecker overwrites installedDatabase's
            // document with the updated copy, so the caller sees installs and updates even when
            // errors were recorded.
            ErrorList Notify = Checker.CheckConsistency(componentToInstall.GetXmlDocument(),
                installedDatabase.GetXmlDocument());

            return (Notify);
        }

        // ===========================================================
        public ErrorList InstallComponents(List <XmlDocumentCom> componentToInstall,
            XmlDocumentCom installedDatabase)
        {
            if (componentToInstall == null)
            {
                throw new ArgumentNullException(_ComponentToInstallParamString);
            }

            if (installedDatabase == null)
            {
                throw new ArgumentNullException(_InstalledDatabase);
            }

            ErrorList errors = new ErrorList();

            // Components are handled in list order against the same database document, so each one
            // is checked against what the earlier ones installed, and their messages are appended
            // in that order. An empty list returns an empty ErrorList.
            foreach (XmlDocumentCom NewComponent in componentToInstall)
            {
                errors.addAll(InstallComponent(NewComponent, installedDatabase));
            }

            return (errors);
        }
    }
}
