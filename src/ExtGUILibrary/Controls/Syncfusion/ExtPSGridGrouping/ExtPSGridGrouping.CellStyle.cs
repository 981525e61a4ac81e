using System.Data;

using Syncfusion.Drawing;
using Syncfusion.Windows.Forms.Grid;
using Syncfusion.Windows.Forms.Grid.Grouping;

using ExtGUILibrary.Common;
using ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.GridSetting;

namespace ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping
{
    public partial class ExtPSGridGrouping
    {
        /// <summary>
        /// Styles a parameter cell: its cell model (the edition widget of its data type, a check
        /// box, or static when it cannot be edited), its read-only, selected and invalid colours,
        /// and the text style chosen by its style element. The cell itself is the style's tag, so
        /// that the cell renderers reach its values.
        /// </summary>
        private void SetCellStyle(CellElement cell, DataRow row, GridTableCellStyleInfoEventArgs e)
        {
            GridTableCellStyleInfo style = e.Style;
            style.Tag = cell;

            bool readOnly = !cell.IsValid || cell.IsReadOnly;
            style.ReadOnly = readOnly;
            if (cell.ColumnDisplayType == ColumnSetting.eColumnDisplayType.CheckBox)
            {
                style.CellType = GridCellTypeName.CheckBox;
            }
            else if (readOnly)
            {
                style.CellType = GridCellTypeName.Static;
            }
            else
            {
                style.CellType = GetEditionWidget(cell);
            }

            StyleDefinitionSetting styleDefinition = cell.Style;
            System.Drawing.Color backColor = style.BackColor;
            if (styleDefinition != null && styleDefinition.Type == StyleDefinitionSetting.eStyleType.TextStyle)
            {
                backColor = styleDefinition.BackColor;
                style.TextColor = styleDefinition.FontColor;
                if (!string.IsNullOrEmpty(styleDefinition.FontName) && styleDefinition.FontSize > 0)
                {
                    style.Font.Facename = styleDefinition.FontName;
                    style.Font.Size = styleDefinition.FontSize;
                }
                style.Font.Bold = styleDefinition.Bold;
                style.Font.Italic = styleDefinition.Italic;
            }
            else if (cell.IsColumnReadOnly)
            {
                backColor = ReadOnlyColumnBackColor;
            }
            else if (readOnly)
            {
                backColor = ReadOnlyCellBackColor;
            }

            if (cell.IsSelected)
            {
                backColor = StyleDefinitionSetting._GetSelectionBackColor(backColor);
            }
            style.BackColor = backColor;

            if (!cell.IsValid && m_gridSetting.InvalidCellStyle != null)
            {
                style.Interior = m_gridSetting.InvalidCellStyle;
            }
        }

        /// <summary>
        /// Cell model that edits the data type of the cell, as the edition widget settings name
        /// it; the cell's own edit widget when no setting names one.
        /// </summary>
        private string GetEditionWidget(CellElement cell)
        {
            string widget = cell.EditWidgetId;
            if (m_gridSetting.EditionWidgetSettings != null && cell.Type != null && cell.Type.DataType != null)
            {
                EditionWidgetSetting widgetSetting = m_gridSetting.EditionWidgetSettings[cell.Type.DataType.Id];
                if (widgetSetting != null && !string.IsNullOrEmpty(widgetSetting.WidgetType))
                {
                    widget = widgetSetting.WidgetType;
                }
            }
            return widget;
        }

        /// <summary>
        /// The kernel's internal services, through which the cells read and write their
        /// attributes; null without kernel.
        /// </summary>
        private ServicesManagerExecuteInternalService GetServicesManagerExecuteInternalService()
        {
            ServicesManagerExecuteInternalService executeInternalService = null;
            if (m_Kernel != null && m_Kernel.ServicesManager != null)
            {
                executeInternalService = new ServicesManagerExecuteInternalService(m_Kernel.ServicesManager.ExecuteInternalService);
            }
            return executeInternalService;
        }
    }
}
