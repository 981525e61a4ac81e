/*
 * Mechanics panel built on MechanicsBase that shows one centered label from the Gears resources
 * and overrides ApplyScaling. The constructor builds the controls, including layout of the
 * inherited groupBox1. ApplyScaling writes a fixed value into the first scaling attribute and
 * leaves any others unchanged.
 */
#region Using directives

using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using static GUILibraryInterfaces.Common.PropertyModel;

#endregion

namespace Servo4.SketchViews.CodedViews.Scaling.Mechanics
{
    public class Gears : MechanicsBase
    {
        #region Private Members

        private IContainer components;
        private Servo4GraphicControls.Labels.LabelControl GearsLabel;

        #endregion

        public Gears()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Applica lo scaling avvalorando gli attributi di scaling 
        /// </summary>
        protected override void ApplyScaling()
        {
            // An empty collection makes this a no-op. Otherwise only the first entry in
            // enumeration order gets ChangeFrom(this, 1000); a second or third attribute is never
            // touched here.
            if (scalingAttributes.Count > 0)
            {
                scalingAttributes.ElementAt(0).Value.ChangeFrom(this, 1000);
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The container is disposed only when disposing is true and it is not null; the base
            // cleanup always follows.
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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(Gears));
            this.GearsLabel = new Servo4GraphicControls.Labels.LabelControl();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // GearsLabel
            // 
            this.GearsLabel.AttributeId = "area1Value";
            resources.ApplyResources(this.GearsLabel, "GearsLabel");
            this.GearsLabel.Name = "GearsLabel";
            this.GearsLabel.ParameterFullPath = "";
            this.GearsLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.GearsLabel.TextPosition = System.Windows.Forms.AnchorStyles.None;
            // 
            // Gears
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.GearsLabel);
            this.Name = "Gears";
            this.PSBackColor.AttributeName = "";
            this.PSBackColor.AttributeType = "";
            this.PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
            this.PSVisible.AttributeName = "";
            this.PSVisible.AttributeType = "";
            this.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
            this.PSWidgetIdentifer.AttributeName = "";
            this.PSWidgetIdentifer.AttributeType = "";
            this.PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
            this.Controls.SetChildIndex(this.GearsLabel, 0);
            this.Controls.SetChildIndex(this.groupBox1, 0);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
