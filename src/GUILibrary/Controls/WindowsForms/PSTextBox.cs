/*
 * A TextBox whose text is bound to a PropertyModel, and whose visibility can also be bound, both
 * kept in one WidgetProperties helper. Incoming attribute values go through SetPropertyValue,
 * which is posted through the helper when PostToControlThread accepts it and otherwise written
 * straight to the control. Outgoing changes are reported only when the control's Validated event
 * fires, through NotifyChanged("PSText") to whatever handler SetPropertiesSubscriber registered.
 * GetPropertyValue reads the current control value back through the same helper.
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
    /// Text box whose text is linked to an attribute (PSText): a value of the attribute is shown,
    /// and the text the user validates is sent back to it.
    /// </summary>
    public class PSTextBox : TextBox, IWidgetControl
    {
        /// <summary>
        /// Holds the PropertyModels for "PSText" and "PSVisible", keyed by the names given in the
        /// constructor.
        /// </summary>
        private readonly WidgetProperties properties;

        public PSTextBox()
        {
            properties = new WidgetProperties(this, "PSText", "PSVisible");
        }

        /// <summary>
        /// Content serialization makes the designer persist the members of this PropertyModel
        /// rather than replacing it.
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
        /// Hidden from the property grid.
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
            // When the helper posts the call, the lambda re-enters this method and the check runs
            // again; a false answer writes the value directly.
            if (!WidgetProperties.PostToControlThread(this, () => SetPropertyValue(propertyName, propertyValue)))
                properties.SetControlValue(this, propertyName, propertyValue);
        }

        protected override void OnValidated(EventArgs e)
        {
            // The base call runs first, so handlers attached to Validated see the event before the
            // attribute is told about the new text.
            base.OnValidated(e);
            // The user's text is sent back only after validation, usually when focus leaves the
            // box, so typing one character at a time does not push each partial value.
            properties.NotifyChanged("PSText");
        }

        public object GetPropertyValue(string propertyName)
        {
            return properties.GetControlValue(this, propertyName);
        }
    }
}
