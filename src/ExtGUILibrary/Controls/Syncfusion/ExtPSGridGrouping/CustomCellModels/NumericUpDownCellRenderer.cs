/*
 * Renders a grid text-box cell with a pair of up/down buttons whose clicks step the value through
 * an ICellConversion object taken from the cell style's Tag. OnInitialize must run before editing,
 * because it picks up that conversion object, and OnBeginEdit and OnButtonClicked then use it to
 * fill the editor and to compute the incremented or decremented text. OnLayout splits the cell
 * into the editing area and the two stacked buttons, and ValidateString filters typed text.
 */
using System;

using Syncfusion.Windows;
using Syncfusion.Windows.Forms;
using Syncfusion.Windows.Forms.Grid;
using Syncfusion.Diagnostics;

namespace ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.CustomCellModels
{
	internal sealed class NumericUpDownCellRenderer : GridTextBoxCellRenderer
	{
		/// <summary>
		/// Added first, so it is button 0 in the renderer's button list, which OnButtonClicked
		/// treats as increment.
		/// </summary>
		private GridCellUpDownButton m_upArrowButton = null;
		private GridCellUpDownButton m_downArrowButton = null;
		/// <summary>
		/// Set from the cell style's Tag in OnInitialize; when that Tag is not an ICellConversion
		/// the field keeps whatever it held before.
		/// </summary>
		private ICellConversion m_cell = null;

		public NumericUpDownCellRenderer(GridControlBase grid, GridCellModelBase cellModel) : base(grid, cellModel)
		{
			// Add Up and Down buttons
			this.AddButton(m_upArrowButton = new GridCellUpDownButton(this, System.Windows.Forms.ScrollButton.Up));
			// The order of adding fixes the button indexes: up is 0 and down is 1, matching
			// buttonsBounds in OnLayout and the button argument of OnButtonClicked.
			this.AddButton(m_downArrowButton = new GridCellUpDownButton(this, System.Windows.Forms.ScrollButton.Down));
		}

		#region Override methods from GridBaseCellRenderer

		/// <summary>
		/// Override OnInitialize(...)
		/// </summary>
		protected override void OnInitialize(int rowIndex, int colIndex)
		{
			// Don't remove : Always call Control to create it
			System.Windows.Forms.Control ctrl = this.Control;

			// Call base method
			base.OnInitialize(rowIndex, colIndex);

			// Invalidate region of buttons to repaint them
			this.Grid.InternalInvalidate(m_upArrowButton.Bounds);
			this.Grid.InternalInvalidate(m_downArrowButton.Bounds);

			if (this.Grid.Model[rowIndex, colIndex].Tag is ICellConversion)
			{
				m_cell = (ICellConversion)this.Grid.Model[rowIndex, colIndex].Tag;
			}

			// Don't remove : Always call Control to create it
			ctrl = this.Control;
		}

		/// <summary>
		/// Override ProcessMouseWheel(...)
		/// </summary>
		public override bool ProcessMouseWheel(System.Windows.Forms.MouseEventArgs e)
		{
			base.ProcessMouseWheel(e);
			// The wheel event is reported as processed whatever the base call returns.
			return true;
		}

		/// <summary>
		/// Override OnBeginEdit()
		/// </summary>
		protected override void OnBeginEdit()
		{
			// Call base method
			base.OnBeginEdit();

			this.ControlText = m_cell.GetEditModeValueOfEditionAttribute() + " ";
			this.ControlText = this.ControlText.Substring(0, this.ControlText.Length - 1);
		}

		/// <summary>
		/// Override OnLayout(...)
		/// </summary>
		protected override System.Drawing.Rectangle OnLayout(int rowIndex, int colIndex, GridStyleInfo style, System.Drawing.Rectangle innerBounds, System.Drawing.Rectangle[] buttonsBounds)
		{
			// With no buttons shown, innerBounds is returned unchanged.
			if (OnQueryShowButtons(rowIndex, colIndex, style))
			{
				// Get the size of the dropdown buttons from the Model
				int width = this.Model.ButtonBarSize.Width;

				System.Drawing.Rectangle buttonBarBounds;

				// Prepare layout for buttons and move inner space
				if ((style.TextAlign == GridTextAlign.Right) != this.Grid.IsRightToLeft())
				{
					// Buttons go on the left when the text is right-aligned in a left-to-right
					// grid, or not right-aligned in a right-to-left grid, so they sit on the side
					// opposite the text.
					buttonBarBounds = new System.Drawing.Rectangle(innerBounds.Left, innerBounds.Top, width, innerBounds.Height);
					GridUtil.OffsetLeft(ref innerBounds, width);
				}
				else
				{
					buttonBarBounds = new System.Drawing.Rectangle(innerBounds.Right - width, innerBounds.Top, width, innerBounds.Height);
				}

				// Make the buttons not so hight
				buttonBarBounds.Inflate(0, -1);
				// Example: inner (0,0,100,20), width 16, buttons on the right. The bar starts at
				// (84,0,16,20), Inflate(0,-1) gives (84,1,16,18), and halving gives a height of 9.
				// Up is then (84,1,16,9) and down is (84,10,16,9).
				buttonBarBounds.Height = buttonBarBounds.Height / 2;

				buttonsBounds[0] = buttonBarBounds;
				buttonBarBounds.Offset(0, buttonBarBounds.Height);
				buttonsBounds[1] = buttonBarBounds;

				// The editing area loses the bar width, so the text does not run under the
				// buttons.
				innerBounds.Width = innerBounds.Width - width;
			}

			return innerBounds;
		}

		/// <summary>
		/// Override  OnButtonClicked(...)
		/// </summary>
		protected override void OnButtonClicked(int rowIndex, int colIndex, int button)
		{
			string txtBoxText;

			// Editing is started first so that TextBoxText refers to the active editor.
			this.CurrentCell.BeginEdit();

			txtBoxText = this.TextBoxText;
			if (!IsReadOnly())
			{
				string value = m_cell.GetEditModeValueOfEditionAttribute();

				// An empty editor starts stepping from the stored edit-mode value.
				if (GridUtil.IsEmpty(txtBoxText))
				{
					txtBoxText = value;
				}

				try
				{
					if (button == 0)
					{
						string cPot = m_cell.GetEditModeIncrementedValueOfEditionAttribute(txtBoxText);

						// A null result from the conversion object leaves the current text
						// unchanged.
						if (cPot != null)
						{
							value = cPot;
						}
						else
						{
							value = txtBoxText;
						}
					}
					else
					{
						string cPot = m_cell.GetEditModeDecrementedValueOfEditionAttribute(txtBoxText);

						if (cPot != null)
						{
							value = cPot;
						}
						else
						{
							value = txtBoxText;
						}
					}
				}
				catch (Exception Ex)
				{
					TraceUtil.TraceExceptionCatched(Ex);

					// When the exception manager reports the exception as handled, value still
					// holds the stored edit-mode value, and that is written to the editor;
					// otherwise the exception is rethrown.
					if (!ExceptionManager.RaiseExceptionCatched(this, Ex))
					{
						throw;
					}
				}

				this.TextBoxText = value;
			}

			base.OnButtonClicked(rowIndex, colIndex, button);
		}

		/// <summary>
		/// Override ValidateString(...)
		/// </summary>
		public override bool ValidateString(string text)
		{
			bool bRet = true;

			GridNumericUpDownCellModel numericModel = this.Model as GridNumericUpDownCellModel;
			if (numericModel != null)
			{
				// Only digits pass, so a sign or a separator, as in "-5" or "1.5", is rejected. An
				// empty string passes this loop and goes on to the base check.
				if (numericModel.AcceptAlphaKeys == false)
				{
					foreach (char c in text)
					{
						if (!char.IsDigit(c))
						{
							bRet = false;

							break;
						}
					}
				}
			}

			if (bRet)
			{
				// Call base method
				bRet = base.ValidateString(text);
			}

			return bRet;
		}
		#endregion
	}
}
