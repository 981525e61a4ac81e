/*
 * Holds what a device supports for one scope type: whether the type is supported at all,
 * remaining-recording-time support and its unit, the configurable parameters, and channel, trigger
 * and capture settings. Data comes from the "DeviceParameters" model, under group "Scope" and then
 * the subgroup named after the scope type. The attribute mapping is fetched from ServiceManager in
 * the constructor and handed to every sub-settings object and parameter info. The two-argument
 * constructor loads nothing.
 */
using System.Collections.Generic;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Model;
using ScopeGUI.Architecture.ScopeModel;
using ScopeGUI.Services;

namespace ScopeGUI.Architecture
{
    public class ScopeSettings : IParameterModelAware
    {
        /// <summary>
        /// This is the subgroup holding configurable parameters. LoadFromModel picks it by scope
        /// type.
        /// </summary>
        private const string _GrpFastSettingsParameter = "FastSupportedParametersSettings";
        private const string _GrpSlowSettingsParameter = "SlowSupportedParametersSettings";

        private const string _RamainingRecordingTimeType = "RemainingRecordingTimeType";

        private const string _RemainingRecordingTimeSupported = "SupportedRemainingRecordingTime";

        private const string _ScopeTypeSupported = "ScopeTypeSupported";

        private readonly string deviceName;

        private readonly ScopeType scopeType;

        private ChannelSettings channels;

        private IList<IParameterInfo> configurableParameters;

        private CaptureSettings dataCapture;

        private bool remainingTimeSupported;

        private string remainingTimeUnit;

        private bool scopeTypeSupported;

        private TriggerSettings triggers;
        private DeviceScopeAttributeMapping scopeMapping;

        /// <summary>
        /// It passes a null provider and a null name, so no load happens. Channels, Triggers and
        /// DataCapture stay null, and ConfigurableParameters is empty.
        /// </summary>
        public ScopeSettings(ScopeType scopeType, ServiceManager servicesManager) : this( scopeType, null, null, servicesManager )
        {
        }

        public ScopeSettings( ScopeType scopeType, IParametersManagerPort modelProvider, string deviceName, ServiceManager servicesManager )
        {
            this.scopeType = scopeType;
            this.configurableParameters = new List<IParameterInfo>();
            this.deviceName = deviceName;
            // The lookup is by type name. It yields null when no mapping is registered, and that
            // null is then passed to every consumer below.
            scopeMapping = servicesManager.GetService<DeviceScopeAttributeMapping>();

            if ( modelProvider != null )
            {
                LoadFromModel( modelProvider, servicesManager );
            }
        }

        public bool RemainingTimeSupported
        {
            get
            {
                return remainingTimeSupported;
            }

            set
            {
                remainingTimeSupported = value;
            }
        }

        public string RemainingTimeUnit
        {
            get
            {
                return remainingTimeUnit;
            }

            set
            {
                remainingTimeUnit = value;
            }
        }

        public IList<IParameterInfo> ConfigurableParameters
        {
            get
            {
                return configurableParameters;
            }

            set
            {
                configurableParameters = value;
            }
        }

        public bool ScopeTypeSupported
        {
            get
            {
                return scopeTypeSupported;
            }

            set
            {
                scopeTypeSupported = value;
            }
        }

        public ChannelSettings Channels
        {
            get
            {
                return channels;
            }

            set
            {
                channels = value;
            }
        }

        public CaptureSettings DataCapture
        {
            get
            {
                return dataCapture;
            }

            set
            {
                dataCapture = value;
            }
        }

        public TriggerSettings Triggers
        {
            get
            {
                return triggers;
            }

            set
            {
                triggers = value;
            }
        }

        /// <summary>
        /// The three sub-settings objects are created before any check. Even when this returns
        /// false they are non-null but not loaded. It returns false if the model, the "Scope" group
        /// or the type subgroup is missing, or if the type is unsupported. It returns true only
        /// after the parameters and all three sub-settings have loaded.
        /// </summary>
        public bool LoadFromModel( IParametersManagerPort parametersManagerPort, ServiceManager servicesManager )
        {
            Channels = new ChannelSettings( scopeType, deviceName, scopeMapping );
            Triggers = new TriggerSettings( scopeType, deviceName, scopeMapping );
            DataCapture = new CaptureSettings( scopeType, deviceName, scopeMapping );

            var deviceModel = parametersManagerPort.GetModel( "DeviceParameters" );
            if ( deviceModel == null )
                return false;
            var scopeGroup = deviceModel.GetGroup( "Scope" );
            if ( scopeGroup == null )
                return false;
            var scopeTypeGroup = deviceModel.GetGroup( "Scope" ).GetSubgroup( scopeType.ToString() );
            if ( scopeTypeGroup == null )
                return false;

            // The conversion throws if the attribute is missing.
            this.ScopeTypeSupported = scopeTypeGroup.GetAttribute( _ScopeTypeSupported ).AsBoolean();

            // When the type is unsupported, the remaining-time fields keep false and null, and the
            // parameter list stays as it was.
            if ( !this.ScopeTypeSupported )
                return false;

            this.RemainingTimeSupported = scopeTypeGroup.GetAttribute( _RemainingRecordingTimeSupported ).AsBoolean();
            this.RemainingTimeUnit = scopeTypeGroup.GetAttribute( _RamainingRecordingTimeType ).AsString();

            // SlowScope reads the slow group and any other type reads the fast group. The group
            // must exist, because GetParameters is called on it without a check.
            IGroup configurableParametersGroup = scopeType == ScopeType.SlowScope ? scopeTypeGroup.GetSubgroup( _GrpSlowSettingsParameter ) : scopeTypeGroup.GetSubgroup( _GrpFastSettingsParameter );

            SettingParameterInfo data;
            foreach ( var p in configurableParametersGroup.GetParameters() )
            {
                // The SettingParameterInfo built here is passed to the Utility helper together
                // with the device name, the model parameter and the mapping, and the helper's
                // result is what gets stored. Entries are appended to the existing list.
                data = new SettingParameterInfo( p.Id, p, scopeMapping );
                this.configurableParameters.Add( Utility._GetParameterInfoFromModel<SettingParameterInfo>( data, deviceName, p, scopeMapping ) );
            }
            // The sub-settings load only after the ScopeTypeSupported check, so an unsupported
            // type leaves them empty.
            this.Channels.LoadFromModel( parametersManagerPort, servicesManager );
            this.Triggers.LoadFromModel( parametersManagerPort, servicesManager );
            this.DataCapture.LoadFromModel( parametersManagerPort, servicesManager );

            return true;
        }
    }
}
