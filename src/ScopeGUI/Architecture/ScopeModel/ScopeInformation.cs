/*
 * For one scope type, gathers the sampling, capture, parameter settings and trigger objects, plus
 * one ChannelInfo per channel parameter. All of them are built from the same parameter port and
 * ServiceManager. Loading happens once, in the constructor. If "ExtraDataPM" or its "ScopeConfig"
 * is missing, every part stays null and the channel list stays empty. Channels come from the
 * "SlowChannels" or "FastChannels" sub-configuration of the configuration named after the scope
 * type.
 */
using System.Collections.Generic;
using ParametersManager.Valorizations.Configurations;
using ScopeGUI.Services;

namespace ScopeGUI.Architecture.ScopeModel
{
    public class ScopeInformation
    {
        /// <summary>
        /// Capacity 10 is only the starting size. The list grows past it when there are more than
        /// ten channel parameters.
        /// </summary>
        private List<ChannelInfo> channels = new List<ChannelInfo>( 10 );

        private CaptureData captureData;

        private SamplingData samplingData;

        private ScopeType scopeType;

        private ScopeParameterSettingsData settingsData;

        private Triggers triggers;

        private ServiceManager servicesManager;

        public ScopeInformation(ScopeType scopeType, ParametersManager.Architecture.IParametersManagerPort scopeParameter, ServiceManager servicesManager)
        {
            this.scopeType = scopeType;
            // servicesManager must be set before LoadModel runs, because the capture, settings,
            // trigger and channel objects receive it.
            this.servicesManager=servicesManager;
            LoadModel( scopeParameter );
        }

        public ScopeParameterSettingsData SettingsData
        {
            get
            {
                return settingsData;
            }
        }

        public CaptureData Capture
        {
            get
            {
                return captureData;
            }
            set
            {
                captureData = value;
            }
        }

        public ScopeType ScopeType
        {
            get
            {
                return scopeType;
            }
            // Changing the type here reloads nothing. The loaded parts still belong to the type
            // passed to the constructor.
            set
            {
                scopeType = value;
            }
        }

        public SamplingData Sampling
        {
            get
            {
                return samplingData;
            }
            set
            {
                samplingData = value;
            }
        }

        public List<ChannelInfo> Channels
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

        public Triggers Triggers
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

        private void LoadModel( ParametersManager.Architecture.IParametersManagerPort scopeParameter )
        {
            //Loading of Scope-Specific parameters
            ParametersManager.Valorizations.Model.IModel deviceScopeModel = scopeParameter.GetModel( "ExtraDataPM" );
            if ( deviceScopeModel == null )
                return;
            ParametersManager.Valorizations.Configurations.IConfiguration extraDataConfig = deviceScopeModel.GetConfiguration( "ScopeConfig" );
            if ( extraDataConfig == null )
                return;

            // These objects are built only after both existence checks pass. Each one reads the
            // model again by itself.
            samplingData = new SamplingData( scopeType, scopeParameter );
            captureData = new CaptureData( scopeType, scopeParameter, servicesManager );
            settingsData = new ScopeParameterSettingsData( scopeType, scopeParameter, servicesManager );
            triggers = new Triggers( scopeType, scopeParameter, servicesManager );

            ParametersManager.Valorizations.Configurations.IConfiguration scopeTypeConfig = deviceScopeModel.GetConfiguration( scopeType.ToString() );
            // SlowScope selects "SlowChannels", and any other type selects "FastChannels".
            ParametersManager.Valorizations.Configurations.IConfiguration subconfig = scopeType == ScopeType.SlowScope ? scopeTypeConfig.GetSubConfiguration( "SlowChannels" ) : scopeTypeConfig.GetSubConfiguration( "FastChannels" );
            IList<ParametersManager.Valorizations.Parameters.IParameter> parameters = subconfig.GetParameters();

            // Channels are added in the order the sub-configuration lists its parameters. The list
            // is only appended to, never cleared.
            for ( int i = 0; i < parameters.Count; i++ )
            {
                ChannelInfo channel = new ChannelInfo( scopeType, parameters[ i ], servicesManager );
                channels.Add( channel );
            }
        }
    }
}
