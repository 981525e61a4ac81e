using System;

namespace RENLAVO.FM
{
    /// <summary>
    /// Class of constant definitions
    /// </summary>
    internal static class ConstantValues
    {
        #region Public consts

        /// <summary>
        /// First index of an XML node list
        /// </summary>
        public const int _XmlNodesListFirstIndex = 0;

        /// <summary>
        /// First index of a list
        /// </summary>
        public const int _ListFirstIndex = 0;

        /// <summary>
        /// First index of an array
        /// </summary>
        public const int _ArrayFirstIndex = 0;

        /// <summary>
        /// First index of a character chain
        /// </summary>
        public const int _StringFirstIndex = 0;

        /// <summary>
        /// XPath XML element separator
        /// </summary>
        public const string _XPathElementSeparator = "/";

        /// <summary>
        /// Definition of space character
        /// </summary>
        public const string _Space = " ";

        /// <summary>
        /// Index of the configuration of functions in the ItemConfiguration class
        /// </summary>
        public const int _FUNCTIONS_CONFIGURATION_INDEX = 0;

        #endregion
    }
}
