using System;
using KernelInterfaces.Techno;

namespace GUILibraryInterfaces.UIPresenter
{
    /// <summary>
    /// Dialog presenter that uses only the base DialogResult handling. Any other request reaches
    /// TreatCurrentExternalRequest and throws NotSupportedException.
    /// </summary>
    public  class PSDialogBoxGenericDefaultPresenter : PSDialogBoxGenericPresenter
    {
        #region Inherited methods from BusinessPresenter

        /// <summary>
        /// Allow to externalize specific treatment of inherited Presenter
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public override UiResponseMessage TreatCurrentExternalRequest(UiRequestMessage request)
        {
            // The default presenter has no specific treatment
            throw new NotSupportedException();
        }

        #endregion 
    }
}
