/*
 * Holds one scope type's capabilities as merged across devices: flags, limits and lists of
 * supported rates, durations, presets and trigger options. DeviceParameterService calls ResetAll
 * and then fills the instance device by device. IsReseted separates the first supporting device,
 * whose values are copied, from later ones, whose values are intersected or combined. The field
 * defaults equal the reset state, so a new instance behaves as if ResetAll had just run.
 */
using System.Collections.Generic;
using ScopeGUI.Controller;
using ScopeGUI.ScopeData;
using ScopeGUI.Architecture.ScopeModel;

namespace ScopeGUI.Architecture
{
    public class DevicesScopeCapabilities : IDevicesScopeCapabilities
    {
        private bool m_scopeTypeSupported = false;
        private bool m_remainingTimeSupported = false;
        private string m_remainingTimeUnit = null;

        private bool m_captureDataSupported = false;
        private int m_maxSupportedCapturedData = 0;

        private int m_maxSupportedChannels = 0;
        private int m_maxSupportedSettings = 0;

        private bool m_forceTriggerSupported = false;
        private bool m_triggerDisableSupported = false;
        private bool m_multiTriggerSupported = false;

        /// <summary>
        /// The list fields are readonly and ResetAll clears them in place, so a list reference
        /// taken from a Supported property keeps following later rebuilds instead of going stale.
        /// </summary>
        private readonly List<RateDuration> m_supportedRates= new List<RateDuration>();
        private readonly List<Preset> m_supportedPresetRates = new List<Preset>();
        private readonly List<Rdc> m_supportedRdc = new List<Rdc>();

        private readonly List<EnumDataObject> m_supportedTriggerModes = new List<EnumDataObject>();
        private readonly List<EnumDataObject> m_supportedTriggerTypes = new List<EnumDataObject>();
        private readonly List<RateDuration> m_supportedTriggerDelays = new List<RateDuration>();
        private readonly List<RateDuration> m_supportedTriggerFilters = new List<RateDuration>();

        private readonly List<RateDuration> m_supportedDurations = new List<RateDuration>();
        private readonly List<RateDuration> m_supportedNbOfPoints = new List<RateDuration>();

        private readonly List<EnumDataObject> m_supportedTriggerConditions = new List<EnumDataObject>();

        /// <summary>
        /// Fixed at construction; ResetAll leaves it unchanged, so each instance stays bound to one
        /// scope type.
        /// </summary>
        private readonly ScopeType scopeType;
        /// <summary>
        /// True from construction and after ResetAll. The merge sets it to false once the first
        /// supporting device is copied, and every later device is then merged rather than copied.
        /// </summary>
        private bool m_isReseted = true;


        public DevicesScopeCapabilities (ScopeType scope)
        {
            scopeType = scope;
        }

        public bool ScopeTypeSupported { get { return m_scopeTypeSupported; } set { m_scopeTypeSupported = value; } }
        public bool RemainingTimeSupported { get { return m_remainingTimeSupported; } set { m_remainingTimeSupported = value; } }
        public string RemainingTimeUnit { get { return m_remainingTimeUnit; } set { m_remainingTimeUnit = value; } }

        public bool IsReseted { get { return m_isReseted; } set { m_isReseted = value; } }

        public bool CaptureDataSupported { get { return m_captureDataSupported; } set { m_captureDataSupported = value; } }
        public int MaxSupportedCapturedData { get { return m_maxSupportedCapturedData; } set { m_maxSupportedCapturedData = value; } }

        public int MaxSupportedChannels { get { return m_maxSupportedChannels; } set { m_maxSupportedChannels = value; } }
        public int MaxSupportedSettings { get { return m_maxSupportedSettings; } set { m_maxSupportedSettings = value; } }

        public bool ForceTriggerSupported { get { return m_forceTriggerSupported; } set { m_forceTriggerSupported = value; } }
        public bool TriggerDisableSupported { get { return m_triggerDisableSupported; } set { m_triggerDisableSupported = value; } }
        public bool MultiTriggerSupported { get { return m_multiTriggerSupported; } set { m_multiTriggerSupported = value; } }

        /// <summary>
        /// These list properties have no setters, so callers change their contents through the
        /// returned list, as the merge does with Clear and AddRange.
        /// </summary>
        public List<RateDuration> SupportedRates { get { return m_supportedRates; } }
        public List<Preset> SupportedPresetRates { get { return m_supportedPresetRates; } }
        public List<Rdc> SupportedRdc { get { return m_supportedRdc; } }

        public List<EnumDataObject> SupportedTriggerModes { get { return m_supportedTriggerModes; } }
        public List<EnumDataObject> SupportedTriggerTypes { get { return m_supportedTriggerTypes; } }
        public List<RateDuration> SupportedTriggerDelays { get { return m_supportedTriggerDelays; } }
        public List<RateDuration> SupportedTriggerFilters { get { return m_supportedTriggerFilters; } }

        public List<RateDuration> SupportedDurations { get { return m_supportedDurations; } }
        public List<RateDuration> SupportedNbOfPoints { get { return m_supportedNbOfPoints; } }

        public List<EnumDataObject> SupportedTriggerConditions { get { return m_supportedTriggerConditions; } }

        public ScopeType ScopeType { get { return scopeType; } }

        /// <summary>
        /// Runs at the start of each UpdateCapabilities, so capabilities are rebuilt from nothing
        /// each time rather than adjusted. It sets IsReseted last, so the next supporting device is
        /// copied.
        /// </summary>
        public void ResetAll()
        {
            m_scopeTypeSupported = false;
            m_remainingTimeSupported = false;
            m_remainingTimeUnit = null;
            m_captureDataSupported = false;
            m_maxSupportedCapturedData = 0;
            m_maxSupportedChannels = 0;
            m_forceTriggerSupported = false;
            m_triggerDisableSupported = false;
            m_multiTriggerSupported = false;

            m_supportedRates.Clear();
            m_supportedPresetRates.Clear();
            m_supportedRdc.Clear();

            m_supportedTriggerModes.Clear();
            m_supportedTriggerTypes.Clear();
            m_supportedTriggerDelays.Clear();
            m_supportedTriggerFilters.Clear();

            m_supportedDurations.Clear();
            m_supportedNbOfPoints.Clear();
            m_supportedTriggerConditions.Clear();

            m_isReseted = true;
        }
    }
}
