/*
 * Base class for functions that place tab panels in the device view. Tabs are added, activated and
 * removed by naming internal services through the kernel's services manager, keyed by the device
 * id. The constructor sets no fields, so subclasses must assign deviceBrick before showing or
 * hiding a tab, and they own the linker that DestroyLinker releases. Every service call catches
 * and logs its exceptions instead of propagating them.
 */
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;
using RENLAVO.FM.Architecture;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.Device;
using Linker;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using Servo4Debug;

namespace Servo4.ApplicativeFunctions.Interfaces
{
    public abstract class TabsPanelManager : FunctionService
    {
        #region Protected Fields

        protected const string ACTIVATE_TAB_SERVICE = "DeviceView.TabsPanel.ActivateTab";
        protected const string ADD_TAB_SERVICE = "DeviceView.TabsPanel.AddTab";
        protected const string REMOVE_TAB_SERVICE = "DeviceView.TabsPanel.RemoveTab";
        protected bool autoriseTabVisibilityNotification;
        /// <summary>
        /// If this is still null, ShowTabPanel and HideTabPanel throw NullReferenceException inside
        /// their try blocks, and the exception is only logged.
        /// </summary>
        protected IDeviceBrick deviceBrick;
        protected Linker.Linker linker;

        #endregion Protected Fields

        #region Protected Constructors

        protected TabsPanelManager(string myFunctionModelId, string serviceId, IArchitectureElement serviceOwner) :
            base(myFunctionModelId, serviceId, serviceOwner)
        {
        }

        #endregion Protected Constructors

        #region Public Methods

        /// <summary>
        /// Method used to close tabs panel
        /// </summary>
        /// <param name="tabPanelId">tab panel identifier</param>
        public virtual void HideTabPanel(string tabPanelId)
        {
            try
            {
                // The arguments after the service name are the device id and the tab id.
                this.kernel.ServicesManager.ExecuteInternalService(TabsPanelManager.REMOVE_TAB_SERVICE, deviceBrick.DeviceId, tabPanelId);
            }

            catch (System.Exception ex)
            {
                DebugOutput.WriteException(ex);
            }
        }

        /// <summary>
        /// Method used to complete functionality of TabsPanelMgt public function
        /// </summary>
        /// <param name="tabPanelId">tab panel identifier</param>
        /// <param name="tabPanelTitleGlobalPath">tab panel title path</param>
        public virtual void ShowTabPanel(string tabPanelId, string tabPanelTitleGlobalPath, string bitmapAttributeGlobalPath, string panelID)
        {
            try
            {
                // Service arguments are the device id, tab id, title path, bitmap attribute path
                // and panel id.
                this.kernel.ServicesManager.ExecuteInternalService(TabsPanelManager.ADD_TAB_SERVICE, deviceBrick.DeviceId, tabPanelId, tabPanelTitleGlobalPath, bitmapAttributeGlobalPath, panelID);
                // Activation follows the add so that the tab exists; both share one try, so a
                // failed add also skips activation.
                this.kernel.ServicesManager.ExecuteInternalService(TabsPanelManager.ACTIVATE_TAB_SERVICE, deviceBrick.DeviceId, tabPanelId);
            }

            catch (System.Exception ex)
            {
                DebugOutput.WriteException(ex);
            }
        }

        #endregion Public Methods

        /// <summary>
        /// Static variant for callers without an instance; a null services manager makes it do
        /// nothing.
        /// </summary>
        public static void _HideTabPanel(IServicesManager servicesManager, string deviceId, string tabPanelId)
        {
            if (servicesManager != null)
            {
                try
                {
                    servicesManager.ExecuteInternalService(TabsPanelManager.REMOVE_TAB_SERVICE, deviceId, tabPanelId);
                }

                catch (System.Exception ex)
                {
                    DebugOutput.WriteException(ex);
                }
            }
        }

        #region Protected Methods

        protected virtual void DestroyLinker()
        {
            if (this.linker != null)
            {
                // Links are unregistered before the reference is dropped, and clearing the field
                // makes a second call do nothing.
                linker.UnRegisterAllLinks();
                linker = null;
            }
        }

        #endregion Protected Methods
    }
}
