/*
 * Shows the displayed value of one attribute of a parameter in a docked rich text box and keeps it
 * updated through the attribute's change event. The attribute id defaults to a fixed name and can
 * be changed in the designer before InitializeFromParameter runs. Destroy detaches the change
 * handler.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;
using Servo4GraphicControls.Base;

namespace Servo4GraphicControls.RichTextBox
{
	public class RichTextBoxControl : Servo4GraphicControls.Base.BaseControl, IControlProperties
	{
		#region Constructor

		public RichTextBoxControl()
		{
			// This call is required by the Windows Form Designer.
			InitializeComponent();
		}

		#endregion

		#region Components

		private System.ComponentModel.IContainer components;
		/// <summary>
		/// This id is used when AttributeId is never set.
		/// </summary>
		protected const string TEXT_TO_DISPLAY_ATTRIBUTE = "area1Value";
		private IAttribute textToDisplayAttributeValue;
		private System.Windows.Forms.RichTextBox servo4RichTextBox;
		private string attributeToDisplay = TEXT_TO_DISPLAY_ATTRIBUTE;
		private string parameterFullPath = String.Empty;

		[Category("Servo4 Property")]
		[Description("Servo4 Parameter AttributeId")]
		[Browsable(true)]
		public string AttributeId
		{
			get { return attributeToDisplay; }
			set { attributeToDisplay = value; }
		}

		[Category("Servo4 Property")]
		[Browsable(true)]
		[Description("Servo4 Parameter ParameterFullPath")]
		public string ParameterFullPath
		{
			get { return parameterFullPath; }
			set { parameterFullPath = value; }
		}

		#endregion

		#region Properties

		/// <summary>
		/// Reading or writing Text goes to the inner rich text box rather than to the control
		/// itself.
		/// </summary>
		[Browsable(true)]
		[DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)]
		public override string Text
		{
			get { return servo4RichTextBox.Text; }
			set { servo4RichTextBox.Text = value; }
		}

		/// <summary>
		/// TextPosition is the inner box's Anchor, although that box is also docked to fill.
		/// </summary>
		[Browsable(true)]
		public AnchorStyles TextPosition
		{
			get { return servo4RichTextBox.Anchor; }
			set { servo4RichTextBox.Anchor = value; }
		}

		[Browsable(true)]
		public bool ReadOnly
		{
			get { return servo4RichTextBox.ReadOnly; }
			set { servo4RichTextBox.ReadOnly = value; }
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Unsubscribes but keeps the field, so calling Destroy twice only repeats a harmless
		/// removal.
		/// </summary>
		public override void Destroy()
		{
			if (textToDisplayAttributeValue != null)
			{
				textToDisplayAttributeValue.ValueChanged -= textToDisplayAttributeValue_ValueChanged;
			}

			base.Destroy();
		}

		public override void InitializeFromParameter(IParameter parameterToDisplay)
		{
			base.InitializeFromParameter(parameterToDisplay);

			// An empty id skips the lookup entirely and leaves the box with its current text.
			if (AttributeId != String.Empty)
			{
				textToDisplayAttributeValue = parameterToDisplay.GetAttribute(AttributeId);
				if (textToDisplayAttributeValue != null)
				{
					textToDisplayAttributeValue.ValueChanged += textToDisplayAttributeValue_ValueChanged;
					ChangeText(servo4RichTextBox, textToDisplayAttributeValue.AsDisplayedValue());
				}
			}
		}

		#endregion

		#region Private methods
		#region Components

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && ( components != null ))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.servo4RichTextBox = new System.Windows.Forms.RichTextBox();
			this.SuspendLayout();

			//
			// servo4RichTextBox

			this.servo4RichTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.servo4RichTextBox.Location = new System.Drawing.Point(0, 0);
			this.servo4RichTextBox.Name = "servo4RichTextBox";
			this.servo4RichTextBox.Size = new System.Drawing.Size(370, 82);
			this.servo4RichTextBox.TabIndex = 0;
			this.servo4RichTextBox.Text = "";

			//
			// RichTextBoxControl

			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoSize = true;
			this.Controls.Add(this.servo4RichTextBox);
			this.Name = "RichTextBoxControl";
			this.Size = new System.Drawing.Size(370, 82);
			this.ResumeLayout(false);
		}

		#endregion

		#endregion

		/// <summary>
		/// Passes the control itself, while InitializeFromParameter passes servo4RichTextBox. The
		/// Text override forwards to that same box.
		/// </summary>
		private void textToDisplayAttributeValue_ValueChanged(object sender, IAttribute attribute)
		{
			ChangeText(this, attribute.AsDisplayedValue());
		}

		#endregion
	}
}
