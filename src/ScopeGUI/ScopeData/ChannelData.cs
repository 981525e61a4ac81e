/*
 * Exposes the active scope's capabilities to a widget: supported durations, point counts, rates,
 * preset rates, Rdc entries, and the maximum channel count. Every getter reads
 * DeviceParameterService.ActiveScopeCapabilities on each access, so a change of active scope shows
 * up on the next read. When no capabilities are set, the getters return 0 or a new empty list.
 * Such a list is fresh on every call, so adding items to it affects nothing else.
 */
using System.Collections.Generic;
using ScopeGUI.Controller;
using ScopeGUI.Services;

namespace ScopeGUI.ScopeData
{
    public class ChannelData : WidgetData
    {
        public ChannelData(ServiceManager serviceManager) : base(serviceManager)
        {
        }

        public List<RateDuration> SupportedDurations
        {
            get
            {
                if (DeviceParameterService.ActiveScopeCapabilities == null)
                {
                    return new List<RateDuration>();
                }

                return DeviceParameterService.ActiveScopeCapabilities.SupportedDurations;
            }
        }

        public List<RateDuration> SupportedNbOfPoints
        {
            get
            {
                if (DeviceParameterService.ActiveScopeCapabilities == null)
                {
                    return new List<RateDuration>();
                }

                return DeviceParameterService.ActiveScopeCapabilities.SupportedNbOfPoints;
            }
        }

        /// <summary>
        /// It returns 0 when no capabilities are set, so callers that size channel lists from this
        /// get none.
        /// </summary>
        public int ScopeMaxParameters
        {
            get
            {
                if (DeviceParameterService.ActiveScopeCapabilities == null)
                {
                    return 0;
                }
                return DeviceParameterService.ActiveScopeCapabilities.MaxSupportedChannels;
            }
        }

        public List<RateDuration> SupportedRates
        {
            get
            {
                if (DeviceParameterService.ActiveScopeCapabilities == null)
                {
                    return new List<RateDuration>();
                }
                return DeviceParameterService.ActiveScopeCapabilities.SupportedRates;
            }
        }

        public List<Preset> SupportedPresetRates
        {
            get
            {
                if (DeviceParameterService.ActiveScopeCapabilities == null)
                {
                    return new List<Preset>();
                }
                return DeviceParameterService.ActiveScopeCapabilities.SupportedPresetRates;
            }
        }
        public List<Rdc> SupportedRdc
        {
            get
            {
                if (DeviceParameterService.ActiveScopeCapabilities == null)
                {
                    return new List<Rdc>();
                }
                return DeviceParameterService.ActiveScopeCapabilities.SupportedRdc;
            }
        }
    }
}
