using System;
using System.Xml;

namespace Consistency
{
    public class ConsistencyChecker : ICheckConsistency
    {
        // ===== Private constants ============================================
        private const string _InstalledDatabase = "InstalledDatabase";

        // ===== Instance methods =============================================
        public void CheckConsistency(XmlDocument componentToInstall, 
            XmlDocument installedDatabase,
            XmlDocument errors)
        {
            ErrorList Errors = CheckConsistency(componentToInstall, 
                installedDatabase);

            // Clears the target first, because DumpToXml appends a declaration and a root, and a
            // second root would be rejected.
            errors.RemoveAll();

            Errors.DumpToXml(errors);

        }
        // ===========================================================
        /// <summary>
        /// Check consistency between the two provided installation bases.
        /// </summary>
        /// <param name="componentToInstall">
        /// New component to install
        /// </param>
        /// <param name="installedDatabase">
        /// Database containing present installed components referencement.
        /// </param>
        /// <returns>
        /// Returns an error enumeration base on info and errors.
        /// </returns>
        public ErrorList CheckConsistency(XmlDocument componentToInstall, XmlDocument installedDatabase)
        {
            // Only the database is checked for null here. A null componentToInstall makes the
            // parser fail later, when the component's information is read.
            if (installedDatabase == null)
            {
                throw new ArgumentNullException(_InstalledDatabase);
            }

            InstallationParser Parser = new InstallationParser(componentToInstall,
                installedDatabase);

            // The order matters. CheckPackagesVersion and CheckPackagesObsolescence fill the
            // parser's package list, and rules 1 and 2 work only on that list.
            Parser.CheckComponentVersion();
            Parser.CheckPackagesVersion();
            Parser.CheckPackagesObsolescence();
            Parser.CheckConsistencyRule1();
            Parser.CheckConsistencyRule2();

            // The caller's document is overwritten with the updated copy. This happens even when
            // errors were reported.
            installedDatabase.InnerXml = Parser.NewDatabase.InnerXml;

            return Parser.GetErrorMessages();
        }

        // ===========================================================
        /// <summary>
        /// Check consistency between the two provided installation bases.
        /// </summary>
        /// <param name="installedDatabase">
        /// Database containing present installed components referencement.
        /// </param>
        /// <returns>
        /// Returns an error enumeration base on info and errors.
        /// </returns>
        public ErrorList CheckConsistency(XmlDocumentCom installedDatabase)
        {
            if (installedDatabase == null)
            {
                throw new ArgumentNullException(_InstalledDatabase);
            }

            // Audits every installed component against every package. The database is not modified
            // and no component is installed.
            InstallationParser Parser = new InstallationParser(installedDatabase.GetXmlDocument());

            Parser.CheckInstalledDatabase();

            return Parser.GetErrorMessages();
        }

    }
}
