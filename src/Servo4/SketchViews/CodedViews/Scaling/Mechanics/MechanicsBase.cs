using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ParametersManager.Valorizations.Attributes;
using Servo4GraphicControls;

namespace Servo4.SketchViews.CodedViews.Scaling.Mechanics
{
    /// <summary>
    /// Base of the mechanics panels that ScalingMainSketch shows for the selected mechanics. It
    /// receives the scaling attributes of the main sketch through the "SCALING_ATTRIBUTES"
    /// property and holds the group box with the apply button, which calls ApplyScaling.
    /// </summary>
    public class MechanicsBase : GenericSketchViewPanel
    {
        public const string ScalingAttributesProperty = "SCALING_ATTRIBUTES";

        protected GroupBox groupBox1;
        private Button applyButton;

        /// <summary>
        /// Scaling attributes of the drive, keyed by their path; empty until the main sketch
        /// hands them over.
        /// </summary>
        protected IDictionary<string, IAttribute> scalingAttributes = new Dictionary<string, IAttribute>();

        public MechanicsBase()
        {
            groupBox1 = new GroupBox();
            applyButton = new Button();
            groupBox1.SuspendLayout();
            SuspendLayout();
            applyButton.Text = "Apply";
            applyButton.Dock = DockStyle.Right;
            applyButton.Click += applyButton_Click;
            groupBox1.Controls.Add(applyButton);
            groupBox1.Dock = DockStyle.Bottom;
            groupBox1.Height = 48;
            groupBox1.Name = "groupBox1";
            Controls.Add(groupBox1);
            groupBox1.ResumeLayout(false);
            ResumeLayout(false);
        }

        public override void SetPropertyValue(string propertyName, object propertyValue)
        {
            base.SetPropertyValue(propertyName, propertyValue);
            if (propertyName == ScalingAttributesProperty && propertyValue is IDictionary<string, IAttribute>)
            {
                scalingAttributes = (IDictionary<string, IAttribute>)propertyValue;
            }
        }

        /// <summary>
        /// Sets the scaling attributes from the mechanics inputs; the panels whose inputs are
        /// bound straight to the scaling parameters have nothing more to do.
        /// </summary>
        protected virtual void ApplyScaling()
        {
        }

        private void applyButton_Click(object sender, EventArgs e)
        {
            ApplyScaling();
        }
    }
}
