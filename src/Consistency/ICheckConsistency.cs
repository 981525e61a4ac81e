using System.Xml;

namespace Consistency
{
    /// <summary>
    /// Interface to be implemented by all classes implementing a consistency check
    /// </summary>
    public interface ICheckConsistency
    {
        /// <summary>
        /// Check consistency between the two provided installation bases. 
        /// </summary>
        /// <param name="componentToInstall">New component to install</param>
        /// <param name="installedDatabase">Database containing present installed
        /// components referencement.  This parameter can receive new information for the
        /// database base on installation compatibility between component and packages.
        /// It can contain information after the execution of the consistency check.</param>
        /// <param name="errors">Xml Document that will contain the notification following
        /// the consistency check.  It can contain information regardless of the 
        /// installation verdict.
        /// </param>
        void CheckConsistency(XmlDocument componentToInstall, 
            XmlDocument installedDatabase,
            XmlDocument errors);

        /// <summary>
        /// Check the consistency of all elements contained in the database.  
        /// </summary>
        /// <param name="installedDatabase">Database containing present installed
        /// components referencement.  This parameter can receive new information for the
        /// database base on installation compatibility between component and packages.
        /// It can contain information after the execution of the consistency check.</param>
        /// <returns>An error list containing information regardless of the 
        /// installation verdict.
        /// </returns>
        ErrorList CheckConsistency(XmlDocumentCom installedDatabase); 
    }
}
