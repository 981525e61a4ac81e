using System;
using System.Collections.Generic;
using System.ComponentModel;

using Syncfusion.Grouping;
using Syncfusion.Windows.Forms.Grid;
using Syncfusion.Windows.Forms.Grid.Grouping;

using ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.DataTables;
using PSGridSetting = ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.GridSetting.PSGridSetting;
using ColumnSetting = ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.GridSetting.ColumnSetting;

namespace ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.GridDescriptor
{
    /// <summary>
    /// Lays out the tables of an ExtPSGridGrouping from its settings: the shown columns of the leaf
    /// (parameter) table, their headers and widths, sort and record filters; in hierarchized mode
    /// also the node (group bar) table and the relations that nest nodes and leaves under their
    /// parent node.
    /// </summary>
    internal sealed class PSGridDescriptor : IGridDescriptor
    {
        #region Constants
        private const string _NODES_RELATION = "ExtPSGridGrouping_Nodes";
        private const string _LEAVES_RELATION = "ExtPSGridGrouping_Leaves";
        private const int _DEFAULT_COLUMN_WIDTH = 100;
        #endregion

        #region Members
        private ExtPSGridGrouping m_grid;
        private PSGridSetting m_gridSetting;
        private HierarchyLevelList m_hierarchyLevelList;
        // Widths given by SetColumnSize or ResizeColumn; they win over the computed ones
        private Dictionary<string, int> m_columnSizes = new Dictionary<string, int>();
        #endregion

        #region Constructors
        /// <summary>
        /// Flat mode: the grid shows the leaf table alone
        /// </summary>
        public PSGridDescriptor(ExtPSGridGrouping grid, PSGridSetting gridSetting)
            : this(grid, gridSetting, null)
        {
        }

        /// <summary>
        /// Hierarchized mode: the grid shows the node table, each node holding its leaves and
        /// sub-nodes
        /// </summary>
        public PSGridDescriptor(ExtPSGridGrouping grid, PSGridSetting gridSetting, HierarchyLevelList hierarchyLevelList)
        {
            m_grid = grid;
            m_gridSetting = gridSetting;
            m_hierarchyLevelList = hierarchyLevelList;

            if (m_hierarchyLevelList != null)
            {
                GridTableDescriptor nodeDescriptor = NodeDescriptor;
                nodeDescriptor.Relations.Clear();
                nodeDescriptor.Relations.Add(_LEAVES_RELATION, LeafDataTable._TABLE_NAME, BaseDataTable._ITEMID_COLUMN, BaseDataTable._PARENTID_COLUMN);
                nodeDescriptor.Relations.Add(_NODES_RELATION, NodeDataTable._TABLE_NAME, BaseDataTable._ITEMID_COLUMN, BaseDataTable._PARENTID_COLUMN);
                nodeDescriptor.VisibleColumns.Clear();
                nodeDescriptor.VisibleColumns.Add(BaseDataTable._NAME_COLUMN);
            }

            UpdateDescriptor(gridSetting, null);
            foreach (ColumnSetting columnSetting in m_gridSetting.ColumnSettings)
            {
                columnSetting.LabelChanged += new ColumnSetting.LabelChangedEventHandler(columnSetting_LabelChanged);
            }

            // First build: the sort comes from the column settings
            if (LeafDescriptor.SortedColumns.Count == 0)
            {
                List<ColumnSetting> sortedSettings = new List<ColumnSetting>();
                foreach (ColumnSetting columnSetting in m_gridSetting.ColumnSettings)
                {
                    if (columnSetting.SortOrder > 0 && columnSetting.AllowSort)
                    {
                        sortedSettings.Add(columnSetting);
                    }
                }
                sortedSettings.Sort((x, y) => x.SortOrder.CompareTo(y.SortOrder));
                SortColumnDescriptorCollection sortedColumns = new SortColumnDescriptorCollection();
                foreach (ColumnSetting columnSetting in sortedSettings)
                {
                    sortedColumns.Add(columnSetting.Id).SortDirection = columnSetting.SortDirection;
                }
                SetSortedColumn(sortedColumns);
            }
        }

        /// <summary>
        /// Drops the relations, so that a next descriptor of the same grid starts clean
        /// </summary>
        public void Release()
        {
            foreach (ColumnSetting columnSetting in m_gridSetting.ColumnSettings)
            {
                columnSetting.LabelChanged -= new ColumnSetting.LabelChangedEventHandler(columnSetting_LabelChanged);
            }
            if (m_hierarchyLevelList != null)
            {
                NodeDescriptor.Relations.Clear();
            }
        }
        #endregion

        #region Descriptors
        private GridTableDescriptor LeafDescriptor
        {
            get { return m_grid.Engine.GetTableDescriptor(LeafDataTable._TABLE_NAME); }
        }

        private GridTableDescriptor NodeDescriptor
        {
            get { return m_grid.Engine.GetTableDescriptor(NodeDataTable._TABLE_NAME); }
        }

        private static GridColumnDescriptor GetColumn(GridTableDescriptor descriptor, string columnId)
        {
            return descriptor.Columns[columnId] ?? descriptor.Columns.Add(columnId);
        }
        #endregion

        #region IGridDescriptor
        public void ResizeAllColumns(int iGridClientWidth)
        {
            GridTableDescriptor leafDescriptor = LeafDescriptor;
            List<ColumnSetting> shownSettings = new List<ColumnSetting>();
            int totalWidth = 0;
            int resizeableWidth = 0;
            foreach (GridVisibleColumnDescriptor visibleColumn in leafDescriptor.VisibleColumns)
            {
                ColumnSetting columnSetting = m_gridSetting.GetColumnSetting(visibleColumn.Name);
                if (columnSetting != null)
                {
                    shownSettings.Add(columnSetting);
                    int width = GetWantedWidth(columnSetting);
                    totalWidth += width;
                    if (columnSetting.IsResizeable && !columnSetting.IsFixedSize && !m_columnSizes.ContainsKey(columnSetting.Id))
                    {
                        resizeableWidth += width;
                    }
                }
            }

            // The room left is shared by the resizeable columns, in proportion to their width
            int extraWidth = iGridClientWidth - totalWidth;
            foreach (ColumnSetting columnSetting in shownSettings)
            {
                int width = GetWantedWidth(columnSetting);
                if (extraWidth > 0 && resizeableWidth > 0 && columnSetting.IsResizeable && !columnSetting.IsFixedSize && !m_columnSizes.ContainsKey(columnSetting.Id))
                {
                    width += (int)((long)extraWidth * width / resizeableWidth);
                }
                GetColumn(leafDescriptor, columnSetting.Id).Width = width;
            }

            // The node bars share the first grid column with the first leaf column
            if (m_hierarchyLevelList != null)
            {
                int nodeWidth = shownSettings.Count > 0 ? GetColumn(leafDescriptor, shownSettings[0].Id).Width : iGridClientWidth;
                GetColumn(NodeDescriptor, BaseDataTable._NAME_COLUMN).Width = nodeWidth;
            }
        }

        /// <summary>
        /// Resizes the columns to the grid width less the vertical scroll bar when it is shown
        /// </summary>
        public void ResizeAllColumns(global::Syncfusion.Windows.Forms.VScrollBarCustomDraw scrollBar)
        {
            int width = m_grid.ClientSize.Width;
            if (scrollBar != null && scrollBar.Visible)
            {
                width -= scrollBar.Width;
            }
            ResizeAllColumns(width);
        }

        public void ResizeColumn(string columnId, int width)
        {
            m_columnSizes[columnId] = width;
            GetColumn(LeafDescriptor, columnId).Width = width;
        }

        public Dictionary<string, int> GetColumnSize()
        {
            return new Dictionary<string, int>(m_columnSizes);
        }

        public void SetColumnSize(Dictionary<string, int> columnSizeDict)
        {
            if (columnSizeDict != null)
            {
                foreach (KeyValuePair<string, int> columnSize in columnSizeDict)
                {
                    ResizeColumn(columnSize.Key, columnSize.Value);
                }
            }
        }

        /// <summary>
        /// Selection mode of the records and visibility of the column header
        /// </summary>
        public void SetTableOptions()
        {
            m_grid.TableOptions.ListBoxSelectionMode = m_gridSetting.MultiSelection ? System.Windows.Forms.SelectionMode.MultiExtended : System.Windows.Forms.SelectionMode.One;
            UpdateGridHeaderBarHeight();
        }

        /// <summary>
        /// Colours of the grid and headers of the columns
        /// </summary>
        public void SetTableStyles(PSGridSetting gridSetting)
        {
            m_gridSetting = gridSetting;
            if (!gridSetting.GridBackColor.IsEmpty)
            {
                m_grid.TableControl.BackgroundColor = gridSetting.GridBackColor;
            }
            if (!gridSetting.GridLineColor.IsEmpty)
            {
                m_grid.TableControl.GridColor = gridSetting.GridLineColor;
            }
            m_grid.TableControl.ForeColor = gridSetting.DefaultTextColor;
            foreach (ColumnSetting columnSetting in gridSetting.ColumnSettings)
            {
                SetColumnHeader(columnSetting.Id, columnSetting.Label);
            }
        }

        /// <summary>
        /// Shows the columns of the settings that are not hidden, in their order, with their
        /// headers, then applies the given widths
        /// </summary>
        public void UpdateDescriptor(PSGridSetting gridSetting, Dictionary<string, int> columnSizeDict)
        {
            m_gridSetting = gridSetting;
            GridVisibleColumnDescriptorCollection columnOrder = new GridVisibleColumnDescriptorCollection();
            foreach (ColumnSetting columnSetting in gridSetting.ColumnSettings)
            {
                if (!columnSetting.Hidden)
                {
                    columnOrder.Add(columnSetting.Id);
                }
            }
            SetColumnsOrder(columnOrder);
            SetTableStyles(gridSetting);
            ResizeAllColumns(m_grid.ClientSize.Width);
            SetColumnSize(columnSizeDict);
        }

        /// <summary>
        /// Sorts the leaf table on the given columns, in natural order (PSRecordComparer), and
        /// keeps the sort in the column settings
        /// </summary>
        public void SetSortedColumn(SortColumnDescriptorCollection sortedColumns)
        {
            List<SortColumnDescriptor> columns = new List<SortColumnDescriptor>(sortedColumns);
            SortColumnDescriptorCollection liveColumns = LeafDescriptor.SortedColumns;
            liveColumns.Clear();
            foreach (SortColumnDescriptor column in columns)
            {
                column.Comparer = new PSRecordComparer();
                liveColumns.Add(column);
            }
            m_gridSetting.SetColumnSortOptions(liveColumns);
        }

        public SortColumnDescriptorCollection GetSortedColumn()
        {
            SortColumnDescriptorCollection sortedColumns = new SortColumnDescriptorCollection();
            foreach (SortColumnDescriptor column in LeafDescriptor.SortedColumns)
            {
                sortedColumns.Add(column);
            }
            return sortedColumns;
        }

        public void SetColumnsOrder(GridVisibleColumnDescriptorCollection columnOrder)
        {
            List<string> names = new List<string>();
            foreach (GridVisibleColumnDescriptor column in columnOrder)
            {
                names.Add(column.Name);
            }
            GridVisibleColumnDescriptorCollection visibleColumns = LeafDescriptor.VisibleColumns;
            visibleColumns.Clear();
            foreach (string name in names)
            {
                visibleColumns.Add(name);
            }
        }

        /// <summary>
        /// A copy of the shown columns, in order, that the caller may change and set back
        /// </summary>
        public GridVisibleColumnDescriptorCollection GetColumnsOrder()
        {
            GridVisibleColumnDescriptorCollection columnOrder = new GridVisibleColumnDescriptorCollection();
            foreach (GridVisibleColumnDescriptor column in LeafDescriptor.VisibleColumns)
            {
                columnOrder.Add(column.Name);
            }
            return columnOrder;
        }

        /// <summary>
        /// Filters the leaf table, and keeps each column's filter value in its column setting
        /// </summary>
        public void SetRecordFilters(RecordFilterDescriptorCollection recordFilters)
        {
            CopyFilters(recordFilters, LeafDescriptor.RecordFilters);
            m_gridSetting.SetColumnFilters(LeafDescriptor.RecordFilters);
        }

        public RecordFilterDescriptorCollection GetRecordFilters()
        {
            return CopyFilters(LeafDescriptor.RecordFilters, new RecordFilterDescriptorCollection());
        }

        public RecordFilterDescriptorCollection GetNodeRecordFilters()
        {
            return CopyFilters(NodeDescriptor.RecordFilters, new RecordFilterDescriptorCollection());
        }

        public void SetNodeRecordFilters(RecordFilterDescriptorCollection recordFilters)
        {
            CopyFilters(recordFilters, NodeDescriptor.RecordFilters);
        }
        #endregion

        #region Other public methods
        public void SetColumnHeader(string columnId, string columnHeader)
        {
            GetColumn(LeafDescriptor, columnId).HeaderText = columnHeader;
        }

        /// <summary>
        /// The column header row is one line of the grid font high, or hidden in hierarchized
        /// mode and when the settings do not display it
        /// </summary>
        public void UpdateGridHeaderBarHeight()
        {
            if (m_hierarchyLevelList == null && m_gridSetting.DisplayColumnHeader)
            {
                m_grid.TableControl.Model.RowHeights.ResizeToFit(GridRangeInfo.Rows(0, 0));
            }
            else
            {
                m_grid.TableControl.Model.RowHeights.SetRange(0, 0, 0);
            }
        }
        #endregion

        #region Private methods
        /// <summary>
        /// A column label attribute changed (e.g. the language): the header follows
        /// </summary>
        private void columnSetting_LabelChanged(object sender, string strColumnId, string strNewLabel)
        {
            SetColumnHeader(strColumnId, strNewLabel);
        }

        private int GetWantedWidth(ColumnSetting columnSetting)
        {
            int width;
            if (!m_columnSizes.TryGetValue(columnSetting.Id, out width))
            {
                width = columnSetting.DefaultWidth > 0 ? columnSetting.DefaultWidth : _DEFAULT_COLUMN_WIDTH;
            }
            return width;
        }

        private static RecordFilterDescriptorCollection CopyFilters(RecordFilterDescriptorCollection source, RecordFilterDescriptorCollection target)
        {
            List<RecordFilterDescriptor> filters = new List<RecordFilterDescriptor>(source);
            target.Clear();
            foreach (RecordFilterDescriptor filter in filters)
            {
                target.Add(filter);
            }
            return target;
        }
        #endregion
    }
}
