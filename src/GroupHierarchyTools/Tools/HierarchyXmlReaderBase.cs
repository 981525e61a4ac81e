/*
 * Reads the label and selected attributes shared by device and group elements into read-only
 * properties that derived readers use when they build their nodes. Derived ReadRoot overrides call
 * base.ReadRoot first, so MyLabel, HasSelected and IsSelected are ready before any node is
 * created.
 */
using Tools.Xml; 

namespace GroupHierarchyTools.Tools 
{
    /// <summary> 
    /// this class provides a base class for a hierarchy reader. 
    /// </summary> 
    public class HierarchyXmlReaderBase<HierarchyXmlReaderContextType> :
        CustomNodeContextualReader<HierarchyXmlReaderContextType>
        where HierarchyXmlReaderContextType : HierarchyXmlReaderContextBase {
        #region Constants 
        protected const string _NodeLabelAttributeAttributeName = "label"; 
        protected const string _NodeSelectedAttributeName = "selected"; 
        #endregion Constants 

        #region Attributes 
        private string myLabel;
        private bool hasSelected; 
        private bool isSelected; 
        #endregion Attributes 

        #region constructors 
        public HierarchyXmlReaderBase(string myNodeName, HierarchyXmlReaderContextType myContext) : base(myNodeName, myContext) {
        }
        #endregion constructors 

        #region properties 
        protected string MyLabel { 
            get { return myLabel; } 
        }

        /// <summary> 
        /// this property give read only access to the hasSelected. 
        /// </summary> 
        protected bool HasSelected { 
            get { return hasSelected; } 
        }
        
        /// <summary> 
        /// this property give read only access to the isSelected. 
        /// </summary> 
        protected bool IsSelected { 
            get { return isSelected; } 
        }
        #endregion properties 

        #region methods 
        protected override void ReadRoot() {
            myLabel = GetAttributeValue(_NodeLabelAttributeAttributeName);
            
            string xmlSelected = GetAttributeValue(_NodeSelectedAttributeName);
            // An absent or empty selected attribute leaves HasSelected false and isSelected
            // unchanged from any earlier ReadRoot on this reader.
            hasSelected = !string.IsNullOrEmpty(xmlSelected);
            if (hasSelected) {
                // TryParse ignores case and yields false on failure: "True" gives true and "yes"
                // gives false.
                bool.TryParse(xmlSelected, out isSelected);
            }
        }
        #endregion methods 
    }
}
