/*
 * Displays a dictionary of attribute sets in a virtual-mode grid, with one row per outer entry and
 * one column per distinct attribute id plus an Id column. FillAttributesGrid clears the grid,
 * builds the columns with FillGridHeader, then has LoadAttributes map each row's cells and copy
 * them into the AttributeCache. The cache then answers the grid's CellValueNeeded and
 * CellValuePushed requests. displayedAttributes maps clicks back to attributes: a left click
 * raises AttributeSelectedEvent, and a right click stores the attribute for the clipboard menu
 * items.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;

namespace ModelViewerControl.Dialog
{
	/// <summary>
	/// This user control display a list of attributes.
	/// </summary>
	public partial class AttributesList : UserControl
	{
		private readonly AttributeCache attributeCache;
		/// <summary>
		/// Maps an attribute id to its grid column index. It is rebuilt in FillGridHeader and read
		/// by LoadAttributes, so the header must be built before the rows are loaded.
		/// </summary>
		private readonly Dictionary<string, int> columnsByAttributeId = new Dictionary<string, int>();
		private Dictionary<string, IAttribute> displayableAttributes = new Dictionary<string, IAttribute>();
		/// <summary>
		/// Maps row index to a map of column index to attribute. Cells with no attribute have no
		/// entry, so a click on them resolves to null.
		/// </summary>
		private Dictionary<int, Dictionary<int, IAttribute>> displayedAttributes = new Dictionary<int, Dictionary<int, IAttribute>>();

		/// <summary>
		/// Creates a AttributesList
		/// </summary>
		public AttributesList()
		{
			this.InitializeComponent();

			this.attributeCache = new AttributeCache();
			this.attributeCache.Datagrid = this.attributesGrid;
		}

		/// <summary>
		/// the Grid control
		/// </summary>
		public DataGridView Grid
		{
			get { return this.attributesGrid; }
		}

		/// <summary>
		/// The attribute cache
		/// </summary>
		public AttributeCache Cache
		{
			get { return this.attributeCache; }
		}

		#region Public functions

		/// <summary>
		/// This function fills the attribute table with a attribute set.
		/// </summary>
		/// <param name="attributes">The map of attributes table, sorted by Id and name</param>
		public void FillAttributesGrid(Dictionary<string, Dictionary<string, IAttribute>> attributes)
		{
			// Both columns and rows are cleared before the new columns are added, so leftover
			// columns cannot shift the column indexes.
			this.attributesGrid.Columns.Clear();
			this.attributesGrid.Rows.Clear();

			this.FillGridHeader(attributes);
			LoadAttributes(attributes);
		}

		#endregion

		#region Private functions

		/// <summary>
		/// This function fills the datagridtable.
		/// </summary>
		/// <param name="attributesSets">The map of attribute tables, sorted by Id and name</param>
		private void FillGridHeader(Dictionary<string, Dictionary<string, IAttribute>> attributesSets)
		{
            this.displayableAttributes.Clear();
			// Add the Id column
			IExtendedAttribute idAttribute = new StringAttribute(new StringType(), "Id", false, "");
			// "Id" is reserved before the sets are scanned, so a set's own "Id" entry never adds a
			// second Id column.
			this.displayableAttributes["Id"] = idAttribute;

            // Add all attributes column
            foreach (var attributesSet in attributesSets.Values)
			{
				foreach (KeyValuePair<string, IAttribute> attribute in attributesSet)
				{
					var attrId = attribute.Key;
					// The first attribute seen for an id is kept. For example, sets A:{x,y} and
					// B:{y,z} give the four columns Id, x, y and z.
					if (!this.displayableAttributes.ContainsKey(attrId))
						this.displayableAttributes[attrId] = attribute.Value;
				}
			}

			this.columnsByAttributeId.Clear();
			foreach (var columnName in this.displayableAttributes.Keys)
			{
				DataGridViewTextBoxColumn column = new DataGridViewTextBoxColumn();
				column.Name = columnName;
				column.HeaderText = columnName;
				column.MinimumWidth = 10;
				column.Width = column.MinimumWidth;
				this.attributesGrid.Columns.Add(column);
				// IndexOf is read right after Add, so the stored index is the column's actual
				// position in the grid.
				this.columnsByAttributeId.Add(columnName, this.attributesGrid.Columns.IndexOf(column));
			}
        }

		/// <summary>
		/// This function fills the datagridtable.
		/// </summary>
		/// <param name="attributesSets">The map of attribute tables, sorted by Id and name</param>
		private void LoadAttributes(Dictionary<string, Dictionary<string, IAttribute>> attributesSets)
		{
			this.displayedAttributes.Clear();
			int rowIndex = 0;
			// Fill the displayedAttributes Tables
			foreach (var attributesSet in attributesSets)
			{
				var attrId = attributesSet.Key;
				var attributeList = attributesSet.Value;

				var rowValues = new Dictionary<int, IAttribute>();

				foreach (var columnName in this.displayableAttributes.Keys)
				{
					// If set B has no x, its x cell is left out of the row. The Id cell uses the
					// set's own "Id" attribute if it has one; otherwise it gets a new string
					// attribute whose value is the outer key "B".
					var attribute = _FindAttributeFromId(attributeList, columnName);
					if (attribute != null)
					{
						rowValues.Add(this.columnsByAttributeId[columnName], attribute);
					}
					else if (columnName == "Id")
					{
						IExtendedAttribute idAttribute = new StringAttribute(new StringType(), "Id", false, attrId);
						rowValues.Add(this.columnsByAttributeId[columnName], idAttribute);
					}
				}

				// Row numbers follow the order in which the outer dictionary is enumerated,
				// starting at 0.
				this.displayedAttributes.Add(rowIndex, rowValues);
				rowIndex++;
			}

			// The cache is sized to rows × columns before it is filled; cells without an attribute
			// are never set.
			this.attributeCache.SetSize(this.displayedAttributes.Count, this.attributesGrid.Columns.Count);
			foreach (var row in this.displayedAttributes)
			{
				var index = row.Key;
				var rowValues = row.Value;
				foreach (var attribute in rowValues)
				{
					var column = attribute.Key;
					this.attributeCache.SetAttribute(index, column, attribute.Value);
				}
			}
			// RowCount is set last because, in virtual mode, the grid then asks for cell values,
			// and the cache must already hold them.
			this.attributesGrid.RowCount = this.displayedAttributes.Count;
		}
		
		private static IAttribute _FindAttributeFromId(IDictionary<string, IAttribute> attributes, string searchedAttributeId)
		{
			if (attributes.ContainsKey(searchedAttributeId))
				return attributes[searchedAttributeId];

			return null;
		}

		#endregion

		#region datagridtable provides the value

		private void attributesGrid_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
		{
			// Virtual mode keeps no cell values in the grid; each read and edit is handed to the
			// cache.
			this.attributeCache.GetValue(e);
		}

		private void attributesGrid_CellValuePushed(object sender, DataGridViewCellValueEventArgs e)
		{
			this.attributeCache.SetValue(e);
		}

		public void Clear()
		{
			this.attributeCache.Clear();
			this.attributesGrid.Rows.Clear();
			this.attributesGrid.Columns.Clear();
		}

		#endregion

		/// <summary>
		/// Set on every mouse click and read by both clipboard handlers.
		/// </summary>
		private IAttribute cellClickedRelatedAttribute = null;
		public AttributeSelected AttributeSelectedEvent = null;
		private void attributesGrid_CellClick(object sender, DataGridViewCellEventArgs e)
		{
			if (this.AttributeSelectedEvent != null)
			{
				IAttribute attribute = null;
				// Header clicks have RowIndex -1, which is never a key, so in that case the event
				// receives null.
				if (this.displayedAttributes.ContainsKey(e.RowIndex))
				{
					var line = this.displayedAttributes[e.RowIndex];
					if (line.ContainsKey(e.ColumnIndex))
					{
						attribute = line[e.ColumnIndex];
					}
				}
				this.AttributeSelectedEvent(attribute);
			}
		}

		private void attributesGrid_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
		{
			// The field is reset first, so a click on an empty cell cannot leave an earlier
			// attribute in place for copying.
			this.cellClickedRelatedAttribute = null;
			if (this.displayedAttributes.ContainsKey(e.RowIndex))
			{
				var line = this.displayedAttributes[e.RowIndex];
				if (line.ContainsKey(e.ColumnIndex))
				{
					this.cellClickedRelatedAttribute = line[e.ColumnIndex];
				}
			}

			// The menu opens only on a right click over a cell that has an attribute.
			if (this.cellClickedRelatedAttribute != null && e.Button == MouseButtons.Right)
				this.attributesGrid.ContextMenuStrip.Show(e.Location);
		}

		private void copyFullPathToClipboard_Click(object sender, EventArgs e)
		{
			// Attributes with no Parent, such as the created Id attributes, leave the clipboard
			// untouched.
			if (this.cellClickedRelatedAttribute != null && this.cellClickedRelatedAttribute.Parent != null)
			{
				Clipboard.Clear();
				Clipboard.SetText(this.cellClickedRelatedAttribute.Path);
			}
		}

		private void copyGlobalPathToClipboard_Click(object sender, EventArgs e)
		{
			if (this.cellClickedRelatedAttribute != null && this.cellClickedRelatedAttribute.Parent != null)
			{
				Clipboard.Clear();
				// The global path has the form PMId followed by "|" and then Path.
				Clipboard.SetText(this.cellClickedRelatedAttribute.PMId + "|" + this.cellClickedRelatedAttribute.Path);
			}
		}
	}
}
