using System;

namespace ScopeGUI
{
    /// <summary>
    /// This exception is raised whenever a parameter is not found in the
    /// configuration file.
    /// </summary>
    public class ParameterNotFoundException : Exception
    {
        private string parameterPath;

        /// <summary>
        /// Exception Constructor
        /// </summary>
        /// <param name="path">The parameter path</param>
        public ParameterNotFoundException(string path)
        {
            parameterPath = path;
        }

        /// <summary>
        /// The parameter path
        /// </summary>
        public string ParameterPath
        {
            get { return parameterPath; }
            set { parameterPath = value; }
        }
    }
}
