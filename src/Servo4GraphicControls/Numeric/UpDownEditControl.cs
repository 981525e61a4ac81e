/*
 * Binds a numeric spin box to a parameter's value attribute, along with optional unit-label,
 * minimum and maximum attributes that are looked up by configurable ids. InitializeFromParameter
 * resolves those attributes, subscribes to their change events and shows the current value, and
 * Destroy detaches the same handlers. The up and down buttons only rewrite the box's text with a
 * stepped edit-mode value. That text is written back to the attribute only when Enter is pressed
 * or focus leaves the box. Changes coming from the attributes re-render the display text or reset
 * the spin box limits.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;
using Servo4GraphicControls.Base;
using Servo4utils;

namespace Servo4GraphicControls.Numeric
{
	public class UpDownEditControl : BaseControl, IControlProperties
	{
		/// <summary>
		/// Holds the flag last passed to ChangeTextBoxValue; Enter, Leave and the arrow buttons
		/// branch on it.
		/// </summary>
		private bool unitDisplayed;
		/// <summary>
		/// The unit label is looked up on the parent parameter of the value attribute, and only
		/// when a value attribute exists.
		/// </summary>
		private IExtendedAttribute unitLabelAttribute;
		private IExtendedAttribute minValueAttribute;
		private IExtendedAttribute maxValueAttribute;

		private string parameterFullPath = String.Empty;

		/// <summary>
		/// Holds the text last written into the box by ChangeTextBoxValue. Enter and Leave compare
		/// the typed text against it to decide whether to raise OnValueChanged, and the arrow
		/// buttons step from it.
		/// </summary>
		private string previousValue = String.Empty;
		/// <summary>
		/// These default ids are read only inside InitializeFromParameter, so changing them
		/// afterwards has no effect until it runs again.
		/// </summary>
		private string unitAttributeId = "UnitLabel";
		private string valueAttributeId = "Value";
		private string minValueAttributeId = "MinValue";
		private string maxValueAttributeId = "MaxValue";

		private System.ComponentModel.IContainer components;
		public System.Windows.Forms.TableLayoutPanel controlsLayout;
		private Servo4GraphicControls.Base.BaseUpDown numericUpDown;

		#region Constructor

		public UpDownEditControl()
		{
			// This call is required by the Windows Form Designer.
			InitializeComponent();
		}

		#endregion

		#region Properties

		/// <summary>
		/// Exposes the id of the value attribute under the shared AttributeId name used by other
		/// controls.
		/// </summary>
		[System.ComponentModel.Browsable(true)]
		public string AttributeId
		{
			get { return valueAttributeId; }
			set { valueAttributeId = value; }
		}

		[System.ComponentModel.Browsable(true)]
		public string MaxValueAttributeId
		{
			get { return maxValueAttributeId; }
			set { maxValueAttributeId = value; }
		}

		[System.ComponentModel.Browsable(true)]
		public string MinValueAttributeId
		{
			get { return minValueAttributeId; }
			set { minValueAttributeId = value; }
		}

		/// <summary>
		/// Writes straight to the spin box, so a later change on the max attribute overwrites
		/// whatever was set here.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public decimal MaximumValue
		{
			get { return numericUpDown.Maximum; }
			set { numericUpDown.Maximum = value; }
		}

		[System.ComponentModel.Browsable(false)]
		public decimal MinimumValue
		{
			get { return numericUpDown.Minimum; }
			set { numericUpDown.Minimum = value; }
		}

		[System.ComponentModel.Browsable(true)]
		public string ParameterFullPath
		{
			get { return parameterFullPath; }
			set { parameterFullPath = value; }
		}

		[System.ComponentModel.Browsable(false)]
		public string UnitAttributeId
		{
			get { return unitAttributeId; }
			set { unitAttributeId = value; }
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Detaches the handlers before clearing the fields. The unit label is handled inside the
		/// value check because InitializeFromParameter subscribes to it only when a value attribute
		/// was found.
		/// </summary>
		public override void Destroy()
		{
			if (this.valueAttribute != null)
			{
				valueAttribute.ValueChanged -= valueAttribute_ValueChanged;
				if (unitLabelAttribute != null)
				{
					unitLabelAttribute.ValueChanged -= unitLabelAttribute_ValueChanged;
				}

				valueAttribute = null;
				unitLabelAttribute = null;
			}

			if (minValueAttribute != null)
			{
				minValueAttribute.ValueChanged -= minValueAttribute_ValueChanged;
				minValueAttribute = null;
			}

			if (maxValueAttribute != null)
			{
				maxValueAttribute.ValueChanged -= maxValueAttribute_ValueChanged;
				maxValueAttribute = null;
			}

			base.Destroy();
		}

		public override void InitializeFromParameter(IParameter parameterToDisplay)
		{
			base.InitializeFromParameter(parameterToDisplay);

			// If the parameter has no attribute with this id, the box keeps its current text, but
			// the min and max lookups below still run.
			valueAttribute = parameterToDisplay.GetAttribute(valueAttributeId);

			if (valueAttribute != null)
			{
				IParameter parameter = (IParameter)valueAttribute.Parent;
				unitLabelAttribute = parameter.GetAttribute(unitAttributeId);

				if (unitLabelAttribute != null)
				{
					unitLabelAttribute.ValueChanged += unitLabelAttribute_ValueChanged;
				}
				valueAttribute.ValueChanged += valueAttribute_ValueChanged;

				UpdateTextBoxDisplayValue();
			}

			minValueAttribute = parameterToDisplay.GetAttribute(minValueAttributeId);

			// The limit is applied before subscribing, so a conversion failure is logged and
			// leaves the handler unattached, while the field still holds the attribute.
			if (minValueAttribute != null)
			{
				try
				{
					this.setMinimum();
					minValueAttribute.ValueChanged += minValueAttribute_ValueChanged;
				}
				catch (Exception ex)
				{
					Servo4Debug.DebugOutput.WriteException(ex);
				}
			}

			maxValueAttribute = parameterToDisplay.GetAttribute(maxValueAttributeId);

			if (maxValueAttribute != null)
			{
				try
				{
					this.setMaximum();
					maxValueAttribute.ValueChanged += maxValueAttribute_ValueChanged;
				}
				catch (Exception ex)
				{
					Servo4Debug.DebugOutput.WriteException(ex);
				}
			}
		}

		/// <summary>
		/// All text changes go through here so that previousValue always matches what was last put
		/// in the box.
		/// </summary>
		private void ChangeTextBoxValue(string newValue, bool withUnit)
		{
			previousValue = newValue;
			unitDisplayed = withUnit;
			ChangeText(numericUpDown, newValue);
		}

		private void UpdateTextBoxDisplayValue()
		{
			string displayModeValue = ParametersUtils.GetDisplayModeValue(this.valueAttribute, this.unitLabelAttribute, CultureInfo.InvariantCulture);

			ChangeTextBoxValue(displayModeValue, false);
		}

		private void UpdateTextBoxEditValue(string editModeValue)
		{
			ChangeTextBoxValue(editModeValue, false);
		}

		private void numericUpDown_Click(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Steps the value down by 1 with rounding, starting from the last written text. The result
		/// is only shown; nothing is written to the attribute until Enter or Leave commits it.
		/// </summary>
		private void numericUpDown_DownButtonClicked(object sender, EventArgs e)
		{
			string selectedValue = previousValue;
			if (unitDisplayed)
			{
				selectedValue = ParametersUtils.GetEditModeValue(this.valueAttribute, this.unitLabelAttribute, CultureInfo.InvariantCulture);
			}

			string editModeDecrementedValue = ParametersUtils.GetEditModeDecrementedValue(this.valueAttribute, this.unitLabelAttribute, selectedValue, CultureInfo.InvariantCulture, 1, ParametersUtils.FormatType.Round);
			UpdateTextBoxEditValue(editModeDecrementedValue);
		}

		private void numericUpDown_KeyPress(object sender, KeyPressEventArgs e)
		{
			// While unitDisplayed is set, Enter does nothing here.
			if (e.KeyChar == 13)
			{
				// Valid value when pressing Enter.
				if (!unitDisplayed)
				{
					string enteredValue = numericUpDown.Text;
					bool valuesIsDifferent = previousValue != enteredValue;

					// Handled becomes the write result, so text that fails to write leaves the key
					// unhandled and the typed text in place.
					e.Handled = ParametersUtils.WriteEditModeValue(this, this.valueAttribute, this.unitLabelAttribute, enteredValue, CultureInfo.InvariantCulture, ParametersUtils.FormatType.Round);

					if (e.Handled)
					{
						// A successful write of unchanged text raises no OnValueChanged event.
						if (valuesIsDifferent)
						{
							OnValueChanged(this, true);
						}
					}
				}
			}
			else if (e.KeyChar == 27)
			{
				// Resets to displayValue when pressing escape.
				UpdateTextBoxDisplayValue();
				e.Handled = true;
			}
		}

		/// <summary>
		/// Committing on leave mirrors Enter. When the write fails or the text is unchanged, the
		/// box is redrawn from the attribute, which discards any invalid input.
		/// </summary>
		private void numericUpDown_Leave(object sender, EventArgs e)
		{
			if (!unitDisplayed)
			{
				string enteredValue = numericUpDown.Text;
				bool valuesIsDifferent = previousValue != enteredValue;

				bool successfulValidated = ParametersUtils.WriteEditModeValue(this, this.valueAttribute, this.unitLabelAttribute, enteredValue, CultureInfo.InvariantCulture, ParametersUtils.FormatType.Round);

				if (successfulValidated && valuesIsDifferent)
				{
					OnValueChanged(this, true);
				}
				else
				{
					UpdateTextBoxDisplayValue();
				}
			}
			else
			{
				UpdateTextBoxDisplayValue();
			}
		}

		private void numericUpDown_Scroll(object sender, ScrollEventArgs e)
		{
		}

		/// <summary>
		/// Works like the down button but increments. For example, with previousValue "5" and a
		/// step of 1, the box shows the incremented edit value and the attribute is untouched.
		/// </summary>
		private void numericUpDown_UpButtonClicked(object sender, EventArgs e)
		{
			string selectedValue = previousValue;
			if (unitDisplayed)
			{
				selectedValue = ParametersUtils.GetEditModeValue(this.valueAttribute, this.unitLabelAttribute, CultureInfo.InvariantCulture, ParametersUtils.FormatType.Round);
			}


			string editModeIncrementedValue = ParametersUtils.GetEditModeIncrementedValue(this.valueAttribute, this.unitLabelAttribute, selectedValue, CultureInfo.InvariantCulture, 1, ParametersUtils.FormatType.Round);
			UpdateTextBoxEditValue(editModeIncrementedValue);
		}



		private void numericUpDown_ValueChanged(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Any attribute-side change re-renders the display value, so uncommitted text typed by the
		/// user is replaced.
		/// </summary>
		private void unitLabelAttribute_ValueChanged(object sender, IAttribute attribute)
		{
			UpdateTextBoxDisplayValue();
		}

		private void valueAttribute_ValueChanged(object sender, IAttribute attribute)
		{
			UpdateTextBoxDisplayValue();
		}

		private void minValueAttribute_ValueChanged(object sender, IAttribute attribute)
		{
			this.setMinimum();
		}

		private void maxValueAttribute_ValueChanged(object sender, IAttribute attribute)
		{
			this.setMaximum();
		}

		/// <summary>
		/// Convert.ToDecimal turns a null AsObject into 0, and it throws on text that cannot be
		/// parsed.
		/// </summary>
		private void setMinimum()
		{
			numericUpDown.Minimum = Convert.ToDecimal(minValueAttribute.AsObject());
		}

		private void setMaximum()
		{
			numericUpDown.Maximum = Convert.ToDecimal(maxValueAttribute.AsObject());
		}

		#endregion

		#region InitializeComponent

		/// <summary>
		/// Releases the designer container that owns the spin box.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && ( components != null ))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.controlsLayout = new System.Windows.Forms.TableLayoutPanel();
			this.numericUpDown = new Servo4GraphicControls.Base.BaseUpDown(this.components);
			this.controlsLayout.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDown)).BeginInit();
			this.SuspendLayout();

			//
			// controlsLayout

			this.controlsLayout.ColumnCount = 2;
			this.controlsLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.controlsLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.controlsLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.controlsLayout.Controls.Add(this.numericUpDown, 1, 0);
			this.controlsLayout.Dock = System.Windows.Forms.DockStyle.Fill;
			this.controlsLayout.Location = new System.Drawing.Point(0, 0);
			this.controlsLayout.Name = "controlsLayout";
			this.controlsLayout.RowCount = 1;
			this.controlsLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.controlsLayout.Size = new System.Drawing.Size(316, 90);
			this.controlsLayout.TabIndex = 0;

			//
			// numericUpDown

			this.numericUpDown.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.numericUpDown.Location = new System.Drawing.Point(3, 35);
			this.numericUpDown.Maximum = new decimal(new int[]
			{
				65535,
				0,
				0,
				0
			});
			this.numericUpDown.Name = "numericUpDown";
			this.numericUpDown.Size = new System.Drawing.Size(310, 20);
			this.numericUpDown.TabIndex = 3;
			this.numericUpDown.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.numericUpDown.UpDownAlign = System.Windows.Forms.LeftRightAlignment.Left;
			this.numericUpDown.DownButtonClicked += new System.EventHandler(this.numericUpDown_DownButtonClicked);
			this.numericUpDown.UpButtonClicked += new System.EventHandler(this.numericUpDown_UpButtonClicked);
			this.numericUpDown.ValueChanged += new System.EventHandler(this.numericUpDown_ValueChanged);
			this.numericUpDown.Click += new System.EventHandler(this.numericUpDown_Click);
			this.numericUpDown.Leave += new System.EventHandler(this.numericUpDown_Leave);
			this.numericUpDown.Scroll += new System.Windows.Forms.ScrollEventHandler(this.numericUpDown_Scroll);
			this.numericUpDown.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.numericUpDown_KeyPress);

			//
			// UpDownEditControl

			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.controlsLayout);
			this.Name = "UpDownEditControl";
			this.Size = new System.Drawing.Size(316, 90);
			this.controlsLayout.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.numericUpDown)).EndInit();
			this.ResumeLayout(false);
		}

		#endregion

		#endregion
	}
}
