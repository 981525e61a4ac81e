/*
 * Keeps the leaf rows of the grouping grid and tracks which of their cells are selected. Each row
 * carries a RowCellDictionary of CellElement objects keyed by column name. A grid cell is mapped
 * to its row through the record's first primary key, then to its cell through the column name.
 * SelectCell keeps the selection list and an anchor cell in step with each element's selected
 * state for plain, Ctrl and Shift clicks. Release, also run from the finalizer, releases every
 * stored cell element.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

using Syncfusion.Windows.Forms.Grid.Grouping;
using ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.Dictionaries;

namespace ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.DataTables
{
    internal sealed class LeafDataTable : BaseDataTable
    {
        public const string _TABLE_NAME = "ExtPSGridGrouping_LeafTable";
        public const string _ROWDICT_COLUMN = "ExtPSGridGrouping_RowDictionary";

		/// <summary>
		/// Current selection; every entry is a cell whose element returned true from
		/// SetSelectedState(true).
		/// </summary>
		private List<SelectedCellIdentity> m_cellSelectionRange = new List<SelectedCellIdentity>();
		/// <summary>
		/// Anchor for Shift ranges. Plain clicks set it, and so do Ctrl clicks that add a cell;
		/// Shift clicks leave it unchanged.
		/// </summary>
		private SelectedCellIdentity m_lastSelectedCell = new SelectedCellIdentity();

        public LeafDataTable()
            : base(_TABLE_NAME, _ROWDICT_COLUMN, typeof(RowCellDictionary))
        {
        }

		public void Release()
		{
			RowCellDictionary cellDictionary;

			foreach (DataRow row in InnerTable.Rows)
			{
				cellDictionary = row[_ROWDICT_COLUMN] as RowCellDictionary;
				if (cellDictionary != null)
				{
					foreach (CellElement cellElement in cellDictionary.Dictionary.Values)
					{
						cellElement.Release();
					}
				}
			}
		}

        ~LeafDataTable()
        {
			Release();
        }

		public List<SelectedCellIdentity> SelectedCellRange
		{
			get { return m_cellSelectionRange; }
		}

		public CellElement GetCell(GridTableControl tableControl, int rowIndex, int colIndex)
		{
			DataRow rowFound;
			GridTableCellStyleInfo cellStyleInfo = tableControl.Model[rowIndex, colIndex] as GridTableCellStyleInfo;
			return GetCell(cellStyleInfo.TableCellIdentity, out rowFound);
		}
        
		/// <summary>
		/// Returns null when the cell is not a record cell of this table, or when the row's
		/// dictionary has no entry for the column name.
		/// </summary>
		public CellElement GetCell(GridTableCellStyleInfoIdentity cellIdentity ,out DataRow dataRow)
        {
            CellElement cellElementFound = null;            
            dataRow = GetDataRow(cellIdentity);

            if (dataRow != null)
            {
                RowCellDictionary cellDictionary = dataRow[_ROWDICT_COLUMN] as RowCellDictionary;
                if (cellDictionary.Dictionary.ContainsKey(cellIdentity.Column.Name))
                {
                    cellElementFound = cellDictionary.Dictionary[cellIdentity.Column.Name];
                }
            }

            return cellElementFound;
        }

        public CellElement GetCell(string rowId, string ColId)
        {
            CellElement cellElementFound = null;

            DataRow dataRow = FindRow(rowId);
            
            if (dataRow != null)
            {
                RowCellDictionary cellDictionary = dataRow[_ROWDICT_COLUMN] as RowCellDictionary;
                if (cellDictionary.Dictionary.ContainsKey(ColId))
                {
                    cellElementFound = cellDictionary.Dictionary[ColId];
                }
            }

            return cellElementFound;
        }

		public DataRow GetDataRow(
			GridTableCellStyleInfoIdentity cellIdentity)
        {
            DataRow row = null;

            // Cells from other tables of the grouping grid are ignored by comparing their table
            // descriptor name with this table's name.
            if (cellIdentity.DisplayElement.ParentTableDescriptor.Name == this.InnerTable.TableName)
            {
                if (cellIdentity.TableCellType == GridTableCellType.RecordCell ||
                    cellIdentity.TableCellType == GridTableCellType.RecordFieldCell ||
                    cellIdentity.TableCellType == GridTableCellType.AlternateRecordFieldCell)
                {
					global::Syncfusion.Grouping.Record record = global::Syncfusion.Grouping.Element.GetRecord(cellIdentity.DisplayElement);
                    string strItemId = string.Empty;
                    // A record without primary keys is looked up with an empty id.
                    if (record.PrimaryKeys.Length > 0)
                    {
                        strItemId = record.PrimaryKeys[0].ToString();
                    }

                    row = FindRow(strItemId);
                }
            }

            return row;
        }

		public void SelectCell(SelectedCellIdentity cellIdentity, bool bAllowMultiSelection)
		{
			SelectCell(cellIdentity, Keys.None, bAllowMultiSelection);
		}

		public void SelectCell(SelectedCellIdentity cellIdentity, Keys modifiers, bool bAllowMultiSelection)
		{
			if (cellIdentity != null)
			{	
				List<SelectedCellIdentity> colCellIdsToAdd = new List<SelectedCellIdentity>();
				List<SelectedCellIdentity> colCellIdsToRemove = new List<SelectedCellIdentity>();

				// A Ctrl click toggles one cell: a selected cell is removed, and an unselected one
				// is added and becomes the new anchor.
				if (bAllowMultiSelection &&
					(false == Object.ReferenceEquals(cellIdentity.CellElement, null)) &&
					((modifiers & Keys.Control) == Keys.Control))
				{
					if (cellIdentity.CellElement.IsSelected)
					{
						colCellIdsToRemove.Add(cellIdentity);
					}
					else
					{
						colCellIdsToAdd.Add(cellIdentity);
						m_lastSelectedCell = cellIdentity;
					}
				}
				else if (bAllowMultiSelection &&
					(false == Object.ReferenceEquals(cellIdentity.CellElement, null)) &&
					((modifiers & Keys.Shift) == Keys.Shift))
				{
					// A Shift click works only when the target and the anchor share the same
					// owner; otherwise nothing changes.
					if (Object.ReferenceEquals(m_lastSelectedCell.Owner, cellIdentity.Owner))
					{
						// Steps of +1 or -1 walk from the anchor toward the target along rows and
						// columns.
						int signX = 1;
						int signY = 1;
						if (cellIdentity.RowIndex < m_lastSelectedCell.RowIndex)
							signX = -signX;
						if (cellIdentity.ColIndex < m_lastSelectedCell.ColIndex)
							signY = -signY;
						// Earlier selections in this owner are dropped, except for the anchor
						// itself, so the new range replaces them.
						foreach (SelectedCellIdentity lastCellSelected in m_cellSelectionRange)
						{
							if (Object.ReferenceEquals(lastCellSelected.Owner, m_lastSelectedCell.Owner))
							{
								if ((lastCellSelected.RowIndex != m_lastSelectedCell.RowIndex) ||
									(lastCellSelected.ColIndex != m_lastSelectedCell.ColIndex))
								{
									colCellIdsToRemove.Add(lastCellSelected);
								}
							}
						}
						// Example: anchor (2,3) and target (4,1) give signX = 1 and signY = -1, so
						// rows run 2 to 4 and columns 3 down to 1. That is nine cells, and
						// skipping the anchor leaves up to eight to add; cells without an element
						// are left out.
						for (int rowIndex = m_lastSelectedCell.RowIndex; rowIndex != cellIdentity.RowIndex + signX; rowIndex += signX)
						{
							for (int colIndex = m_lastSelectedCell.ColIndex; colIndex != cellIdentity.ColIndex + signY; colIndex += signY)
							{
								if ((m_lastSelectedCell.RowIndex != rowIndex) || (m_lastSelectedCell.ColIndex != colIndex))
								{
									CellElement cellElement = GetCell(cellIdentity.TableControl, rowIndex, colIndex);
									if (cellElement != null)
									{
										colCellIdsToAdd.Add(new SelectedCellIdentity(cellIdentity.TableControl, rowIndex, colIndex, cellElement));
									}
								}
							}
						}
					}
				}
				else 
				{
					// A plain click clears everything and selects the clicked cell if it has an
					// element. The cell becomes the anchor even when it has no element.
					colCellIdsToRemove.AddRange(this.m_cellSelectionRange);
					if (cellIdentity.CellElement != null)
					{
						colCellIdsToAdd.Add(cellIdentity);
					}
					m_lastSelectedCell = cellIdentity;
				}

				// A failure while deselecting or refreshing a cell is ignored, and the cell leaves
				// the list anyway.
				foreach (SelectedCellIdentity cellId in colCellIdsToRemove)
				{
					try
					{ 
						cellId.CellElement.SetSelectedState(false);
						cellId.Refresh(cellIdentity);
					}
					catch
					{ }
					m_cellSelectionRange.Remove(cellId);
				}

				foreach (SelectedCellIdentity cellId in colCellIdsToAdd)
				{
					// Only cells whose element accepts the selected state are refreshed and
					// recorded.
					if (cellId.CellElement.SetSelectedState(true))
					{
						cellId.Refresh();
						m_cellSelectionRange.Add(cellId);
					}
				}
			}
			else
			{
				// clear all selection
				foreach (SelectedCellIdentity lastCellSelected in m_cellSelectionRange)
				{
					try
					{
						lastCellSelected.CellElement.SetSelectedState(false);
						lastCellSelected.Refresh(lastCellSelected);
					}
					catch
					{
					}
				}
				// The list is emptied even where deselecting a cell failed.
				m_cellSelectionRange.Clear();
			}
		}
	}
}
