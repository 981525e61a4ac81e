using System;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Services;
using RENLAVO.FM;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.Device;


namespace RENLAVO.SysDev.System
{
    /// <summary>
    /// Class representing the service executed when the user presses on the button 'RefreshConfiguration' of the application menu
    /// </summary>
    internal class RefreshConfiguration : FunctionService, IAsynchronousServiceLauncher
    {
        public const string SERVICE_ID = "RefreshConfiguration";
        private readonly SystemDeviceBrick systemDevice;
        private ParametersManager.Valorizations.Attributes.IAttribute editingMode;
        /// <summary>
        /// Default constructor of the service RefreshConfiguration
        /// </summary>
        /// <param name="serviceOwner">SystemDevice instance that provides this service</param>
        public RefreshConfiguration(SystemDeviceBrick serviceOwner)
            : base("SystemFunctions", "RefreshConfiguration", serviceOwner)
        {
            this.systemDevice = serviceOwner;
        }

        #region public methods

        /// <summary>
        /// Leaves the editing mode before the service runs
        /// </summary>
        public override bool BeforeRun(params object[] arguments)
        {
            // The attribute is looked up once and cached; later runs reuse the same instance, so a
            // completion notification always resets the attribute that was cleared here.
            if (editingMode == null)
            {
                editingMode = systemDevice.extraDataParametersManager.GetAttribute("MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#EditingMode");
            }
            // Set Editing Mode Flag to FALSE
            editingMode.ChangeFrom(this, false);
            return base.BeforeRun(arguments);
        }

        /// <summary>
        /// Callback from the asynchronous device service started in ExecuteFunction; it re-enables
        /// the menu function and restores editing mode, undoing both BeforeRun and the disable
        /// step.
        /// </summary>
        public void NotifyAsynchronousServiceExecutionFinished(string serviceId, IServiceOwner owner, object[] result)
        {
            // When the Asynchronous service finishes Results are available
            systemDevice.functionManager.EnableFunctions(new string[] { SERVICE_ID });
            editingMode.ChangeFrom(this, true);
        }
        #endregion
        /// <summary>
        /// Execute the service of the button
        /// </summary>
        protected override bool ExecuteFunction()
        {
            Boolean result = false;
            String activeProtocol;

            // Check Protocol first
            activeProtocol = systemDevice.ProtocolManager.GetActiveProtocol();
            // A null active protocol is treated as offline: a warning is raised and the
            // result stays false.
            if (activeProtocol != null)
            {
                // Check whether the PC is synchronized
                ParametersManager.Valorizations.Attributes.IAttribute synchronizedAttribute = systemDevice.extraDataParametersManager.GetAttribute("MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#Synchronized|ATB#value");
                // Only the exact string "YES" counts as synchronized; any other value, including a
                // different case, takes the warning branch.
                if (synchronizedAttribute.AsString() == "YES")
                {
                    // Disable functions until service execution is finished
                    systemDevice.functionManager.DisableFunctions(new string[] { SERVICE_ID });
                    // Execute service asynchronously, service notifies when result is available
                    result = systemDevice.ExecuteAsynchronousDeviceService("RefreshConfigurationSystem", this);
                    if (!result)
                    {
                        systemDevice.functionManager.EnableFunctions(new string[] { SERVICE_ID });
                    }
                }
                else
                {
                    kernel.ServicesManager.NotifyError(ErrorLevel.WARNING, Properties.Resources.SUPPORTED_ONLY_IN_SYNCHRONIZED);
                }
            }
            else
            {
                kernel.ServicesManager.NotifyError(ErrorLevel.WARNING, Properties.Resources.DTM_IS_OFFLINE);
            }
            if (!result)
            {
                editingMode.ChangeFrom(this, true);
            }
            return result;
        }
    }
}
