/*
 * Read-only row that shows a parameter's short label, a separator and its value side by side.
 * InitializeFromParameter reads the value attribute from the parameter and the label attribute
 * from that attribute's parent, writes both texts and subscribes to their changes. Because the
 * labels size themselves, the label's resize handler shifts the separator and the value to the
 * right of it. Destroy removes both subscriptions.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;
using Servo4GraphicControls.Base;

namespace Servo4GraphicControls.Labels
{
    /// <summary>
    /// label object to be displayed within value table of a parameter view
    /// this control display as follow: [paramShortLabel] = [paramValue]
    /// label / separator / value must be aligned horizontally
    /// </summary>
    public class ReadOnlyDisplayControl : CommandControl
    {
        #region Fields
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label labelLabel;
        private System.Windows.Forms.Label equalLabel;
        private System.Windows.Forms.Label valueLabel;
        #endregion Fields

        #region Constructors

        public ReadOnlyDisplayControl()
        {
            InitializeComponent();
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Default id of the label attribute, which is read from the value attribute's parent
        /// parameter.
        /// </summary>
        private string labelAttributeId = "ShortLabel";

        public string LabelAttributeId
        {
            get { return labelAttributeId; }
            set { labelAttributeId = value; }
        }

        public string Separator
        {
            get { return equalLabel.Text; }
            set { equalLabel.Text = value; }
        }

        /// <summary>
        /// Held so that Destroy can unsubscribe from it.
        /// </summary>
        private ParametersManager.Valorizations.Attributes.IExtendedAttribute shortLabelAttribute;
        private string valueAttributeId = "Value";

        public string ValueAttributeId
        {
            get { return valueAttributeId; }
            set { valueAttributeId = value; }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Both subscriptions are removed only when a value attribute was bound.
        /// </summary>
        public override void Destroy()
        {
            if (valueAttribute != null)
            {
                valueAttribute.ValueChanged -= new IAttributeValueChangedHandler(valueAttribute_ValueChanged);
                shortLabelAttribute.ValueChanged -= new IAttributeValueChangedHandler(shortLabelAttribute_ValueChanged);
                valueAttribute = null;
                shortLabelAttribute = null;
            }
            base.Destroy();
        }

        public override void InitializeFromParameter(IParameter parameterToDisplay)
        {
            base.InitializeFromParameter(parameterToDisplay);
            // If the parameter has no attribute with this id, the labels keep their designer texts
            // and nothing is subscribed.
            valueAttribute = parameterToDisplay.GetAttribute(valueAttributeId);
            if (valueAttribute != null)
            {
                // The first value text comes from AsDisplayedValue, while later updates come from
                // GetDisplayModeValue with invariant culture.
                ChangeText(valueLabel, valueAttribute.AsDisplayedValue());
                valueAttribute.ValueChanged += new IAttributeValueChangedHandler(valueAttribute_ValueChanged);

                // A direct cast, so the parent must be an IParameter, and it must have the label
                // attribute because the result is used without a null check.
                IParameter parent = (IParameter)valueAttribute.Parent;
                shortLabelAttribute = parent.GetAttribute(labelAttributeId);
                ChangeText(labelLabel, shortLabelAttribute.AsDisplayedValue());
                shortLabelAttribute.ValueChanged += new IAttributeValueChangedHandler(shortLabelAttribute_ValueChanged);

            }
        }

        /// <summary>
        /// The labels use AutoSize, so a text change resizes labelLabel; the other two are then
        /// placed end to end after it.
        /// </summary>
        private void labelLabel_Resize(object sender, EventArgs e)
        {
            // For example, a label width of 50 puts the separator at x=50, and a separator 13 wide
            // puts the value at x=63.
            equalLabel.Location = new Point(labelLabel.Width, 0);
            valueLabel.Location = new Point(equalLabel.Location.X + equalLabel.Width, 0);
        }

        /// <summary>
        /// This only updates the text; placing the other labels is left to the Resize event that
        /// the new width raises.
        /// </summary>
        private void shortLabelAttribute_ValueChanged(object sender, ParametersManager.Valorizations.Attributes.IAttribute attribute)
        {
            ChangeText(labelLabel, attribute.AsDisplayedValue());
        }

        private void valueAttribute_ValueChanged(object sender, ParametersManager.Valorizations.Attributes.IAttribute attribute)
        {
            // Formats the bound valueAttribute field rather than the attribute passed in by the
            // event.
            string displayedValue = Servo4utils.ParametersUtils.GetDisplayModeValue(valueAttribute, System.Globalization.CultureInfo.InvariantCulture);
            ChangeText(valueLabel, displayedValue);
        }

        #endregion Methods

        #region Component Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelLabel = new System.Windows.Forms.Label();
            this.equalLabel = new System.Windows.Forms.Label();
            this.valueLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // labelLabel
            // 
            this.labelLabel.AutoSize = true;
            this.labelLabel.Location = new System.Drawing.Point(0, 0);
            this.labelLabel.Margin = new System.Windows.Forms.Padding(1, 0, 1, 0);
            this.labelLabel.Name = "labelLabel";
            this.labelLabel.Size = new System.Drawing.Size(29, 13);
            this.labelLabel.TabIndex = 0;
            this.labelLabel.Text = "label";
            this.labelLabel.Resize += new System.EventHandler(this.labelLabel_Resize);
            // 
            // equalLabel
            // 
            this.equalLabel.AutoSize = true;
            this.equalLabel.Location = new System.Drawing.Point(29, 0);
            this.equalLabel.Margin = new System.Windows.Forms.Padding(1, 0, 1, 0);
            this.equalLabel.Name = "equalLabel";
            this.equalLabel.Size = new System.Drawing.Size(13, 13);
            this.equalLabel.TabIndex = 1;
            this.equalLabel.Text = "=";
            // 
            // valueLabel
            // 
            this.valueLabel.AutoSize = true;
            this.valueLabel.Location = new System.Drawing.Point(48, 0);
            this.valueLabel.Margin = new System.Windows.Forms.Padding(1, 0, 1, 0);
            this.valueLabel.Name = "valueLabel";
            this.valueLabel.Size = new System.Drawing.Size(33, 13);
            this.valueLabel.TabIndex = 2;
            this.valueLabel.Text = "value";
            // 
            // ReadOnlyDisplayControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.valueLabel);
            this.Controls.Add(this.equalLabel);
            this.Controls.Add(this.labelLabel);
            this.Name = "ReadOnlyDisplayControl";
            this.Size = new System.Drawing.Size(82, 13);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion Component Designer generated code
    }
}
