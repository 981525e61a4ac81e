namespace GUIDeviceLibrary.TopologyPanel.TopologyControl
{
    using System;
    using System.ComponentModel;
    using System.Globalization;

    /// <summary>
    /// Type converter that displays a parameter item as an expandable property.
    /// </summary>
    internal class ParameterItemPropertyConverter : ExpandableObjectConverter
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
            object obj = null;
            // The cast runs before destType is checked, so a value that is not a ParameterItem
            // throws InvalidCastException for every target type. A null value passes the cast but
            // fails on DescriptionName when converting to string.
            ParameterItem data = (ParameterItem)value;

            if (destType == typeof(string))
            {
                if (culture == null)
                {
                    // A null culture falls back to the current culture, which supplies the list
                    // separator.
                    culture = CultureInfo.CurrentCulture;
                }

                // Create array of strings for contents,
                // then use Join method to build the string.
                string[] text = new string[3] { data.DescriptionName, data.EditControlType.ToString(), null };

                // The third entry is null, which Join writes as empty, so the text ends with the
                // separator. Example: DescriptionName "Speed", control type T and separator ","
                // give "Speed, T, ".
                obj = String.Join(culture.TextInfo.ListSeparator + " ", text);
            }
            else
            {
                obj = base.ConvertTo(context, culture, value, destType);
            }
            return obj;
        }
        #endregion

        #region GetCreateInstanceSupported

        /// <summary>
        /// Returns whether changing a value on this object requires creating a new instance.
        /// </summary>
        /// <param name="context">Provides a format context that can be used to extract additional information about the environment from which this converter is invoked.</param>
        /// <returns>Always false.</returns>
        public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
        {
            // With false, the property grid edits the existing instance instead of rebuilding it
            // from its property values.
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
            // Returning true lets the property grid show the item as expandable.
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
        /// <returns>The collection of properties that are specific to the value, or null if no properties are available.</returns>
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {

            // Returns the value's own properties filtered by attributes; context is not used.
            return TypeDescriptor.GetProperties(value, attributes);
        }
        #endregion

        #region CanConvertFrom
        /// <summary>
        /// Returns whether this converter can convert an object of the given source type.
        /// </summary>
        /// <param name="context">Provides a format context that can be used to extract additional information about the environment from which this converter is invoked.</param>
        /// <param name="sourceType">A Type that represents the type you want to convert from.</param>
        /// <returns>True if the source type is a string or the base converter supports it, otherwise false.</returns>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            // String sources are accepted here; every other type is left to the base converter.
            bool retour = (sourceType == typeof(String));
            if (!retour)
                retour = base.CanConvertFrom(context, sourceType);
            return retour;
        }
        #endregion
    }
}
