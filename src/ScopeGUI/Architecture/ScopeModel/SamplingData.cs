/*
 * Mirrors the rate, duration, number of points and preset selected for one scope type. These come
 * from the "Sampling" parameter of the "ExtraDataPM" configuration named after the scope type.
 * Values are read from the model only once, in the constructor. Each setter writes a changed value
 * back to its model attribute through ChangeFrom, passing this object as the source. An unchanged
 * value is not written back.
 */
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;

namespace ScopeGUI.Architecture.ScopeModel
{
    public class SamplingData
    {
        private double duration;
        /// <summary>
        /// This is the port that LoadModel reads the "ExtraDataPM" model from. It is kept for the
        /// lifetime of the object.
        /// </summary>
        private readonly ParametersManager.Architecture.IParametersManagerPort scopeParameter;
        private readonly ScopeType scopeType;
        /// <summary>
        /// These attribute references stay null when LoadModel returns early. In that case, setting
        /// a property to a value that differs from its default throws.
        /// </summary>
        private DoubleAttribute modelDuration;
        private DoubleAttribute modelNbOfPoints;
        private double nbOfPoints;
        private StringAttribute modelPreset;
        private DoubleAttribute modelRate;
        private string preset;
        private double rate;

        public SamplingData( ScopeType scopeType, ParametersManager.Architecture.IParametersManagerPort scopeParameter )
        {
            this.scopeType = scopeType;
            this.scopeParameter = scopeParameter;
            LoadModel();
        }

        public double NbOfPoints
        {
            get
            {
                return nbOfPoints;
            }
            set
            {
                // The exact comparison skips the write-back when the value is the same, for
                // example when setting 0 again after a failed load.
                if ( nbOfPoints != value )
                {
                    nbOfPoints = value;
                    modelNbOfPoints.ChangeFrom( this, nbOfPoints );
                }
            }
        }

        public double Duration
        {
            get
            {
                return duration;
            }
            set
            {
                if ( duration != value )
                {
                    duration = value;
                    modelDuration.ChangeFrom( this, duration );
                }
            }
        }

        public double Rate
        {
            get
            {
                return rate;
            }
            set
            {
                if ( rate != value )
                {
                    rate = value;
                    modelRate.ChangeFrom( this, rate );
                }
            }
        }

        public string PresetRate
        {
            get
            {
                return preset;
            }
            set
            {
                // String != compares by value, so assigning an equal string with a different
                // reference does not trigger a write-back.
                if ( preset != value )
                {
                    preset = value;
                    modelPreset.ChangeFrom( this, preset );
                }
            }
        }

        private void LoadModel()
        {
            ParametersManager.Valorizations.Model.IModel deviceScopeModel = scopeParameter.GetModel( "ExtraDataPM" );
            // Both early returns leave the numbers at 0, the preset null, and every model
            // attribute null.
            if ( deviceScopeModel == null )
                return;
            ParametersManager.Valorizations.Configurations.IConfiguration extraDataConfig = deviceScopeModel.GetConfiguration( "ScopeConfig" );
            if ( extraDataConfig == null )
                return;

            // "ScopeConfig" is only checked for existence. The sampling values come from the
            // configuration named by the enum text, such as "SlowScope" or "FastScope".
            ParametersManager.Valorizations.Configurations.IConfiguration scopeTypeConfig = deviceScopeModel.GetConfiguration( scopeType.ToString() );
            IParameter samplingParameterGroup = scopeTypeConfig.GetParameter( "Sampling" );

            // These are direct casts, so an attribute of another type throws InvalidCastException.
            // A missing attribute makes the .Value reads below throw.
            modelRate = (DoubleAttribute)samplingParameterGroup.GetAttribute( "SelectedRate" );
            modelDuration = (DoubleAttribute)samplingParameterGroup.GetAttribute( "SelectedDuration" );
            modelNbOfPoints = (DoubleAttribute)samplingParameterGroup.GetAttribute( "SelectedNbOfPoints" );
            modelPreset = (StringAttribute)samplingParameterGroup.GetAttribute( "SelectedPresetRate" );

            rate = modelRate.Value;
            duration = modelDuration.Value;
            preset = modelPreset.Value;
            nbOfPoints = modelNbOfPoints.Value;
        }
    }
}
