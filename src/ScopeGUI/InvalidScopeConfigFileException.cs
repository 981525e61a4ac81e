using System;

namespace ScopeGUI
{
    /// <summary>
    /// Exception is raised whenever ScopeConfiguration.xml file is invalid.
    /// </summary>
    public class InvalidScopeConfigFileException:Exception
    {
        /// <summary>
        /// Default constructor.
        /// </summary>
        public InvalidScopeConfigFileException()
        {
        }
    }
}
