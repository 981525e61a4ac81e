/*
 * Maps one widget property name to a model attribute or, when IsProperty is true, to a named
 * property of the Attribute element.
 */
using System;

namespace DeviceView.TabsPanel.MonitoringPanel.SubPanels
{
    public class WidgetMapping
    {
        public string PropertyName
        {
            get;
            set;
        }

        public bool IsProperty
        {
            get;
            set;
        }

        public string Attribute
        {
            get;
            set;
        }

        public string Property
        {
            get;
            set;
        }
    }
}
