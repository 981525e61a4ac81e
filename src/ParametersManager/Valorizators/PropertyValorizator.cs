/*
 * Valorize creates a property attribute when none exists yet, and Fill then initialises it from
 * its descriptor and sets its range and default value. The Fill call sits between PushProperty and
 * PopProperty on the shared valorization context. A PropertyDatasGetter set before Valorize
 * supplies overrides keyed by the id of the context's current attribute.
 */
namespace ParametersManager.Valorizators
{
    using ParametersManager.Descriptors.Attributes;
    using ParametersManager.Descriptors.DataTypes;
    using ParametersManager.Descriptors.Properties;

    using Attribute = ParametersManager.Valorizations.Attributes.Attribute;

    /// <summary>
    /// Builds or refills a property of the attribute being valorized. The default value and the
    /// range come from the data getter first, then from the property descriptor, then from the
    /// data type.
    /// </summary>
    internal sealed class PropertyValorizator : Valorizator
    {
        /// <summary>
        /// Stays null until the setter is called; Fill then uses only values from the descriptor
        /// and the data type.
        /// </summary>
        private IAttributeDatasGetter propertyDatasGetter;

        public PropertyValorizator(
            Valorizator.IValorizationContext myValorizationContext,
            Valorizator rootValorizator)
            : base(myValorizationContext, rootValorizator)
        {
        }

        public IAttributeDatasGetter PropertyDatasGetter
        {
            set
            {
                propertyDatasGetter = value;
            }
        }

        public Attribute Valorize(Attribute existingProperty, IAttributeDescriptor propertyDescriptor, IDataType dataType)
        {
            Attribute myProperty = existingProperty;

            // With a null descriptor, existingProperty is returned unchanged, even when it is
            // null.
            if (propertyDescriptor != null)
            {
                if (myProperty == null)
                {
                    string propertyValue = propertyDescriptor.GetValue();
                    // A descriptor value that the data type cannot parse is replaced by that
                    // type's default value.
                    if (!dataType.CanParse(propertyValue))
                    {
                        propertyValue = dataType.GetDefaultValue();
                    }
                    // The cast requires dataType to be a DataType; the new property is not
                    // constant.
                    myProperty = (dataType as DataType).InstantiateAttribute(propertyDescriptor.Id, false, propertyValue);
                }

                // This is set before Fill, which reads it to decide whether a range is applied.
                myProperty.RangeCheckRequired = propertyDescriptor.RangeCheckRequired();

                // Push and Pop have to stay paired, because Fill runs while this descriptor is
                // pushed on the context.
                Context.PushProperty(propertyDescriptor);
                this.Fill(myProperty, propertyDescriptor, dataType);
                Context.PopProperty();
            }

            return myProperty;
        }

        private void Fill(Attribute property, IAttributeDescriptor propertyDescriptor, IDataType dataType)
        {
            (propertyDescriptor as AttributeDescriptor).SetRootValorizator(this.rootValorizator);
            property.Initialize(propertyDescriptor);

            string myValueToBeSet = null;
            string myRangeToBeSet = null;
            if (propertyDatasGetter != null)
            {
                // Context.Attribute is the attribute that owns this property, so overrides are
                // keyed by that attribute's id and this property's id.
                myValueToBeSet = propertyDatasGetter.GetAttributePropertyDefaultValue(Context.Attribute.Id, property.Id);
                myRangeToBeSet = propertyDatasGetter.GetAttributePropertyRange(Context.Attribute.Id, property.Id);
            }

            // The range is taken from the data getter, then the descriptor, then the data type,
            // each tried only while the earlier ones gave null. Without range checking, no range
            // is set at all.
            if (property.RangeCheckRequired)
            {
                if (myRangeToBeSet == null)
                {
                    myRangeToBeSet = propertyDescriptor.GetRange();
                }
                if (myRangeToBeSet == null)
                {
                    myRangeToBeSet = dataType.GetRange();
                }
                property.UpdateRange(myRangeToBeSet);
            }

            // The default value has no data type fallback: when neither the getter nor the
            // descriptor gives one, SetDefaultValue is not called.
            if (myValueToBeSet == null)
            {
                myValueToBeSet = propertyDescriptor.GetValue();
            }
            if (myValueToBeSet != null)
            {
                property.SetDefaultValue(myValueToBeSet);
            }
        }
    }
}
