/*
 * A PropertyDescriptor built over a reflected PropertyInfo that carries an attribute array
 * supplied by the caller instead of the property's own. Get and set go straight to the
 * PropertyInfo, and a set raises ValueChanged afterwards. Reset is never offered and the value is
 * never reported as needing serialization.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using Attribute = System.Attribute;

namespace GUILibraryInterfaces.Common
{
    /// <summary>
    /// Property descriptor over a reflected property, carrying the attributes that
    /// DynamicTypeDescriptor evaluated for it.
    /// </summary>
    public class PropertyInfoDescriptor : PropertyDescriptor
    {
        private readonly PropertyInfo property;

        /// <summary>
        /// The name comes from the property, and the attribute array passed in is the one the
        /// descriptor reports.
        /// </summary>
        public PropertyInfoDescriptor(PropertyInfo property, Attribute[] attributes)
            : base(property.Name, attributes)
        {
            this.property = property;
        }

        public override Type ComponentType
        {
            get { return property.DeclaringType; }
        }

        public override bool IsReadOnly
        {
            // A property without a setter is read-only.
            get { return !property.CanWrite; }
        }

        public override Type PropertyType
        {
            get { return property.PropertyType; }
        }

        public override bool CanResetValue(object component)
        {
            // Together with the empty ResetValue, this means reset is never offered.
            return false;
        }

        public override object GetValue(object component)
        {
            return property.GetValue(component, null);
        }

        public override void ResetValue(object component)
        {
        }

        public override void SetValue(object component, object value)
        {
            property.SetValue(component, value, null);
            // Raised after the write succeeds, so handlers added through AddValueChanged see the
            // new value. A throwing setter means the event is not raised.
            OnValueChanged(component, EventArgs.Empty);
        }

        public override bool ShouldSerializeValue(object component)
        {
            // Returning false tells designer serialization never to persist this value.
            return false;
        }
    }
}
