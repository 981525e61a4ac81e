/*
 * Builds the widgets of a monitoring child for one parameter. The linker is bound to this panel
 * and the kernel, the kernel's internal service executor is kept, and the caption is taken from
 * the parameter label. Each allowed widget type is then created, placed in pnContainer, offered in
 * cmbView, and linked to the parameter's attributes through its mappings.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ArchitectureLayer.Architecture;
using GUILibraryInterfaces.LinkerWidgetToPM;
using ParametersManager.Valorizations.Parameters;

namespace DeviceView.TabsPanel.MonitoringPanel.SubPanels
{
    public partial class MonitoringDynamicPanelChild
    {
        /// <summary>
        /// Creates one widget per allowed description, lists them in cmbView (the first one shown),
        /// and links each mapped widget property to its attribute of the parameter.
        /// </summary>
        private void InitializeComponent2(IParameter parameterToDisplay, IList<WidgetDescription> allowedWidgets, IKernel kernel)
        {
            linker = new Linker.Linker(this, kernel);
            m_ExecuteInternalService = kernel.ServicesManager.ExecuteInternalService;
            CaptionTitle = CommonUtils.BuildParameterLabel(parameterToDisplay);

            cmbView.Items.Clear();
            foreach (WidgetDescription widgetDescription in allowedWidgets)
            {
                Control widget = Activator.CreateInstance(widgetDescription.WidgetType) as Control;
                // A type that is not a Control comes back null from the as cast and is skipped, so
                // it gets no cmbView entry and no links.
                if (widget == null)
                {
                    continue;
                }
                widget.Visible = false;
                pnContainer.Controls.Add(widget);
                cmbView.Items.Add(new CmbViewItem { Label = widgetDescription.Label, Widget = widget });

                foreach (WidgetMapping mapping in widgetDescription.MappingList)
                {
                    if (_PSHIDDEN_PROPERTY_NAME.Equals(mapping.PropertyName))
                    {
                        // Hides this whole child, whatever widget is shown
                        string hiddenPath = mapping.IsProperty ? "ATB#" + mapping.Attribute + "|PPT#" + mapping.Property : "ATB#" + mapping.Attribute;
                        // For Attribute "A" and Property "P" the path ends in "ATB#A|PPT#P";
                        // without a property it is just "ATB#A". This link is registered whatever
                        // the widget type.
                        linker.RegisterLink(new RegisteredBaseItem { PsPropertyName = mapping.PropertyName }, BuildCompletePath(parameterToDisplay, hiddenPath));
                    }
                    else if (widget is IWidgetControl)
                    {
                        // A mapping on a widget that is not an IWidgetControl registers nothing.
                        RegisteredItem item = new RegisteredItem();
                        item.PsPropertyName = mapping.PropertyName;
                        item.RelatedAttribute = parameterToDisplay.GetAttribute(mapping.Attribute);
                        item.Widget = (IWidgetControl)widget;
                        linker.RegisterLink(item, BuildCompletePath(parameterToDisplay, "ATB#" + mapping.Attribute));
                    }
                }
            }

            // When no widget could be created, the list is empty and nothing is selected.
            if (cmbView.Items.Count > 0)
            {
                cmbView.SelectedIndex = 0;
            }
        }
    }
}
