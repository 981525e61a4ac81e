namespace ScopeGUI.Architecture
{
    using System;
    using System.Collections.Generic;
    using ParametersManager.Architecture;
    using ParametersManager.Valorizations.Groups;
    using ParametersManager.Valorizations.Model;
    using ParametersManager.Valorizations.Parameters;
    using ScopeGUI.Architecture.ScopeModel;
    using ScopeGUI.Controller;
    
    /// <summary>
    /// This class represents the supported channel settings of the device .
    /// </summary>
    public class ChannelSettings : IParameterModelAware
    {
        #region Constants

        /// <summary>
        /// Fast channel parameters
        /// </summary>
        private const string _GrpFastChannelParameters = "FastSupportedChannelParameters";

        /// <summary>
        /// Fast durations
        /// </summary>
        private const string _GrpFastDuration = "FastDurations";

        /// <summary>
        /// Fast Nb Of points.
        /// </summary>
        private const string _GrpFastNbOfPoints = "FastNbOfPoints";

        /// <summary>
        /// Fast presets
        /// </summary>
        private const string _GrpFastPresets = "FastPresets";

        /// <summary>
        /// Fast rates
        /// </summary>
        private const string _GrpFastRate = "FastRates";

        /// <summary>
        /// Fast rate duration compatibilities.
        /// </summary>
        private const string _GrpFastRateDuration = "FastRateDurationCompatibilities";

        /// <summary>
        /// Fast sampling (start) group
        /// </summary>
        private const string _GrpFastSampling = "FastSampling";

        /// <summary>
        /// Slow channel parameters
        /// </summary>
        private const string _GrpSlowChannelParameters = "SlowSupportedChannelParameters";

        /// <summary>
        /// Slow durations
        /// </summary>
        private const string _GrpSlowDuration = "SlowDurations";

        /// <summary>
        /// Slow Nb Of points.
        /// </summary>
        private const string _GrpSlowNbOfPoints = "SlowNbOfPoints";

        /// <summary>
        /// Slow presets
        /// </summary>
        private const string _GrpSlowPresets = "SlowPresets";

        /// <summary>
        /// Slow rates
        /// </summary>
        private const string _GrpSlowRate = "SlowRates";

        /// <summary>
        /// Slow rate duration compatibilities.
        /// </summary>
        private const string _GrpSlowRateDuration = "SlowRateDurationCompatibilities";

        /// <summary>
        /// Slow sampling (start) group
        /// </summary>
        private const string _GrpSlowSampling = "SlowSampling";

        /// <summary>
        /// Max supported channels attribute
        /// </summary>
        private const string _MaxSupportedChannels = "MaxSupportedChannels";

        /// <summary>
        /// Rate
        /// </summary>
        private const string _Rate = "Rate";

        /// <summary>
        /// Value attribute of an attribute
        /// </summary>
        private const string _Value = "ScopeValue";

        #endregion

        /// <summary>
        /// Holds the parameterInfo of the Channel Parameters.
        /// </summary>
        private readonly IList<IParameterInfo> channelParameters;

        /// <summary>
        /// Stores the Name of the device.
        /// </summary>
        private readonly string deviceName;

        /// <summary>
        /// Holds the scope type.
        /// </summary>
        private readonly ScopeType scopeType;

        /// <summary>
        /// The durations associated to a scope.
        /// </summary>
        private readonly List<RateDuration> supportedDurations;

        /// <summary>
        /// Holds the nb of points possible for each scope.
        /// </summary>
        private readonly List<RateDuration> supportedNbOfPoints;

        /// <summary>
        /// Holds the presets associated to a scope.
        /// </summary>
        private readonly List<Preset> supportedPresets;

        /// <summary>
        /// The rate duration compatibilities of each rate durations defined for a scope (fast or slow).
        /// </summary>
        private readonly List<Rdc> supportedRateDurationCompatibilities;

        /// <summary>
        /// The rates associated to a scope.
        /// </summary>
        private readonly List<RateDuration> supportedRates;

        /// <summary>
        /// The maximum channel number.
        /// </summary>
        private int maxChannels;

        /// <summary>
        /// Passed on to every ChannelParameterInfo built in LoadFromModel.
        /// </summary>
        private DeviceScopeAttributeMapping scopeMapping;

        /// <summary>
        /// Fails fast on a null or empty device name, because that name is used later to read each
        /// channel parameter from the model.
        /// </summary>
        public ChannelSettings(ScopeType scopeType, string deviceName, DeviceScopeAttributeMapping scopeMapping)
        {
            // An empty string is rejected too, although the exception type names only null.
            if (string.IsNullOrEmpty(deviceName))
            {
                throw new ArgumentNullException("deviceName");
            }

            this.scopeType = scopeType;
            this.deviceName = deviceName;
            // scopeMapping is not checked for null; it is only handed on to ChannelParameterInfo.
            this.scopeMapping = scopeMapping;

            // All lists start empty, so the getters return empty lists, never null, before
            // LoadFromModel runs.
            this.channelParameters = new List<IParameterInfo>();
            this.supportedDurations = new List<RateDuration>();
            this.supportedNbOfPoints = new List<RateDuration>();
            this.supportedPresets = new List<Preset>();
            this.supportedRateDurationCompatibilities = new List<Rdc>();
            this.supportedRates = new List<RateDuration>();
        }

        /// <summary>
        /// Gets the channel parameters.
        /// </summary>
        public IList<IParameterInfo> ChannelParameters
        {
            get { return this.channelParameters; }
        }

        /// <summary>
        /// Gets the durations supported creates from the model.
        /// </summary>
        public List<RateDuration> SupportedDurations
        {
            get { return this.supportedDurations; }
        }

        /// <summary>
        /// Gets the number of points supported creates from the model.
        /// </summary>
        public List<RateDuration> SupportedNbOfPoints
        {
            get { return this.supportedNbOfPoints; }
        }

        /// <summary>
        /// Gets the presets supported creates from the model.
        /// </summary>
        public List<Preset> SupportedPresets
        {
            get { return this.supportedPresets; }
        }

        /// <summary>
        /// Gets the rates supported creates from the model.
        /// </summary>
        public List<RateDuration> SupportedRates
        {
            get { return this.supportedRates; }
        }

        /// <summary>
        /// Gives access to SupportedRateDurationCompatibilities.
        /// </summary>
        public List<Rdc> SupportedRateDurationCompatibilities
        {
            get { return this.supportedRateDurationCompatibilities; }
        }

        /// <summary>
        /// Gets the maximum channel number supported by the device
        /// </summary>
        public int MaxChannels
        {
            get { return this.maxChannels; }
        }

        /// <summary>
        /// Loads the channelSettings from parameter manager model.
        /// </summary>
        /// <param name="parametersManagerPort">The manager.</param>
        /// <param name="serviceManager"> Service manager singleton.</param>
        /// <returns>true upon success.</returns>
        public bool LoadFromModel(IParametersManagerPort parametersManagerPort, ScopeGUI.Services.ServiceManager serviceManager)
        {
            // Get model
            IModel deviceModel = parametersManagerPort.GetModel("DeviceParameters");
            // A missing model, Scope group or scope type subgroup gives false and leaves every
            // list empty.
            if (deviceModel == null)
            {
                return false;
            }

            IGroup scopeParameters = deviceModel.GetGroup("Scope");

            if (scopeParameters == null)
            {
                return false;
            }

            // The subgroup name is the enum name of the scope type, so the model must hold a
            // subgroup named after each ScopeType value that is used.
            IGroup scopeSettings = deviceModel.GetGroup("Scope").GetSubgroup(this.scopeType.ToString());

            if (scopeSettings == null)
            {
                return false;
            }

            // Get max supported channel
            this.maxChannels = int.Parse(scopeSettings.GetAttribute(_MaxSupportedChannels).AsString());

            IGroup supportedChannelParameters;
            IGroup durationGroup;
            IGroup nbOfPointsGroup;
            IGroup ratesGroup;
            IGroup rateDurationsGroup;
            IGroup presetsGroup;

            // Get sub groups
            if (this.scopeType == ScopeType.SlowScope)
            {
                supportedChannelParameters = scopeSettings.GetSubgroup(_GrpSlowChannelParameters);
                // None of these subgroups is null checked, so a missing group throws a
                // NullReferenceException when it is first iterated below.
                durationGroup = scopeSettings.GetSubgroup(_GrpSlowSampling).GetSubgroup(_GrpSlowDuration);
                nbOfPointsGroup = scopeSettings.GetSubgroup(_GrpSlowSampling).GetSubgroup(_GrpSlowNbOfPoints);
                ratesGroup = scopeSettings.GetSubgroup(_GrpSlowSampling).GetSubgroup(_GrpSlowRate);
                rateDurationsGroup = scopeSettings.GetSubgroup(_GrpSlowSampling).GetSubgroup(_GrpSlowRateDuration);
                presetsGroup = scopeSettings.GetSubgroup(_GrpSlowSampling).GetSubgroup(_GrpSlowPresets);
            }
            else
            {
                supportedChannelParameters = scopeSettings.GetSubgroup(_GrpFastChannelParameters);
                durationGroup = scopeSettings.GetSubgroup(_GrpFastSampling).GetSubgroup(_GrpFastDuration);
                nbOfPointsGroup = scopeSettings.GetSubgroup(_GrpFastSampling).GetSubgroup(_GrpFastNbOfPoints);
                ratesGroup = scopeSettings.GetSubgroup(_GrpFastSampling).GetSubgroup(_GrpFastRate);
                rateDurationsGroup = scopeSettings.GetSubgroup(_GrpFastSampling).GetSubgroup(_GrpFastRateDuration);
                presetsGroup = scopeSettings.GetSubgroup(_GrpFastSampling).GetSubgroup(_GrpFastPresets);
            }

            // Iterate through ChannelParameter model
            foreach (IParameter parameter in supportedChannelParameters.GetParameters())
            {
                ChannelParameterInfo pInfo = new ChannelParameterInfo(parameter.Id, parameter, this.scopeMapping);
                ChannelParameterInfo pm = Utility._GetParameterInfoFromModel<ChannelParameterInfo>(pInfo, this.deviceName, parameter, this.scopeMapping);
                this.channelParameters.Add(pm);
            }
              
            // Iterate through Durations model
            foreach (IGroup group in durationGroup.GetSubgroups())
            {
                // Create Duration
                Controller.RateDuration rd = Utility.GetRateDurationFromGroup(group);
                // Groups that GetRateDurationFromGroup cannot turn into a RateDuration are skipped
                // instead of failing the load.
                if (rd != null)
                {
                    this.supportedDurations.Add(rd);
                }
            }

            // Iterate through Number of points model
            foreach (IGroup group in nbOfPointsGroup.GetSubgroups())
            {
                // Create Number of points
                Controller.RateDuration rd = Utility.GetRateDurationFromGroup(group);
                if (rd != null)
                {
                    this.supportedNbOfPoints.Add(rd);
                }
            }

            // Iterate through Rates model
            foreach (IGroup group in ratesGroup.GetSubgroups())
            {
                // Create Rate
                Controller.RateDuration rd = Utility.GetRateDurationFromGroup(group);
                if (rd != null)
                {
                    this.supportedRates.Add(rd);
                }
            }

            // Iterate through rate duration model
            double x;
            double y;
            foreach (IGroup group in rateDurationsGroup.GetSubgroups())
            {
                // Only pairs are used; an entry with fewer or more than two subgroups is skipped
                // without notice.
                if (group.GetSubgroups().Count == 2)
                {
                    // Both values are reset for each pair so a value is never carried over from
                    // the previous entry.
                    x = 0;
                    y = 0;
                    foreach (IGroup subGrp in group.GetSubgroups())
                    {
                        // A subgroup whose id contains "Rate" gives the rate; the other one is
                        // taken as the duration. If both ids contain "Rate", the second overwrites
                        // the first and the duration stays 0.
                        if (subGrp.Id.Contains(_Rate))
                        {
                            // double.Parse uses the current culture, so a value like "0.5" depends
                            // on the decimal separator of the machine.
                            x = double.Parse(subGrp.GetAttribute(_Value).AsString());
                        }
                        else
                        {
                            y = double.Parse(subGrp.GetAttribute(_Value).AsString());
                        }
                    }

                    // Each Rdc is stored as (rate, duration), for example ids "Rate" = 10 and
                    // "Duration" = 2 give Rdc(10, 2).
                    this.supportedRateDurationCompatibilities.Add(new Rdc(x, y));
                }
            }

            // Iterate through Presets model
            foreach (IGroup group in presetsGroup.GetSubgroups())
            {
                // Presets are added as returned, without a null check, unlike the rate and
                // duration lists.
                this.supportedPresets.Add(Utility.GetPresetFromGroup(group));
            }

            return true;
        }
    }
}
