/*
 * A Label whose text and visibility can each be bound to a PropertyModel, with both models kept in
 * one WidgetProperties helper. The designer fills PSText and PSVisible. The host then reads them
 * through GetAttributesPropertiesList, registers its handler with SetPropertiesSubscriber, and
 * pushes attribute values through SetPropertyValue. When the helper's PostToControlThread accepts
 * that call, the helper runs the same call again later; otherwise the value is written to the
 * control at once.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using GUILibraryInterfaces.Architecture;
using GUILibraryInterfaces.Common;
using GUILibraryInterfaces.LinkerWidgetToPM;

namespace GUILibrary.Controls.WindowsForms
{
    /// <summary>
    /// Label whose text can be linked to an attribute (PSText) and whose visibility to another
    /// (PSVisible).
    /// </summary>
    public class PSLabel : Label, IWidgetControl
    {
        /// <summary>
        /// Holds one PropertyModel for each name given in the constructor and is shared by every
        /// member below.
        /// </summary>
        private readonly WidgetProperties properties;

        public PSLabel()
        {
            // The names passed here are the same strings that the PSText and PSVisible accessors
            // use as keys.
            properties = new WidgetProperties(this, "PSText", "PSVisible");
        }

        /// <summary>
        /// Content serialization makes the designer write out the members of the existing
        /// PropertyModel instead of assigning a new object.
        /// </summary>
        [Category(Constants.PS_PROPERTIES_CATEGORY_NAME)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PropertyModel PSText
        {
            get { return properties["PSText"]; }
            set { properties["PSText"] = value; }
        }

        [Category(Constants.PS_PROPERTIES_CATEGORY_NAME)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PropertyModel PSVisible
        {
            get { return properties["PSVisible"]; }
            set { properties["PSVisible"] = value; }
        }

        /// <summary>
        /// Browsable(false) keeps this property out of the property grid.
        /// </summary>
        [Browsable(false)]
        public Type PropertyObjectType { get; set; }

        public Dictionary<string, PropertyModel> GetAttributesPropertiesList()
        {
            return properties.List;
        }

        public void SetPropertiesSubscriber(IUIHandler handlerIUIChanged)
        {
            properties.Subscribe(handlerIUIChanged);
        }

        public void SetPropertyValue(string propertyName, object propertyValue)
        {
            // The lambda calls this method again, so a posted call comes back here and is checked
            // a second time; only a false answer writes the value directly.
            if (!WidgetProperties.PostToControlThread(this, () => SetPropertyValue(propertyName, propertyValue)))
                properties.SetControlValue(this, propertyName, propertyValue);
        }

        public object GetPropertyValue(string propertyName)
        {
            return properties.GetControlValue(this, propertyName);
        }
    }
}
