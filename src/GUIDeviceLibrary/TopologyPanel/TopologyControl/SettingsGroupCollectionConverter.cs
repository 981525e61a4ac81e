namespace GUIDeviceLibrary.TopologyPanel.TopologyControl
{
    using System;
    using System.ComponentModel;
    using System.Globalization;

    /// <summary>
    /// Type converter that displays a settings group as an expandable property.
    /// </summary>
    internal class SettingsGroupCollectionConverter : ExpandableObjectConverter
    {
        #region ConvertTo

        /// <summary>
        /// Converts the given value object to the specified type, using the arguments.
        /// </summary>
        /// <param name="context">An ITypeDescriptorContext that provides a format context.</param>
        /// <param name="culture">A CultureInfo. If a null reference is passed, the current culture is assumed.</param>
        /// <param name="value">The Object to convert.</param>
        /// <param name="destType">The Type to convert the value parameter to.</param>
        /// <returns>An Object that represents the converted value.</returns>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destType)
        {
            if ((destType == typeof(string)) && (value is SettingsGroup))
            {
                // Every SettingsGroup shows this same fixed English label, whatever its contents.
                return "Settings group properties";
            }
            // Other values and target types go to the base converter, which for string returns the
            // value's ToString.
            return base.ConvertTo(context, culture, value, destType);
        }
        #endregion

        #region GetCreateInstanceSupported
        /// <summary>
        /// Returns whether changing a value on this object requires creating a new instance.
        /// </summary>
        /// <param name="context">An ITypeDescriptorContext that provides a format context.</param>
        /// <returns>Always false.</returns>
        public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
        {
            // With false, the property grid edits the existing group in place instead of creating
            // a new one.
            return false;
        }
        #endregion

        #region GetPropertiesSupported

        /// <summary>
        /// Returns whether this object supports properties.
        /// </summary>
        /// <param name="context">Provides a format context that can be used to extract additional information about the environment from which this converter is invoked.</param>
        /// <returns>Always true.</returns>
        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            // Returning true lets the property grid show the group as expandable.
            return true;
        }
        #endregion

        #region GetProperties

        /// <summary>
        /// Retrieves the PropertyDescriptorCollection that contains information about the properties on an object. The CreateInstance and NotifyCreate methods can then be called if these properties are changed. 
        /// </summary>
        /// <param name="context">Provides a format context that can be used to extract additional information about the environment from which this converter is invoked.</param>
        /// <param name="value">The value being converted to.</param>
        /// <param name="attributes">An array of type Attribute that will be used as a filter.</param>
        /// <returns>The collection of properties of the value.</returns>
        public override System.ComponentModel.PropertyDescriptorCollection GetProperties(System.ComponentModel.ITypeDescriptorContext context, object value, System.Attribute[] attributes)
        {
            // Returns the value's own properties filtered by attributes; context is not used.
            return System.ComponentModel.TypeDescriptor.GetProperties(value, attributes);
        }
        #endregion
    }
}
