/*
 * Wraps an ADO.NET DataTable keyed by item id that stores a tree of items as flat rows. Each row
 * has a parent id, one typed data column, a display name and a rank. AddRow inserts or updates
 * rows and hands out increasing ranks, while RemoveRow either detaches a row by clearing its
 * parent id or deletes it. The lookups and SelectRowFromParentId read the same table, and
 * subclasses choose the table name and the data column's name and type.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.DataTables
{
    internal abstract class BaseDataTable
    {
        private const string _TABLE_NAME = "ExtPSGridGrouping_BaseTable"; 

        public const string _ITEMID_COLUMN = "ExtPSGridGrouping_ItemId";
        public const string _PARENTID_COLUMN = "ExtPSGridGrouping_ParentId";
        public const string _NAME_COLUMN = "ExtPSGridGrouping_Name";
		public const string _RANK_COLUMN = "ExtPSGridGrouping_Rank";

		/// <summary>
		/// Fixed-width 16-digit upper-case hex, so string order equals numeric order: rank 9 is
		/// "0000000000000009" and rank 10 is "000000000000000A", which sorts after it.
		/// </summary>
		private const string _RANK_FORMAT = "X16";

        /// <summary>
        /// Count of the columns created by the constructor (five), so any column added later has an
        /// index at or above this value.
        /// </summary>
        private int m_iInternalColumnsCount;

		/// <summary>
		/// Next rank to hand out. It only grows, so newer rows sort after older ones.
		/// </summary>
		private ulong m_iCurrentRank = 0;
		
		private DataTable m_dataTable = new DataTable(_TABLE_NAME);

		public BaseDataTable(string tableName, string dataColumn, System.Type dataType)
        {
            this.DataColumnName = dataColumn;
            m_dataTable.TableName = tableName;
            m_dataTable.Columns.Add(_ITEMID_COLUMN);
            m_dataTable.Columns.Add(_PARENTID_COLUMN);
            m_dataTable.Columns.Add(dataColumn, dataType);
            m_dataTable.Columns.Add(_NAME_COLUMN);
			m_dataTable.Columns.Add(_RANK_COLUMN);
			
			m_iInternalColumnsCount = m_dataTable.Columns.Count;
            // The item id primary key is what lets ContainsRow and FindRow look rows up by id.
            m_dataTable.PrimaryKey = new DataColumn[] { m_dataTable.Columns[_ITEMID_COLUMN]};
        }

        public int InternalColumnsCount
        {
            get { return m_iInternalColumnsCount; }
        }

        public string DataColumnName { get; private set; }

        public System.Data.DataTable InnerTable
        {
            get { return m_dataTable; }
        }

        public bool ContainsRow(string itemId)
        {
            return m_dataTable.Rows.Contains(itemId);
        }

        public DataRow FindRow(string itemId)
        {
            return m_dataTable.Rows.Find(itemId);
        }

		public RowDescriptorCollection SelectRowFromParentId(string parentId)
		{
			RowDescriptorCollection colRowDesc = new RowDescriptorCollection();
            string strFoundParentId;

			// Linear scan of all rows. A null parentId matches rows whose parent is still DBNull,
			// and an empty one matches rows detached by RemoveRow.
			foreach (DataRow row in InnerTable.Rows)
			{
				strFoundParentId = row[BaseDataTable._PARENTID_COLUMN] as string;

				if (strFoundParentId == parentId)
				{
					colRowDesc.Add(new RowDescriptor(row[BaseDataTable._ITEMID_COLUMN] as string));
				}
			}

			return colRowDesc;
		}

		public DataRow AddRow(string itemId, string parentId, string name)
        {
            bool bIsNewRow = false;

            DataRow row = FindRow(itemId);

            if (row == null)
            {
                row = m_dataTable.NewRow();
                bIsNewRow = true;
			}

			if (row != null)
			{
				// A detached row (empty parent id) that is added again gets a fresh rank, so it
				// moves to the end of the rank order instead of keeping its old place.
				if (bIsNewRow || ( string.IsNullOrEmpty(row[BaseDataTable._PARENTID_COLUMN] as string)) )
				{
					// Insert the rank in hexadecimal format to ensure a correct sort order 
					row[BaseDataTable._RANK_COLUMN] = m_iCurrentRank.ToString(_RANK_FORMAT);
					++m_iCurrentRank;
				}

				row[BaseDataTable._ITEMID_COLUMN] = itemId;
				row[BaseDataTable._PARENTID_COLUMN] = parentId;
				row[BaseDataTable._NAME_COLUMN] = name;
				
				// Existing rows are updated in place; only new rows are attached to the table.
				if (bIsNewRow == true)
                {
                    m_dataTable.Rows.Add(row);
                }
            }

            return row;
        }

        public void RemoveRow(string itemId)
        {
            RemoveRow(itemId, false);
        }

        public void RemoveRow(string itemId, bool bForceRemove)
        {
            DataRow foundRow = FindRow(itemId);
            if(foundRow != null)
            {
                // Without force, the row stays in the table with an empty parent id.
                // RowDescriptors then still lists it, and a later AddRow gives it a new rank.
                foundRow[BaseDataTable._PARENTID_COLUMN] = string.Empty;
				if (bForceRemove)
				{
					m_dataTable.Rows.Remove(foundRow);
				}
            }            
        }

		/// <summary>
		/// Builds a new collection on each read, with one descriptor per row in table order,
		/// detached rows included.
		/// </summary>
		public RowDescriptorCollection RowDescriptors
		{
			get
			{ 
				RowDescriptorCollection colRowDesc = new RowDescriptorCollection();

				foreach(DataRow row in m_dataTable.Rows)
				{
					colRowDesc.Add(new RowDescriptor(row[BaseDataTable._ITEMID_COLUMN] as string));
				}

				return colRowDesc;
			}
		}
    }
}
