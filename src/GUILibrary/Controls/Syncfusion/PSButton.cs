using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GUILibraryInterfaces.Architecture;
using GUILibraryInterfaces.Common;
using GUILibraryInterfaces.LinkerWidgetToPM;

namespace GUILibrary.Controls.Syncfusion
{
    /// <summary>
    /// Button whose label, bitmap, tool tip, enabled and visible states can be linked to
    /// attributes. A click launches the service that EVTClick names.
    /// </summary>
    public class PSButton : global::Syncfusion.Windows.Forms.ButtonAdv, IWidgetControl, IActionsControl
    {
        public const string EVT_CLICK = "EVTClick";

        private readonly WidgetProperties properties;
        private readonly Dictionary<string, ActionProperty> actions = new Dictionary<string, ActionProperty>();
        private readonly ToolTip toolTip = new ToolTip();

        public PSButton()
        {
            properties = new WidgetProperties(this, "PSLabel", "PSBitmap", "PSToolTip", "PSEnabled", "PSVisible");
            actions.Add(EVT_CLICK, new ActionProperty());
        }

        [Category(Constants.PS_PROPERTIES_CATEGORY_NAME)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PropertyModel PSLabel
        {
            get { return properties["PSLabel"]; }
            set { properties["PSLabel"] = value; }
        }

        [Category(Constants.PS_PROPERTIES_CATEGORY_NAME)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PropertyModel PSBitmap
        {
            get { return properties["PSBitmap"]; }
            set { properties["PSBitmap"] = value; }
        }

        [Category(Constants.PS_PROPERTIES_CATEGORY_NAME)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PropertyModel PSToolTip
        {
            get { return properties["PSToolTip"]; }
            set { properties["PSToolTip"] = value; }
        }

        [Category(Constants.PS_PROPERTIES_CATEGORY_NAME)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PropertyModel PSEnabled
        {
            get { return properties["PSEnabled"]; }
            set { properties["PSEnabled"] = value; }
        }

        [Category(Constants.PS_PROPERTIES_CATEGORY_NAME)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PropertyModel PSVisible
        {
            get { return properties["PSVisible"]; }
            set { properties["PSVisible"] = value; }
        }

        /// <summary>
        /// Service launched by a click
        /// </summary>
        [Category(Constants.PS_ACTIONS_CATEGORY_NAME)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ActionProperty EVTClick
        {
            get { return actions[EVT_CLICK]; }
            set { actions[EVT_CLICK] = value; }
        }

        public Dictionary<string, PropertyModel> GetAttributesPropertiesList()
        {
            return properties.List;
        }

        public void SetPropertiesSubscriber(IUIHandler handlerIUIChanged)
        {
            properties.Subscribe(handlerIUIChanged);
        }

        public Dictionary<string, ActionProperty> GetEventActionsList()
        {
            return actions;
        }

        public void SetActionSubscriber(IUIHandler handlerIUIOccured)
        {
            properties.Subscribe(handlerIUIOccured);
        }

        public void SetPropertyValue(string propertyName, object propertyValue)
        {
            if (WidgetProperties.PostToControlThread(this, () => SetPropertyValue(propertyName, propertyValue)))
                return;
            switch (propertyName)
            {
                case "PSLabel":
                    Text = propertyValue == null ? string.Empty : propertyValue.ToString();
                    break;
                case "PSBitmap":
                    Image = propertyValue as Image ?? (propertyValue is string && System.IO.File.Exists((string)propertyValue) ? Image.FromFile((string)propertyValue) : null);
                    break;
                case "PSToolTip":
                    toolTip.SetToolTip(this, propertyValue == null ? null : propertyValue.ToString());
                    break;
                default:
                    properties.SetControlValue(this, propertyName, propertyValue);
                    break;
            }
        }

        public object GetPropertyValue(string propertyName)
        {
            switch (propertyName)
            {
                case "PSLabel":
                    return Text;
                case "PSBitmap":
                    return Image;
                case "PSToolTip":
                    return toolTip.GetToolTip(this);
                default:
                    return properties.GetControlValue(this, propertyName);
            }
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            properties.NotifyAction(this, Name + "." + EVT_CLICK, EVTClick);
        }
    }
}
