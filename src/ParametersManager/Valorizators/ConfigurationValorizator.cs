#region Using Directives
using System.Collections.Generic;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Descriptors.Configurations;
using ParametersManager.Descriptors.Parameters;
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Descriptors.Attributes;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Descriptors.DataTypes;
using Configuration = ParametersManager.Valorizations.Configurations.Configuration;
#endregion

namespace ParametersManager.Valorizators
{
    /// <summary>
    /// This class is in charge of valorizing a configuration from its simple descriptor
    /// </summary>
    internal sealed class ConfigurationValorizator : AttributeSetValorizator
    {
        /// <summary>
        /// Attribute data getter
        /// </summary>
        private readonly AttributeSetDatasGetter configurationAttributeDatasGetter;

        /// <summary>
        /// Parameter data getter
        /// </summary>
        private readonly ParameterSetDatasGetter parameterAttributeDatasGetter;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="myValorizationContext">
        /// Valorization context
        /// </param>
        /// <param name="rootValorizator"></param>
        public ConfigurationValorizator(IValorizationContext myValorizationContext, Valorizator rootValorizator)
            : base(myValorizationContext, rootValorizator)
        {
            // Each configuration valorizator keeps its own attribute and parameter getters, built
            // from its context.
            configurationAttributeDatasGetter = new AttributeSetDatasGetter(myValorizationContext);
            parameterAttributeDatasGetter = new ParameterSetDatasGetter(myValorizationContext);
        }

        /// <summary>
        /// Valorize a configuration from its simple descriptor
        /// </summary>
        /// <param name="configurationDescriptor"> descriptor of the configuration to be valorized </param>
        /// <returns> valorized configuration </returns>
        public Configuration Valorize(IConfigurationDescriptor configurationDescriptor)
        {
            // Delegates with no existing configuration, so a new one is created.
            return Valorize(null, configurationDescriptor);
        }

        /// <summary>
        /// Valorize a configuration from its simple descriptor.
        /// </summary>
        /// <param name="existingConfiguration">
        /// Configuration to be updated or null if we need to create a new one.
        /// 
        /// NOTE: This parameter is modified by the method when an existing
        /// configuration is provided.
        /// </param>
        /// <param name="configurationDescriptor"> descriptor of the configuration to be valorized </param>
        /// <returns> valorized configuration </returns>
        public Configuration Valorize(Configuration existingConfiguration, IConfigurationDescriptor configurationDescriptor)
        {
            // Stays null and is returned as null when the descriptor is null; the context is not
            // pushed then.
            Configuration configuration = null;

            // - check existing configuration
            if (configurationDescriptor != null)
            {
                // - get or create a configuration
                if (existingConfiguration != null)
                {
                    configuration = existingConfiguration;
                }
                else
                {
                    // Built with the same Id as the descriptor, so later lookups by descriptor Id
                    // find it.
                    configuration = new Configuration(configurationDescriptor.Id, configurationDescriptor);
                }

                // - push the configuration
                Context.PushConfiguration(configurationDescriptor);

                // - add sub configurations and parameters, update attributes
                Fill(configuration, configurationDescriptor);

                // - pop the configuration
                Context.PopConfiguration();
            }

            return configuration;
        }

        /// <summary>
        /// Fill the configuration with its sub descriptors
        /// </summary>
        /// <param name="configuration"> current configuration </param>
        /// <param name="configurationDescriptor"> configuration simple descriptor </param>
        private void Fill(Configuration configuration, IConfigurationDescriptor configurationDescriptor)
        {
            // -- sub configurations
            IList<IConfigurationDescriptor> subConfigurationDescriptors = configurationDescriptor.GetSubConfigurationDescriptors();
            {
                // Sub configurations are valorized one after another on this thread by one shared
                // child valorizator, with the same context.
                ConfigurationValorizator configurationValorizator = new ConfigurationValorizator(Context, rootValorizator);
                int configurationCount = subConfigurationDescriptors.Count;

                for (int count = 0; count < configurationCount; ++count)
                {
                    IConfigurationDescriptor subConfigurationDescriptor = subConfigurationDescriptors[count];

                    // Sub configurations are looked up in the model, not the parent, so a sub
                    // configuration with the same Id is reused wherever it was last registered.
                    Configuration existingSubConfiguration = (Configuration)Context.Model.GetConfiguration(subConfigurationDescriptor.Id);
                    var subConfiguration = configurationValorizator.Valorize(existingSubConfiguration, subConfigurationDescriptor);

                    // Registered in the model before it is attached, so later lookups by Id in
                    // this fill find it.
                    Context.Model.AddConfiguration(subConfiguration);
                    // add or replace the sub configuration
                    configuration.AddSubConfiguration(subConfiguration);
                }
            }

            // -- parameters
            IList<IParameterDescriptor> parameterDescriptors = configurationDescriptor.GetParameterDescriptors();
            {
                // - setup the parameter data getter
                
                ParameterValorizator parameterValorizator = new ParameterValorizator(Context, rootValorizator);
                // All parameters share this getter and this valorizator.
                parameterValorizator.ParameterDataGetter = parameterAttributeDatasGetter;
                int parameterCount = parameterDescriptors.Count;

                // - process each parameter descriptor
                for (int count = 0; count < parameterCount; ++count)
                {
                    IParameterDescriptor parameterDescriptor = parameterDescriptors[count];
                    // Parameters are matched by Id within this configuration only.
                    Parameter existingParameter = (Parameter)configuration.GetParameter(parameterDescriptor.Id);
                    Parameter valorizedParameter = parameterValorizator.Valorize(existingParameter, parameterDescriptor);

                    // - if this is a new parameter, add it to the configuration
                    if (valorizedParameter != existingParameter)
                    {
                        // Only new instances are added; a parameter updated in place is already
                        // present.
                        configuration.AddParameter(valorizedParameter);
                    }
                }
            }

            // update configuration attributes
            FillAttributes(configurationDescriptor, configuration);
        }
    }
}
