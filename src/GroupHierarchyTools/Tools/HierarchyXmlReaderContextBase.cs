using System;

using Tools.Xml; 

namespace GroupHierarchyTools.Tools 
{
    /// <summary> 
    /// this class is a base for a loading context for a software model description. 
    /// </summary> 
    public class HierarchyXmlReaderContextBase 
    {
        #region Attributes 
        private Version version; 
        #endregion Attributes 

        #region properties 
        /// <summary>
        /// Stored here without any use in the code shown.
        /// </summary>
        public Version ModelVersion { 
            get { return version; } 
            set { version = value; } 
        }
        #endregion properties 
    }
}
