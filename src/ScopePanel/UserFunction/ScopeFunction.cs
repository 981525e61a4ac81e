using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ArchitectureLayer.Architecture;
using GUILibraryInterfaces.DialogBox;
using RENLAVO.FM;
using RENLAVO.SysDev.Device;
using ScopeGUI;
using ScopeGUI.Services;
using ScopePanel.Properties;

namespace ScopePanel.UserFunction
{
    /// <summary>
    /// A menu function of the scope: it runs on the scope brick of the DTM, once that brick has
    /// built its controller.
    /// </summary>
    public abstract class ScopeFunction : FunctionService
    {
        protected ScopeFunction(string serviceId, string functionModelId, IArchitectureElement serviceOwner)
            : base(functionModelId, serviceId, serviceOwner)
        {
        }

        /// <summary>
        /// The started scope brick of the DTM; null before it has built its controller.
        /// </summary>
        protected ScopeGUIBrick ScopeGui
        {
            get
            {
                if (kernel == null)
                {
                    return null;
                }
                IList<ScopeGUIBrick> bricks = kernel.ElementsProvider.GetElements<ScopeGUIBrick>();
                if (bricks == null || bricks.Count == 0 || bricks[0].Controller == null)
                {
                    return null;
                }
                return bricks[0];
            }
        }

        /// <summary>
        /// The functions change the scope's view (its chart, toolbar and widgets): while the view
        /// is shown they run on its thread, as its own buttons do.
        /// </summary>
        protected override void OnRun(params object[] arguments)
        {
            Control view = ScopeGui == null ? null : ScopeGui.Controller.View as Control;
            if (view != null && view.InvokeRequired)
            {
                view.Invoke(new Action<object[]>(base.OnRun), new object[] { arguments });
                return;
            }
            base.OnRun(arguments);
        }

        /// <summary>
        /// Asks the user for a file of the filter's types; null when cancelled.
        /// </summary>
        protected string AskFileName(string fileDialogId, string initialFileName, string filter)
        {
            return Utility.GetFileOfTypeDialog(ScopeGui.FunctionManager, kernel, new FileDialogSettings(
                fileDialogId, Environment.GetFolderPath(Environment.SpecialFolder.Desktop), initialFileName, filter, false));
        }

        protected void ShowError(string message)
        {
            var messageBoxConfiguration = new MsgConf(MsgIco.Err, MsgStyle.Modal, MsgBt.OK, Resources.Message_Title_Error);
            DialogService.DisplayMessageDialogBox(messageBoxConfiguration, kernel, new List<string> { message });
        }
    }
}
