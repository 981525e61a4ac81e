/*
 * Answers attribute queries for whichever parameter the valorization context currently holds, so
 * the answers follow the context from one parameter to the next. Default values and ranges come
 * from the configuration first and from the model descriptor otherwise. External link data comes
 * only from the configuration, and property defaults and ranges only from the model.
 */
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
    internal sealed class ParameterSetDatasGetter : IParameterSetDatasGetter, IAttributeDatasGetter
    {
        /// <summary>
        /// Only the context is stored; the parameter id is read from it again on every call.
        /// </summary>
        private readonly Valorizator.IValorizationContext valorizationContext;

        #region Lifecycle

        public ParameterSetDatasGetter(Valorizator.IValorizationContext myValorizationContext)
        {
            this.valorizationContext = myValorizationContext;
        }

        #endregion

        #region IAttributeDatasGetter Membres

        /// <summary>
        /// Explicit interface member, so it can be reached only through IAttributeDatasGetter.
        /// </summary>
        string IAttributeDatasGetter.GetAttributeDefaultValue(string attributeId)
        {
            string returnValue;

            IConfigurationDescriptor configurationDescriptor = this.valorizationContext.Configuration;
            returnValue = configurationDescriptor.GetParameterAttributeDefaultValue(this.valorizationContext.Parameter.Id, attributeId);

            // Null from the configuration means no override, so the model's default is used next.
            if (returnValue == null)
            {
                IModelDescriptor modelDescriptor = this.valorizationContext.Model.GetDescriptor();
                // The descriptor is used directly, so the parameter id has to be known to the
                // model.
                IParameterDescriptor parameterDescriptor = modelDescriptor.GetParameterDescriptor(this.valorizationContext.Parameter.Id);
                returnValue = parameterDescriptor.GetAttributeDefaultValue(attributeId);

            }
            return returnValue;
        }

        /// <summary>
        /// An empty string from the configuration is returned as it is, because only null leads to
        /// the model.
        /// </summary>
        public string GetAttributeRange(string attributeId)
        {
            // Same order as the default value: the configuration first, then the model.
            string returnValue = this.valorizationContext.Configuration.GetParameterAttributeRange(this.valorizationContext.Parameter.Id, attributeId);
            if (returnValue == null)
            {
                IParameterDescriptor parameterDescriptor = this.valorizationContext.Model.GetDescriptor().GetParameterDescriptor(this.valorizationContext.Parameter.Id);
                returnValue = parameterDescriptor.GetAttributeRange(attributeId);
            }
            return returnValue;
        }

        IDataType IAttributeDatasGetter.GetDataType(string attributeId)
        {
            // Always null; no data type is given from here.
            return null;
        }

        /// <summary>
        /// There is no fallback to the model: the answer is whatever the configuration holds for
        /// this parameter and attribute.
        /// </summary>
        public ExternalLinkData GetExternalLinkData(string attributeId)
        {
            ExternalLinkData returnValue = null;
            // Requires the concrete ConfigurationDescriptor; another IConfigurationDescriptor
            // makes the cast throw.
            ConfigurationDescriptor configurationDescriptor = (ConfigurationDescriptor)this.valorizationContext.Configuration;
            returnValue = configurationDescriptor.GetParameterAttributeExternalLinkData(this.valorizationContext.Parameter.Id, attributeId);
            return returnValue;
        }

        /// <summary>
        /// Unlike default values and ranges, the configuration is not asked here; the model
        /// descriptor alone answers.
        /// </summary>
        public string GetAttributePropertyDefaultValue(string attributeId, string propertyId)
        {
            string returnValue = null;

            IModelDescriptor modelDescriptor = this.valorizationContext.Model.GetDescriptor();
            IParameterDescriptor parameterDescriptor = modelDescriptor.GetParameterDescriptor(this.valorizationContext.Parameter.Id);
            // Takes the attribute from the attributeId argument.
            returnValue = parameterDescriptor.GetPropertyDefaultValue(attributeId, propertyId);

            return returnValue;
        }

        public string GetAttributePropertyRange(string attributeId, string propertyId)
        {
            // Like the property default value, the range comes from the model descriptor only.
            IParameterDescriptor parameterDescriptor = this.valorizationContext.Model.GetDescriptor().GetParameterDescriptor(this.valorizationContext.Parameter.Id);
            return parameterDescriptor.GetPropertyRange(attributeId, propertyId);
        }

        #endregion

    }
}
