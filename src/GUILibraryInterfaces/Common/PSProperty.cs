/*
 * An empty base class with only a parameterless constructor and no state; PSReferencedPanel
 * derives from it to add its own property.
 */
using System.Windows.Forms.Design;
using System.Drawing.Design;


namespace GUILibraryInterfaces.Common
{
    public class PSProperty
    {
        #region PRIVATE ATTRIBUTES
        #endregion

        #region PROTECTED ATTRIBUTES
        #endregion

        #region PUBLIC ATTRIBUTES
        #endregion

        #region CONSTRUCTORS/DESTRUCTORS
        public PSProperty()
        {
        }
        #endregion

        #region PUBLIC METHODS

        #region PUBLIC OVERRIDES
        #endregion
        #endregion

    }
}
