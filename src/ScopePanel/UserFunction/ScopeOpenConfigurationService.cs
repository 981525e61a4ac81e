/*
 * Opens a scope configuration when the service runs, through either the controller's view or the
 * controller itself. If the view exists, the view handles the open. Otherwise the controller opens
 * the file with no owner window. In that case a device mismatch or an invalid config file is
 * turned into a modal error box with a localized message, and any other exception reaches the
 * caller of ExecuteFunction. The return value reports only whether a scope GUI was available, not
 * whether the file opened.
 */
using System.Collections.Generic;
using ArchitectureLayer.Architecture;
using ScopeGUI.Services;
using RENLAVO.FM;
using ScopePanel.Properties;

namespace ScopePanel.UserFunction
{
    /// <summary>
    /// ScopeOpenConfigurationService is a user service to open a Scope configuration.
    /// </summary>
    public class ScopeOpenConfigurationService : ScopeFunction
    {
        #region Constant

        private const string _functionModelId = "ScopeOpenConfigurationService";
        private const string _ServiceId = "ScopeOpenConfigurationService";

        #endregion

        #region Constructor

        /// <summary>
		/// ScopeOpenConfigurationService constructor.
		/// The serviceId is "ScopeOpenConfigurationService"
		/// </summary>	
		/// <param name="serviceOwner">Service owner necessary to post commands</param>	
		public ScopeOpenConfigurationService(IArchitectureElement serviceOwner) : base(_ServiceId, _functionModelId, serviceOwner)
        {
        }

        #endregion
       
        #region Protected Methods

        /// <summary>
        /// Method used to execute the service
        /// Open  Scope Configuration 
        /// </summary>
        /// <returns> Service execution status </returns>
        protected override bool ExecuteFunction()
        {
            // Without a scope GUI nothing runs and false is returned; every path past this check
            // returns true, even after an error box.
            if (ScopeGui != null)
            {
                if (ScopeGui.Controller.View != null)
                {
                    ScopeGui.Controller.View.OpenScopeConfiguration();
                }
                else
                {
                    try
                    {
                        // The cast selects the IWin32Window overload of OpenConfig and passes no
                        // owner window.
                        ScopeGui.Controller.OpenConfig((System.Windows.Forms.IWin32Window)null);
                    }
                    catch (ScopeGUI.DeviceMismatchException)
                    {
                        // The exception object is not captured, so the box shows fixed localized
                        // text rather than any detail the exception carries.
                        var message = new List<string> { Resources.Exception_OpenConfig_DeviceMisMatch };
                        var messageBoxConfiguration = new MsgConf(MsgIco.Err, MsgStyle.Modal, MsgBt.OK, Resources.Message_Title_Error);
                        DialogService.DisplayMessageDialogBox(messageBoxConfiguration, kernel, message);
                    }
                    catch (ScopeGUI.InvalidScopeConfigFileException)
                    {
                        var message = new List<string> { Resources.Exception_OpenConfig_InvalidFile };
                        var messageBoxConfiguration = new MsgConf(MsgIco.Err, MsgStyle.Modal, MsgBt.OK, Resources.Message_Title_Error);
                        DialogService.DisplayMessageDialogBox(messageBoxConfiguration, kernel, message);
                    }
                }
                return true;
            }
            return false;
        }

        #endregion
    }
}
