using System.Collections.Generic;
using ArchitectureLayer.Architecture;
using RENLAVO.FM;
using RENLAVO.FM.Architecture;

namespace ScopeGUI.Services
{
    /// <summary>
    /// Class describing service for invoking functionality in FunctionsManagerBrick.
    /// </summary>
    public static class DialogService
    {
        /// <summary>
        /// Method for return an array of Objects after invoking FunctionsManager services
        /// </summary>
        /// <param name="panelId">An string specifying Panel Id.</param>
        /// <param name="kernel">An IKernel specifying the kernel.</param>
        /// <param name="userData">An array of Objects corresponding to Dialog parameter data.</param>
        /// <returns></returns>
        public static object[] ShowDialog(string panelId, IKernel kernel, params object[] userData)
        {
            // Takes the first FunctionsManagerBrick; an empty list throws.
            var list = kernel.ElementsProvider.GetElements<FunctionsManagerBrick>();
            var functionsBrick = list[0];
            // Returns whatever the dialog returns; the contents depend on the panel.
            return functionsBrick.DisplayComplexDialogBox(panelId, userData);
        }

        /// <summary>
        /// Method for return an array of Objects after invoking FunctionsManager services
        /// </summary>
        /// <param name="settings">An MsgConf structure defining Dialog settings.</param>
        /// <param name="kernel">An IKernel specifying the kernel.</param>
        /// <param name="textLinesList">An list of strings corresponding to dialog data.</param>
        /// <returns></returns>
        public static MsgBt DisplayMessageDialogBox(MsgConf settings, IKernel kernel, List<string> textLinesList)
        {
            // Same first-brick lookup as ShowDialog.
            var list = kernel.ElementsProvider.GetElements<FunctionsManagerBrick>();
            var functionsBrick = list[0];
            return functionsBrick.DisplayMessageDialogBox(settings, textLinesList);
        }
    }
}
