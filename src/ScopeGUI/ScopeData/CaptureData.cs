namespace ScopeGUI.ScopeData
{
    public class CaptureData : WidgetData
    {
        public CaptureData(Services.ServiceManager serviceManager) : base(serviceManager)
        {
        }

        /// <summary>
        /// Gets if the capture data is supported
        /// </summary>
        public bool CaptureDataSupported
        {
            get
            {
                // With no active scope the capture feature is reported as unsupported instead of
                // throwing.
                if (DeviceParameterService.ActiveScopeCapabilities == null)
                    return false;
                return DeviceParameterService.ActiveScopeCapabilities.CaptureDataSupported;
            }
        }

        /// <summary>
        /// Gets the maximum capture data paramteters supported by a scope
        /// </summary>
        public int ScopeMaxParameters
        {
            get
            {
                // No active scope gives zero allowed capture parameters.
                if (DeviceParameterService.ActiveScopeCapabilities == null)
                    return 0;
                return DeviceParameterService.ActiveScopeCapabilities.MaxSupportedCapturedData;
            }
        }
    }
}
