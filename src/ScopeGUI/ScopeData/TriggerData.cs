/*
 * Exposes the trigger features of the currently active scope to the display layer. WidgetData
 * fetches the device parameter service once at construction and hands it to subclasses.
 * TriggerData asks that service for the active scope's capabilities on every property read, so the
 * answers follow whichever scope is active at that moment. When no capabilities are available,
 * lists come back empty and the support flags come back false.
 */
using System.Collections.Generic;
using ScopeGUI.Architecture;
using ScopeGUI.Architecture.ScopeModel;
using ScopeGUI.Controller;
using ScopeGUI.Services;

namespace ScopeGUI.ScopeData {
    public abstract class WidgetData {
        private readonly IDeviceParameterService iDeviceParameterService;
        /// <summary>
        /// Starts at -1 and changes only through the setter; no code here reads it.
        /// </summary>
        private int scopeMaxParameters = -1;

        protected WidgetData(ServiceManager serviceManager) {
            iDeviceParameterService = serviceManager.GetService<IDeviceParameterService>();
        }

        public int ScopeMaxParameters {
            get { return scopeMaxParameters; }
            set { scopeMaxParameters = value; }
        }

        protected IDeviceParameterService DeviceParameterService {
            get {
                return iDeviceParameterService;
            }
        }
    }

    public class TriggerData : WidgetData {
        public TriggerData(ServiceManager serviceManager) : base(serviceManager) { }

        /// <summary>
        /// Each read without capabilities builds a new empty list, so items added to that list are
        /// not kept.
        /// </summary>
        public List<EnumDataObject> SupportedModes {
            get {
                return DeviceParameterService.ActiveScopeCapabilities == null ? 
                    new List<EnumDataObject>() : 
                    DeviceParameterService.ActiveScopeCapabilities.SupportedTriggerModes;
            }
        }

        public List<EnumDataObject> SupportedTypes {
            get {
                return DeviceParameterService.ActiveScopeCapabilities == null ? 
                    new List<EnumDataObject>() : 
                    DeviceParameterService.ActiveScopeCapabilities.SupportedTriggerTypes;
            }
        }

        public List<EnumDataObject> SupportedTriggerConditions {
            get {
                return DeviceParameterService.ActiveScopeCapabilities == null ? 
                    new List<EnumDataObject>() : 
                    DeviceParameterService.ActiveScopeCapabilities.SupportedTriggerConditions;
            }
        }
        
        /// <summary>
        /// Delays and filters come as RateDuration entries instead of the EnumDataObject items of
        /// the lists above.
        /// </summary>
        public List<RateDuration> SupportedDelays {
            get {
                return DeviceParameterService.ActiveScopeCapabilities == null ? 
                    new List<RateDuration>() : 
                    DeviceParameterService.ActiveScopeCapabilities.SupportedTriggerDelays;
            }
        }

        public List<RateDuration> SupportedFilters {
            get {
                return DeviceParameterService.ActiveScopeCapabilities == null ? 
                    new List<RateDuration>() : 
                    DeviceParameterService.ActiveScopeCapabilities.SupportedTriggerFilters;
            }
        }

        /// <summary>
        /// A missing capability set counts as unsupported.
        /// </summary>
        public bool IsForceTriggerSupported
        {
            get
            {
                return DeviceParameterService.ActiveScopeCapabilities == null ?
                    false :
                    DeviceParameterService.ActiveScopeCapabilities.ForceTriggerSupported;
            }
        }

        public bool IsTriggerDisableSupported
        {
            get
            {
                return DeviceParameterService.ActiveScopeCapabilities == null ?
                    false :
                    DeviceParameterService.ActiveScopeCapabilities.TriggerDisableSupported;
            }
        }

        public bool MultiTriggerSupported
        {
            get
            {
                return DeviceParameterService.ActiveScopeCapabilities == null ?
                    false :
                    DeviceParameterService.ActiveScopeCapabilities.MultiTriggerSupported;
            }
        }
    }
}
