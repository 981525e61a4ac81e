/*
 * Mechanics panel built on MechanicsBase that shows one centered label, taking its text and
 * placement from the BeltPulley resources. The constructor runs InitializeComponent, which also
 * lays out the inherited groupBox1 and puts it at the front of the z-order, above the label.
 */
#region Using directives

using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

#endregion

namespace Servo4.SketchViews.CodedViews.Scaling.Mechanics
{
    public class BeltPulley : MechanicsBase
    {
        #region Private Members

        private IContainer components;
        /// <summary>
        /// The resource key and the Name both use the spelling BeltPullyLabel, so renaming the
        /// field means renaming the resource entries too.
        /// </summary>
        private Servo4GraphicControls.Labels.LabelControl BeltPullyLabel;

        #endregion

        public BeltPulley()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The container is released only when disposing is true and it exists; the base
            // Dispose always runs afterward.
            if (disposing && (components != null))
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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(BeltPulley));
            this.BeltPullyLabel = new Servo4GraphicControls.Labels.LabelControl();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // BeltPullyLabel
            // 
            this.BeltPullyLabel.AttributeId = "area1Value";
            resources.ApplyResources(this.BeltPullyLabel, "BeltPullyLabel");
            this.BeltPullyLabel.Name = "BeltPullyLabel";
            this.BeltPullyLabel.ParameterFullPath = "";
            this.BeltPullyLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.BeltPullyLabel.TextPosition = System.Windows.Forms.AnchorStyles.None;
            // 
            // BeltPulley
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.BeltPullyLabel);
            this.Name = "BeltPulley";
            this.PSBackColor.AttributeName = "";
            this.PSBackColor.AttributeType = "";
            this.PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
            this.PSVisible.AttributeName = "";
            this.PSVisible.AttributeType = "";
            this.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
            this.PSWidgetIdentifer.AttributeName = "";
            this.PSWidgetIdentifer.AttributeType = "";
            this.PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
            this.Controls.SetChildIndex(this.BeltPullyLabel, 0);
            this.Controls.SetChildIndex(this.groupBox1, 0);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
