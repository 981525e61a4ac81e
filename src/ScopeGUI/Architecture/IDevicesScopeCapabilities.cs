/*
 * Describes what the scope hardware of the devices in use can do. It holds flags for optional
 * features, the unit of the remaining time, and upper limits on captured data, channels and
 * settings. It also holds lists of the rates, presets, trigger options, durations and point counts
 * that may be offered, plus the scope type.
 */
using System.Collections.Generic;
using ScopeGUI.Architecture.ScopeModel;
using ScopeGUI.Controller;

namespace ScopeGUI.Architecture
{
    /// <summary>
    /// The scope capabilities shared by the devices in use.
    /// </summary>
    public interface IDevicesScopeCapabilities
    {
        bool ScopeTypeSupported { get; set; }

        bool RemainingTimeSupported { get; set; }

        string RemainingTimeUnit { get; set; }

        bool IsReseted { get; set; }

        bool CaptureDataSupported { get; set; }

        int MaxSupportedCapturedData { get; set; }

        int MaxSupportedChannels { get; set; }

        int MaxSupportedSettings { get; set; }

        bool ForceTriggerSupported { get; set; }

        bool TriggerDisableSupported { get; set; }

        bool MultiTriggerSupported { get; set; }

        List<RateDuration> SupportedRates { get; }

        List<Preset> SupportedPresetRates { get; }

        List<Rdc> SupportedRdc { get; }

        List<EnumDataObject> SupportedTriggerModes { get; }

        List<EnumDataObject> SupportedTriggerTypes { get; }

        List<RateDuration> SupportedTriggerDelays { get; }

        List<RateDuration> SupportedTriggerFilters { get; }

        List<RateDuration> SupportedDurations { get; }

        List<RateDuration> SupportedNbOfPoints { get; }

        List<EnumDataObject> SupportedTriggerConditions { get; }

        ScopeType ScopeType { get; }

        /// <summary>
        /// The scalar capabilities have setters, while the list properties are get-only, so their
        /// contents can only change through the returned List objects.
        /// </summary>
        void ResetAll();
    }
}
