/*
 * Wraps one string naming a referenced panel so that a property grid shows it, under the
 * PS_PROPERTIES category, as an entry that can be expanded.
 */
using System.ComponentModel;
using System.Windows.Forms.Design;
using System.Drawing.Design;
using System.Windows.Forms;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;


namespace GUILibraryInterfaces.Common
{
    /// <summary>
    /// ExpandableObjectConverter lets a property grid open an instance to edit identifierPanel in
    /// place instead of showing it as one value.
    /// </summary>
    [TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
        [CategoryAttribute("PS_PROPERTIES")]
    public class PSReferencedPanel : PSProperty
    {
        #region PRIVATE ATTRIBUTES
        /// <summary>
        /// identifierPanel returns this until a value is set; the setter takes any string, null
        /// included, without checks.
        /// </summary>
        private string referencedPanel = "PANEL_TO_REFERENCED";
        #endregion

        #region PROTECTED ATTRIBUTES
        #endregion

        #region PUBLIC ATTRIBUTES
        [DescriptionAttribute("Specify the referenced panel")]
        [BrowsableAttribute(true)]
        public string identifierPanel
        {
            get { return referencedPanel; }
            set { referencedPanel = value; }
        }
        #endregion

        #region CONSTRUCTORS/DESTRUCTORS

        #endregion

        #region PUBLIC METHODS

        #region PUBLIC OVERRIDES
        #endregion
        #endregion

    }
}
