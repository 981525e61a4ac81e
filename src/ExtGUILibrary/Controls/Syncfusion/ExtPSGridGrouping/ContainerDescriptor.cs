/*
 * Describes grid columns, rows and cells by string identifiers and keeps them in list-based
 * collections. Each collection adds a lookup indexer that scans the list in order and returns the
 * first descriptor whose identifiers match, or null if none does. It also adds a Remove overload
 * that uses that lookup and returns the removed descriptor or null. Identifier matching uses
 * string equality, so it is ordinal and case-sensitive. Only ColumnDescriptor defines value
 * equality; rows and cells compare by reference.
 */
using System;
using System.Collections.Generic;

namespace ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping
{
    public sealed class ColumnDescriptor
    {
        /// <summary>
        /// A column built with this constructor is searchable; the three-argument overload runs
        /// this one first and then overwrites the flag.
        /// </summary>
        public ColumnDescriptor(string columnId, string columnLabel)
        {
            Id         = columnId;
            Label      = columnLabel;
            Searchable = true;
        }

        public ColumnDescriptor(string columnId, string columnLabel, bool searchable) : this(columnId, columnLabel)
        {
            Searchable = searchable;
        }

        public string Id { get; private set; }

        public string Label { get; private set; }

        public bool Searchable { get; private set; }

        public override string ToString()
        {
            return Label;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != typeof (ColumnDescriptor)) return false;
            return Equals((ColumnDescriptor) obj);
        }

        /// <summary>
        /// Two descriptors are equal only when Id, Label and Searchable all match, so the same Id
        /// with a different label is unequal. ReferenceEquals is used so these checks do not call
        /// back into the overloaded == operator.
        /// </summary>
        public bool Equals(ColumnDescriptor obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            return obj.Id == Id && obj.Label == Label && obj.Searchable == Searchable;
        }

        /// <summary>
        /// Two null references compare equal, and a null left operand against a non-null right one
        /// is unequal. Otherwise the typed Equals decides, which also returns false for a null
        /// right operand.
        /// </summary>
        public static bool operator ==(ColumnDescriptor left, ColumnDescriptor right)
        {
            bool result = false;
            if (ReferenceEquals(left, right))
            {
                result = true;
            }
            else if (!ReferenceEquals(left, null))
            {
                result = left.Equals(right);
            }

            return result;
        }

        public static bool operator !=(ColumnDescriptor left, ColumnDescriptor right)
        {
            return !(left == right);
        }
    }

    public sealed class ColumnDescriptorCollection : List<ColumnDescriptor>
    {
        /// <summary>
        /// Linear scan, so a lookup costs one comparison per column; with duplicate Ids only the
        /// first is ever returned.
        /// </summary>
        public ColumnDescriptor this[string columnId]
        {
            get
            {
                foreach (ColumnDescriptor colDesc in this)
                {
                    if (colDesc.Id == columnId)
                    {
                        return colDesc;
                    }
                }

                return null;
            }
        }

        public ColumnDescriptor Remove(string columnId)
        {
            ColumnDescriptor removedColumnDesc = this[columnId];
            if (removedColumnDesc != null)
            {
                // This call binds to List.Remove(ColumnDescriptor), not to the string overload. It
                // removes the first element equal to the found one, which by the value equality
                // above is that same first match.
                Remove(removedColumnDesc);
            }

            return removedColumnDesc;
        }
    }

    public sealed class RowDescriptor
    {
        public RowDescriptor(string rowId)
        {
            Id = rowId;
        }

        public string Id { get; private set; }
    }

    public sealed class RowDescriptorCollection : List<RowDescriptor>
    {
        public RowDescriptor this[string rowId]
        {
            get
            {
                foreach (RowDescriptor rowDesc in this)
                {
                    if (rowDesc.Id == rowId)
                    {
                        return rowDesc;
                    }
                }

                return null;
            }
        }

        public RowDescriptor Remove(string rowId)
        {
            RowDescriptor removedRowDesc = this[rowId];
            if (removedRowDesc != null)
            {
                // Rows have no Equals override, so List.Remove removes this exact instance by
                // reference.
                Remove(removedRowDesc);
            }

            return removedRowDesc;
        }
    }

    public sealed class CellDescriptor
    {
        public CellDescriptor(string rowId, string columnId)
        {
            RowId    = rowId;
            ColumnId = columnId;
        }

        public string RowId { get; private set; }

        public string ColumnId { get; private set; }
    }

    public sealed class CellDescriptorCollection : List<CellDescriptor>
    {
        /// <summary>
        /// A cell matches only when both its row Id and its column Id equal the arguments.
        /// </summary>
        public CellDescriptor this[string rowId, string columnId]
        {
            get
            {
                foreach (CellDescriptor cellDesc in this)
                {
                    if (cellDesc.RowId == rowId && cellDesc.ColumnId == columnId)
                    {
                        return cellDesc;
                    }
                }

                return null;
            }
        }

        public CellDescriptor Remove(string rowId, string columnId)
        {
            CellDescriptor removedCellDesc = this[rowId, columnId];
            if (removedCellDesc != null)
            {
                Remove(removedCellDesc);
            }

            return removedCellDesc;
        }
    }
}
