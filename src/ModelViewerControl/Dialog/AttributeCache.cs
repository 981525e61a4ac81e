using System.Windows.Forms;
using ParametersManager.Valorizations.Attributes;

namespace ModelViewerControl.Dialog
{
	/// <summary>
	/// Attributes shown by a virtual-mode grid, by row and column: the grid reads their displayed
	/// values and writes edited values back to them; a cell is redrawn when its attribute changes.
	/// </summary>
	public class AttributeCache
	{
		private IAttribute[,] cells = new IAttribute[0, 0];

		/// <summary>
		/// The grid showing the attributes
		/// </summary>
		public DataGridView Datagrid { get; set; }

		/// <summary>
		/// Empties the cache and gives it that many rows and columns
		/// </summary>
		public void SetSize(int rowCount, int columnCount)
		{
			this.Clear();
			this.cells = new IAttribute[rowCount, columnCount];
		}

		/// <summary>
		/// Sets the attribute of a cell
		/// </summary>
		public void SetAttribute(int rowIndex, int columnIndex, IAttribute attribute)
		{
			if (this.cells[rowIndex, columnIndex] != null)
			{
				this.cells[rowIndex, columnIndex].ValueChanged -= this.Attribute_ValueChanged;
			}
			this.cells[rowIndex, columnIndex] = attribute;
			if (attribute != null)
			{
				attribute.ValueChanged += this.Attribute_ValueChanged;
			}
		}

		/// <summary>
		/// Gives the grid the displayed value of the cell's attribute
		/// </summary>
		public void GetValue(DataGridViewCellValueEventArgs e)
		{
			IAttribute attribute = this.GetAttribute(e.RowIndex, e.ColumnIndex);
			e.Value = attribute != null ? attribute.AsDisplayedValue() : null;
		}

		/// <summary>
		/// Writes the value edited in the grid to the cell's attribute
		/// </summary>
		public void SetValue(DataGridViewCellValueEventArgs e)
		{
			IAttribute attribute = this.GetAttribute(e.RowIndex, e.ColumnIndex);
			if (attribute != null && e.Value != null)
			{
				attribute.ChangeFromDisplayedString(this, e.Value.ToString());
			}
		}

		/// <summary>
		/// Forgets every attribute
		/// </summary>
		public void Clear()
		{
			foreach (IAttribute attribute in this.cells)
			{
				if (attribute != null)
				{
					attribute.ValueChanged -= this.Attribute_ValueChanged;
				}
			}
			this.cells = new IAttribute[0, 0];
		}

		private IAttribute GetAttribute(int rowIndex, int columnIndex)
		{
			if (rowIndex < 0 || columnIndex < 0 || rowIndex >= this.cells.GetLength(0) || columnIndex >= this.cells.GetLength(1))
			{
				return null;
			}
			return this.cells[rowIndex, columnIndex];
		}

		private void Attribute_ValueChanged(object sender, IAttribute attribute)
		{
			DataGridView grid = this.Datagrid;
			if (grid != null && grid.IsHandleCreated && !grid.IsDisposed)
			{
				grid.BeginInvoke((MethodInvoker)grid.Invalidate);
			}
		}
	}
}
