/*
 * Internal contract for configuring a Syncfusion grouping grid's table. It covers column widths,
 * table options and styles taken from a PSGridSetting. It also has paired getters and setters for
 * sort columns, visible column order, table-level record filters and node-level record filters.
 * UpdateDescriptor takes a setting together with a column-size map of the shape GetColumnSize
 * returns.
 */
using System.Collections.Generic;

using Syncfusion.Grouping;
using Syncfusion.Windows.Forms.Grid.Grouping;

using PSGridSetting = ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.GridSetting.PSGridSetting;

namespace ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.GridDescriptor
{
	internal interface IGridDescriptor
	{
		void ResizeAllColumns(int iGridClientWidth);
		void ResizeColumn(string columnId, int width);

		/// <summary>
		/// Widths keyed by the same string column ids that ResizeColumn accepts.
		/// </summary>
		Dictionary<string, int> GetColumnSize();
		void SetColumnSize(Dictionary<string, int> columnSizeDict);

		void SetTableOptions();

		void SetTableStyles(PSGridSetting gridSetting);

		void UpdateDescriptor(PSGridSetting gridSetting, Dictionary<string, int> columnSizeDict);

		void SetSortedColumn(SortColumnDescriptorCollection sortedColumns);
		SortColumnDescriptorCollection GetSortedColumn();

		void SetColumnsOrder(GridVisibleColumnDescriptorCollection columnOrder);
		GridVisibleColumnDescriptorCollection GetColumnsOrder();

		void SetRecordFilters(RecordFilterDescriptorCollection recordFilters);
		RecordFilterDescriptorCollection GetRecordFilters();

		RecordFilterDescriptorCollection GetNodeRecordFilters();
		void SetNodeRecordFilters(RecordFilterDescriptorCollection recordFilters);
	}
}
