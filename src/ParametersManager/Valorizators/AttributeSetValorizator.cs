#region Using Directives
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Descriptors.Attributes;
using ParametersManager.Descriptors.DataTypes;
#endregion

namespace ParametersManager.Valorizators
{
    /// <summary>
    /// This base class is in charge of valorizing a set of associated attributes, such as an attribute set
    /// </summary>
    internal class AttributeSetValorizator : Valorizator
    {
        /// <summary>
        /// Helper object used to retrieve the associated data of a set
        /// </summary>
        private readonly AttributeSetDatasGetter setAttributeDatasGetter;


        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="myValorizationContext">
        /// Valorization context
        /// </param>
        /// <param name="rootValorizator"></param>
        protected AttributeSetValorizator(IValorizationContext myValorizationContext, Valorizator rootValorizator)
            : base(myValorizationContext, rootValorizator)
        {
            // Built from the context given to this constructor, so each clone-based valorizator
            // has its own getter.
            setAttributeDatasGetter = new AttributeSetDatasGetter(myValorizationContext);
            
        }

        /// <summary>
        /// Fill the set with its associated attributes
        /// </summary>
        /// <param name="setDescriptor"> descriptor of the currently processed set </param>
        /// <param name="set"> 
        /// Set receiving the properties.
        /// 
        /// NOTE: This parameter is modified by the method 
        /// </param>
        protected void FillAttributes(IAttributeSetDescriptor setDescriptor, AttributeSet set)
        {
            // - get the attribute descriptors
            var attributeDescriptors = setDescriptor.GetAttributeDescriptors();

            // - get an attribute valorizator
            AttributeValorizator attributeValorizator = new AttributeValorizator(Context, rootValorizator);
            // One attribute valorizator and one getter are shared across all attributes of the
            // set.
            attributeValorizator.AttributeDatasGetter = setAttributeDatasGetter;
            
            // - process each attribute descriptor
            foreach (var attributeData in attributeDescriptors)
            {
                IExtendedAttributeDescriptor attributeDescriptor = attributeData.Key;
                // Attributes are matched to existing ones by descriptor Id, so repeated fills
                // update values instead of duplicating them.
                Attribute existingAttribute = (Attribute)set.GetAttribute(attributeDescriptor.Id);
                // The descriptor's value from the attribute pair is passed along with the existing
                // attribute.
                Attribute valorizedAttribute = attributeValorizator.Valorize(existingAttribute, attributeDescriptor, attributeData.Value);

                // - new attribute, add it
                if (valorizedAttribute != existingAttribute)
                {
                    // Only added when the valorizator returned a new instance; an existing
                    // attribute updated in place is already in the set.
                    set.AddAttribute(valorizedAttribute);
                }
            }
        }
    }
}
