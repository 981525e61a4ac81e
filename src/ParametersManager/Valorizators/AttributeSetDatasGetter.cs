using ParametersManager.Descriptors.Attributes;
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Descriptors.RemoteAccess;

namespace ParametersManager.Valorizators
{
    /// <summary>
    /// Gets attributes information from a IAttributeSetDescriptor
    /// </summary>
    internal sealed class AttributeSetDatasGetter: IAttributeDatasGetter
    {
        #region valorizationContext
        private readonly Valorizator.IValorizationContext valorizationContext;
        #endregion

        #region Constructor
        public AttributeSetDatasGetter(Valorizator.IValorizationContext myValorizationContext)
        {
            this.valorizationContext = myValorizationContext;
        }
        #endregion

        #region GetAttributeDefaultValue

        /// <summary>
        /// All lookups read the context's current Set on every call, so results follow whatever set
        /// the context points at when the call is made.
        /// </summary>
        public string GetAttributeDefaultValue(string attributeId)
        {
            string result = null;
            IAttributeSetDescriptor attributeSet = this.valorizationContext.Set;
            result = attributeSet.GetAttributeDefaultValue(attributeId);
            return result;
        }
        #endregion

        #region GetAttributeRange

        public string GetAttributeRange(string attributeId)
        {
            string result = null;
            IAttributeSetDescriptor attributeSet = this.valorizationContext.Set;
            result = attributeSet.GetAttributeRange(attributeId);
            return result;
        }
        #endregion

        #region GetDataType

        public IDataType GetDataType(string attributeId)
        {
            IDataType result = null;
            IAttributeSetDescriptor attributeSet = this.valorizationContext.Set;
            result = attributeSet.GetAttributeDataType(attributeId);
            return result;
        }
        #endregion

        #region GetExternalLinkData

        public ExternalLinkData GetExternalLinkData(string attributeId)
        {
            ExternalLinkData result = null;
            IAttributeSetDescriptor attributeSet = this.valorizationContext.Set;
            result = attributeSet.GetAttributeExternalLinkData(attributeId);
            return result;
        }
        #endregion

        #region GetAttributePropertyDefaultValue

        /// <summary>
        /// The attribute comes from the attributeId argument.
        /// If the set has no value, the model's attribute descriptor is asked. That descriptor is
        /// assumed to exist, because a null one would throw.
        /// </summary>
        public string GetAttributePropertyDefaultValue(string attributeId, string propertyId)
        {
            string result = null;
            IAttributeSetDescriptor attributeSet = this.valorizationContext.Set;
            result = attributeSet.GetPropertyDefaultValue(attributeId, propertyId);
            // try to get the default value of the property from the model
            if (result == null)
            {
                var model = this.valorizationContext.Model.GetDescriptor();
                var attributeDescriptor = model.GetAttributeDescriptor(attributeId);
                result = attributeDescriptor.GetPropertyDefaultValue(propertyId);
            }
            return result;
        }
        #endregion

        #region GetAttributePropertyRange

        /// <summary>
        /// Same fallback as GetAttributePropertyDefaultValue: set first, then model.
        /// </summary>
        public string GetAttributePropertyRange(string attributeId, string propertyId)
        {
            string result = null;
            IAttributeSetDescriptor attributeSet = this.valorizationContext.Set;
            result = attributeSet.GetPropertyRange(attributeId, propertyId);
            // try to get the range of the property from the model
            if (result == null)
            {
                var model = this.valorizationContext.Model.GetDescriptor();
                var attributeDescriptor = model.GetAttributeDescriptor(attributeId);
                result = attributeDescriptor.GetPropertyRange(propertyId);
            }
            return result;
        }
        #endregion
    }
}
