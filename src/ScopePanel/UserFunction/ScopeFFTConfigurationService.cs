using System.Collections.Generic;
using ArchitectureLayer.Architecture;
using ScopeGUI.Services;
using RENLAVO.FM;
using ScopePanel.Properties;

namespace ScopePanel.UserFunction
{
    /// <summary>
    /// ScopeFFTConfigurationService is a user service to open the Scope FFT configuration.
    /// </summary>
    public class ScopeFFTConfigurationService : ScopeFunction
    {
        #region Constant

        private const string _functionModelId = "ScopeFFTConfigurationService";
        private const string _ServiceId = "ScopeFFTConfigurationService";

        #endregion

        #region Constructor

        /// <summary>
        /// ScopeFFTConfigurationService constructor.
        /// The serviceId is "ScopeFFTConfigurationService"
        /// </summary>	
        /// <param name="serviceOwner">Service owner necessary to post commands</param>	
        public ScopeFFTConfigurationService(IArchitectureElement serviceOwner) : base(_ServiceId, _functionModelId, serviceOwner)
        {
        }

        #endregion
       
        #region Protected Methods

        /// <summary>
        /// Method used to execute the service
        /// Open Scope FFT Configuration 
        /// </summary>
        /// <returns> Service execution status </returns>
        protected override bool ExecuteFunction()
        {
            if (ScopeGui != null)
            {
                // When a view is attached, the view runs the FFT configuration. Otherwise the
                // controller runs it directly.
                if (ScopeGui.Controller.View != null)
                {
                    ScopeGui.Controller.View.GetFftConfiguration();
                }
                else
                {
                    // Only InvalidOperationException is caught. Its own message is shown rather
                    // than a resource text, so that text is not localized here. Other exceptions
                    // reach the caller.
                    try
                    {
                        ScopeGui.Controller.GetFftConfiguration();
                    }
                    catch (System.InvalidOperationException exception)
                    {
                        var message = new List<string> { exception.Message };
                        var messageBoxConfiguration = new MsgConf(MsgIco.Err, MsgStyle.Modal, MsgBt.OK, Resources.Message_Title_Error);
                        DialogService.DisplayMessageDialogBox(messageBoxConfiguration, kernel, message);
                    }
                }
                // Still true after an error dialog, because the service did run.
                return true;
            }
            return false;
        }

        #endregion
    }
}
