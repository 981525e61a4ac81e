/*
 * Describes one loadable monitoring widget: its group Id, label, loaded type and attribute
 * mappings. MappingList starts empty so that mappings can be appended directly.
 */
using System;
using System.Collections.Generic;

namespace DeviceView.TabsPanel.MonitoringPanel.SubPanels
{
	public class WidgetDescription
	{
        public WidgetDescription()
        {
            this.MappingList = new List<WidgetMapping>();
        }

		public string Id
		{
			get;
			set;
		}

		public string Label
		{
			get;
			set;
		}

		public Type WidgetType
		{
			get;
			set;
		}

        public IList<WidgetMapping> MappingList
        {
            get;
            set;
        }
	}
}
