using System;
using System.Collections.Generic;
using System.ComponentModel;
using GUILibraryInterfaces.Architecture;
using GUILibraryInterfaces.Common;
using GUILibraryInterfaces.LinkerWidgetToPM;

namespace GUILibrary.Controls.Syncfusion
{
    /// <summary>
    /// Grouping grid of the widget library. Its PSText binding carries the text of the control; the
    /// derived controls fill the content themselves.
    /// </summary>
    public class PSGridGrouping : global::Syncfusion.Windows.Forms.Grid.Grouping.GridGroupingControl, IWidgetControl
    {
        private readonly WidgetProperties properties;

        public PSGridGrouping()
        {
            properties = new WidgetProperties(this, "PSText");
        }

        [Category(Constants.PS_PROPERTIES_CATEGORY_NAME)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PropertyModel PSText
        {
            get { return properties["PSText"]; }
            set { properties["PSText"] = value; }
        }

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

        public virtual void SetPropertyValue(string propertyName, object propertyValue)
        {
            if (!WidgetProperties.PostToControlThread(this, () => SetPropertyValue(propertyName, propertyValue)))
                properties.SetControlValue(this, propertyName, propertyValue);
        }

        public virtual object GetPropertyValue(string propertyName)
        {
            return properties.GetControlValue(this, propertyName);
        }
    }
}
