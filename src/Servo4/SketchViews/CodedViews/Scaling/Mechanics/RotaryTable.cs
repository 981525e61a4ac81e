/*
 * Builds a rotary table view on MechanicsBase from designer code, adding one label whose text and
 * bounds come from resources and which sits behind the inherited group box.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Syncfusion.Windows.Forms.Tools;

namespace Servo4.SketchViews.CodedViews.Scaling.Mechanics
{
    public class RotaryTable : MechanicsBase
    {
        public RotaryTable()
        {
            InitializeComponent();
        }

        #region Component Designer generated code
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Created in InitializeComponent with AttributeId "area1Value"; it stays in the Controls
        /// collection, so disposing the view disposes it too.
        /// </summary>
        private Servo4GraphicControls.Labels.LabelControl RotaryTableLabel;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The container is released only on explicit disposal, not from a finalizer.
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RotaryTable));
            this.RotaryTableLabel = new Servo4GraphicControls.Labels.LabelControl();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // RotaryTableLabel
            // 
            this.RotaryTableLabel.AttributeId = "area1Value";
            resources.ApplyResources(this.RotaryTableLabel, "RotaryTableLabel");
            this.RotaryTableLabel.Name = "RotaryTableLabel";
            this.RotaryTableLabel.ParameterFullPath = "";
            this.RotaryTableLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.RotaryTableLabel.TextPosition = System.Windows.Forms.AnchorStyles.None;
            // 
            // RotaryTable
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.RotaryTableLabel);
            this.Name = "RotaryTable";
            this.PSBackColor.AttributeName = "";
            this.PSBackColor.AttributeType = "";
            this.PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NONE;
            this.PSVisible.AttributeName = "";
            this.PSVisible.AttributeType = "";
            this.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NONE;
            this.PSWidgetIdentifer.AttributeName = "";
            this.PSWidgetIdentifer.AttributeType = "";
            this.PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NONE;
            this.Controls.SetChildIndex(this.RotaryTableLabel, 0);
            this.Controls.SetChildIndex(this.groupBox1, 0);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
