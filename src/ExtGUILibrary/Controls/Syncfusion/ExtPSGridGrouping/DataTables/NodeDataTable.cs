/*
 * A table of NodeElement objects found by record primary key, built on BaseDataTable with a fixed
 * table name and one column that holds the node. Release calls Release on each stored node and
 * then empties the rows, so it must run before the table is dropped. GetNode maps a grouping-grid
 * record cell back to its node, searching this table first and then an optional second
 * NodeDataTable.
 */
using ParametersManager.Valorizations.Groups;
using System.Data;
using Syncfusion.Windows.Forms.Grid.Grouping;
using Syncfusion.Grouping;

namespace ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.DataTables
{
    internal sealed class NodeDataTable : BaseDataTable
    {   
        #region Constants
        public const string _TABLE_NAME = "ExtPSGridGrouping_NodeTable";
        public const string _NODEELEM_COLUMN = "ExtPSGridGrouping_NodeElement";
        #endregion

        #region Constructor
        public NodeDataTable()
            : base(_TABLE_NAME, _NODEELEM_COLUMN, typeof(NodeElement))
        {
        }
        #endregion

        /// <summary>
        /// Release allocation. To be called before release the datatable.
        /// </summary>
        public void Release()
        {
            foreach (DataRow row in InnerTable.Rows)
            {
                NodeElement node = row[_NODEELEM_COLUMN] as NodeElement; 
                // A row whose node column does not hold a NodeElement is skipped instead of
                // failing.
                if (node != null)
                {
                    node.Release();
                }
            }
            // The rows are cleared only after every node in them has been released.
            InnerTable.Clear();
        }

        public NodeElement GetNode(GridTableCellStyleInfoIdentity cellIdentity, NodeDataTable additionalTable )
	    {
            NodeElement node = null;

            // The cell belongs here when its parent table descriptor name matches this table's
            // name or, if one is given, the additional table's name.
            bool isOnMe = false;
            if (cellIdentity.DisplayElement.ParentTableDescriptor.Name == InnerTable.TableName)
            {
                isOnMe = true;
            }
            else
            {
                if (additionalTable != null && cellIdentity.DisplayElement.ParentTableDescriptor.Name == additionalTable.InnerTable.TableName)
                {
                    isOnMe = true;
                }
            }

            if (isOnMe)
            {
                // Only record field cells map to a node, so header, caption and other cell types
                // return null.
                if(cellIdentity.TableCellType == GridTableCellType.RecordFieldCell || cellIdentity.TableCellType == GridTableCellType.AlternateRecordFieldCell)
                {
                    Record rec = Element.GetRecord(cellIdentity.DisplayElement);

                    // A record with no primary keys is looked up with an empty key.
                    string primaryKey = string.Empty;
                    if (rec.PrimaryKeys.Length > 0)
                    {
                        primaryKey = rec.PrimaryKeys[0].ToString();
                    }

                    // The additional table is searched only when this table has no matching row.
                    DataRow row = FindRow(primaryKey);
                    if (row == null && additionalTable != null)
                        row = additionalTable.FindRow(primaryKey);

                    if (row != null)
                        node = row[_NODEELEM_COLUMN] as NodeElement;
                }
            }

            return node;
	    }

        
    }
}
