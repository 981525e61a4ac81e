namespace ParametersManager.Valorizators
{
    using System;
    using ParametersManager.Descriptors.Configurations;
    using ParametersManager.Descriptors.DataTypes;
    using ParametersManager.Descriptors.Model;
    using ParametersManager.Descriptors.Parameters;
    using ParametersManager.Descriptors.RemoteAccess;

    /// <summary>
    /// Gives attribute data for the parameter in the valorization context: the configuration first,
    /// then the model descriptor.
    /// </summary>
    internal sealed class ParameterAttributeDatasGetter : IParameterSetDatasGetter, IAttributeDatasGetter
    {
        private readonly Valorizator.IValorizationContext valorizationContext;

        #region Lifecycle

        public ParameterAttributeDatasGetter(Valorizator.IValorizationContext myValorizationContext)
        {
            this.valorizationContext = myValorizationContext;
        }

        #endregion

        #region IAttributeDatasGetter Membres

        string IAttributeDatasGetter.GetAttributeDefaultValue(string attributeId)
        {
            string returnValue;

            IConfigurationDescriptor configurationDescriptor = this.valorizationContext.Configuration;
            returnValue = configurationDescriptor.GetParameterAttributeDefaultValue(this.valorizationContext.Parameter.Id, attributeId);

            // Null from the configuration means no override, so the model's default is used next.
            if (returnValue == null)
            {
                IModelDescriptor modelDescriptor = this.valorizationContext.Model.GetDescriptor();
                IParameterDescriptor parameterDescriptor = modelDescriptor.GetParameterDescriptor(this.valorizationContext.Parameter.Id);
                returnValue = parameterDescriptor.GetAttributeDefaultValue(attributeId);

            }
            return returnValue;
        }

        IDataType IAttributeDatasGetter.GetDataType(string attributeId)
        {
            // Always null; no data type is given from here.
            return null;
        }

        public ExternalLinkData GetExternalLinkData(string attributeId)
        {
            ExternalLinkData returnValue = null;
            // Requires the concrete ConfigurationDescriptor; another IConfigurationDescriptor
            // makes the cast throw.
            ConfigurationDescriptor configurationDescriptor = (ConfigurationDescriptor)this.valorizationContext.Configuration;
            returnValue = configurationDescriptor.GetParameterAttributeExternalLinkData(this.valorizationContext.Parameter.Id, attributeId);
            return returnValue;
        }

        public string GetAttributePropertyDefaultValue(string attributeId, string propertyId)
        {
            string returnValue = null;

            IModelDescriptor modelDescriptor = this.valorizationContext.Model.GetDescriptor();
            IParameterDescriptor parameterDescriptor = modelDescriptor.GetParameterDescriptor(this.valorizationContext.Parameter.Id);
            // Takes the attribute from the context's Attribute; the attributeId argument is not
            // used.
            returnValue = parameterDescriptor.GetPropertyDefaultValue(this.valorizationContext.Attribute.Id, propertyId);

            return returnValue;
        }

        #endregion

    }
}
