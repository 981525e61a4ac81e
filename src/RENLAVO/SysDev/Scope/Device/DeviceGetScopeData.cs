using ArchitectureLayer.Architecture.Attributes;
using ParametersManager.Valorizations.Attributes;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.Scope.ScopeInterface;
using RENLAVO.SysDev.Properties;

namespace RENLAVO.SysDev.Scope.Device
{
    /// <summary>
    /// DeviceGetScopeData
    /// </summary>
    [ArchitectureLayer.Architecture.Attributes.DefaultService(true)]
    public class DeviceGetScopeData : SynchronousService
    {
        #region const
        protected const string SERVICE_ID = "DeviceGetScopeData";
        #endregion

        #region Member(s)
        //Scope Interface Attributes
        private ScopeInterfaceAttributes scopeInterfaceAttrs = null;
        public ScopeInterfaceAttributes ScopeInterfaceAttrs
        {
            get { return scopeInterfaceAttrs; }
        }
        protected readonly IDeviceBrick deviceBrick;
        protected bool bInitialized = false;

        #endregion

        public DeviceGetScopeData(IDeviceBrick serviceOwner)
            :
            base("DeviceGetScopeData", serviceOwner)
        {
            this.deviceBrick = serviceOwner;
            // Authorization is not checked for this service.
            this.checkAuthorization = false;
        }

        protected override object[] DoExecute(params object[] arguments)
        {
            if (!bInitialized)
            {
                this.scopeInterfaceAttrs = arguments[0] as ScopeInterfaceAttributes;
                bInitialized = true;
            }

            // Only caches the scope attributes on the first call, then always reports success.
            return new object[] { true, string.Empty };
        }

        /// <summary>
        /// Method that check falling trigger value resettable using trigger function
        /// </summary>
        /// <param name="currentValue">current value</param>
        /// <param name="lastValue">last value</param>
        /// <param name="triggerLevelValue">Trigger threshold</param>
        /// <returns> Ture if trigger value true when falling</returns>
        protected bool FallingEdgeHappened(double currentValue, double lastValue, double triggerLevelValue)
        {
            bool isHappended = false;
            // Needs a strict drop from above the level to at or below it. For a level of 4: last
            // 5, current 3 is true; last 4, current 3 is false.
            if (lastValue > triggerLevelValue && currentValue < lastValue && currentValue <= triggerLevelValue)
            {
                isHappended = true;
            }

            return isHappended;
        }
        
        /// <summary>
        /// Method that check growing trigger value resettable using trigger function
        /// </summary>
        /// <param name="currentValue">current value</param>
        /// <param name="lastValue">last value</param>
        /// <param name="triggerLevelValue">Trigger threshold</param>
        /// <returns>True if trigger value true when growing</returns>
        protected bool GrowingEdgeHappened(double currentValue, double lastValue, double triggerLevelValue)
        {
            bool isHappended = false;
            // Needs a strict rise from below the level to at or above it. For a level of 4: last
            // 3, current 4 is true.
            if (lastValue < triggerLevelValue && currentValue > lastValue && currentValue >= triggerLevelValue)
            {
                isHappended = true;
            }

            return isHappended;
        }

       /// <summary>
       /// Method that check  trigger value resettable using trigger function whatever falling or growing
       /// </summary>
       /// <param name="currentValue">current value</param>
       /// <param name="lastValue">last value</param>
       /// <param name="triggerLevelValue">Trigger threshold</param>
       /// <returns>True if trigger value true when falling or growing</returns>
        protected bool FallingGrowingEdgeHappened(double currentValue, double lastValue, double triggerLevelValue)
        {
            bool isHappended = false;
            isHappended = FallingEdgeHappened(currentValue, lastValue, triggerLevelValue);
            // Both checks run; since each needs the opposite direction, at most one of them can be
            // true.
            isHappended |= GrowingEdgeHappened(currentValue, lastValue, triggerLevelValue);
            return isHappended;
        }
    }
}
