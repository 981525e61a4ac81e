/*
 * Gives SettingsGroup its one-line text in the property grid, built from the group label, while
 * keeping it expandable through ExpandableObjectConverter.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Globalization;

namespace GUIDeviceLibrary.TopologyPanel.TopologyControl
{
    class SettingsGroupPropertyConverter : ExpandableObjectConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destType)
        {
            object newValue = null;
            SettingsGroup settingsGroup = (SettingsGroup)value;
            if (destType == typeof(string))
            {
                // A null culture falls back to the current culture for its list separator.
                if (culture == null)
                {
                    culture = CultureInfo.CurrentCulture;
                }

                // String.Join treats the null entry as empty, so a label "General" with a comma
                // separator gives "General, ".
                newValue = String.Join(culture.TextInfo.ListSeparator + " ", 
                    new string[] { settingsGroup.GroupBoxOptions.GroupLabel, null });
            }
            else
            {
                // Other target types use the base expandable-object conversion.
                newValue = base.ConvertTo(context, culture, value, destType);
            }

            return newValue;
        }
    }
}
