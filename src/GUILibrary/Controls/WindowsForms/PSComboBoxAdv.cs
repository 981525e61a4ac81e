/*
 * Combo box widget whose list, selection, enabled and visible states are kept in a
 * WidgetProperties holder under four names. Values arriving from outside go through
 * SetPropertyValue, which fills Items or SelectedItem itself and leaves the other names to the
 * holder. The applying flag is raised for the whole of that call so that OnSelectedIndexChanged
 * reports only selections made by the user back through NotifyChanged. GetPropertyValue reads the
 * same four names back from the control.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using GUILibraryInterfaces.Architecture;
using GUILibraryInterfaces.Common;
using GUILibraryInterfaces.LinkerWidgetToPM;

namespace GUILibrary.Controls.WindowsForms
{
    /// <summary>
    /// Combo box whose item list (PSItems) and selected item (PSSelectedItem) are linked to
    /// attributes; a selection made by the user is sent back to PSSelectedItem.
    /// </summary>
    public class PSComboBoxAdv : ComboBox, IWidgetControl
    {
        private readonly WidgetProperties properties;
        /// <summary>
        /// True only while SetPropertyValue runs, so that selection changes made by code are not
        /// reported as user changes.
        /// </summary>
        private bool applying;

        public PSComboBoxAdv()
        {
            // These four names are the keys used by the property accessors and by the switch cases
            // below.
            properties = new WidgetProperties(this, "PSItems", "PSSelectedItem", "PSEnabled", "PSVisible");
            // The user can only pick an existing item and cannot type free text.
            DropDownStyle = ComboBoxStyle.DropDownList;
        }

        [Category(Constants.PS_PROPERTIES_CATEGORY_NAME)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PropertyModel PSItems
        {
            get { return properties["PSItems"]; }
            set { properties["PSItems"] = value; }
        }

        [Category(Constants.PS_PROPERTIES_CATEGORY_NAME)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PropertyModel PSSelectedItem
        {
            get { return properties["PSSelectedItem"]; }
            set { properties["PSSelectedItem"] = value; }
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
            // When PostToControlThread returns true, nothing is applied here; the lambda it is
            // given re-enters this method with the same arguments.
            if (WidgetProperties.PostToControlThread(this, () => SetPropertyValue(propertyName, propertyValue)))
                return;
            // Clearing Items or setting SelectedItem can raise OnSelectedIndexChanged, whose
            // notification this flag suppresses.
            applying = true;
            try
            {
                switch (propertyName)
                {
                    case "PSItems":
                        Items.Clear();
                        // A string is itself an IEnumerable of chars, so it is excluded rather
                        // than added one character per item; null, a string or a non-enumerable
                        // value leaves the list empty.
                        if (propertyValue is IEnumerable && !(propertyValue is string))
                        {
                            foreach (object item in (IEnumerable)propertyValue)
                                Items.Add(item);
                        }
                        break;
                    case "PSSelectedItem":
                        // The value is selected by its string form, and null clears the selection.
                        SelectedItem = propertyValue == null ? null : propertyValue.ToString();
                        break;
                    default:
                        properties.SetControlValue(this, propertyName, propertyValue);
                        break;
                }
            }
            finally
            {
                // Reset in finally so that a failing update does not silence later user
                // selections.
                applying = false;
            }
        }

        public object GetPropertyValue(string propertyName)
        {
            switch (propertyName)
            {
                case "PSItems":
                    // Items are copied into a new ArrayList.
                    return new ArrayList(Items);
                case "PSSelectedItem":
                    return SelectedItem;
                default:
                    return properties.GetControlValue(this, propertyName);
            }
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            // Selections made during SetPropertyValue are not reported.
            if (!applying)
                properties.NotifyChanged("PSSelectedItem");
        }
    }
}
