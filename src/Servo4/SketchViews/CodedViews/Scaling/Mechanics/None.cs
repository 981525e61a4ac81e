/*
 * Mechanics panel built on MechanicsBase that shows a caption label, a hidden-text MyNameSpace
 * label and a grid of six editable fields, each bound to a device parameter by path. BuildLayout
 * and Dispose defer to the base class.
 */
#region Using directives

using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using KernelInterfaces;

#endregion

namespace Servo4.SketchViews.CodedViews.Scaling.Mechanics
{
    public class None : MechanicsBase
    {
        #region Private Members

        private IContainer components;
        private Servo4GraphicControls.Labels.LabelControl labelControl7;
        /// <summary>
        /// Rows 0 to 8 form three groups of three. Column 1 holds two edit controls per group with
        /// a black label between them at rows 1, 4 and 7. Column 0 holds one caption per group at
        /// rows 0, 3 and 6, each spanning three rows.
        /// </summary>
        private TableLayoutPanel tableLayoutPanel2;
        /// <summary>
        /// Each edit binds Value to a NUM or DENOM parameter path, shows its unit and is editable.
        /// SendValueToDevice is false.
        /// </summary>
        private Servo4GraphicControls.Edit.SimpleEditControl simpleEditControl1;
        private Servo4GraphicControls.Edit.SimpleEditControl simpleEditControl2;
        private Servo4GraphicControls.Edit.SimpleEditControl simpleEditControl3;
        private Servo4GraphicControls.Edit.SimpleEditControl simpleEditControl4;
        private Servo4GraphicControls.Edit.SimpleEditControl simpleEditControl5;
        private Servo4GraphicControls.Edit.SimpleEditControl simpleEditControl6;
        private Label label2;
        private Label label3;
        private Label label1;
        private Servo4GraphicControls.Labels.LabelControl labelControl8;
        private Servo4GraphicControls.Labels.LabelControl labelControl9;
        private Servo4GraphicControls.Labels.LabelControl labelControl10;
        private Label MyNameSpace;


        #endregion

        public None()
        {
            InitializeComponent();
        }

        /// <summary>
        /// BuildLayout
        /// </summary>
        public override void BuildLayout(string context)
        {
            // Adds nothing of its own; context goes straight to MechanicsBase.
            base.BuildLayout(context);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(None));
            this.labelControl7 = new Servo4GraphicControls.Labels.LabelControl();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.simpleEditControl1 = new Servo4GraphicControls.Edit.SimpleEditControl();
            this.simpleEditControl2 = new Servo4GraphicControls.Edit.SimpleEditControl();
            this.simpleEditControl3 = new Servo4GraphicControls.Edit.SimpleEditControl();
            this.simpleEditControl4 = new Servo4GraphicControls.Edit.SimpleEditControl();
            this.simpleEditControl5 = new Servo4GraphicControls.Edit.SimpleEditControl();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.labelControl8 = new Servo4GraphicControls.Labels.LabelControl();
            this.labelControl9 = new Servo4GraphicControls.Labels.LabelControl();
            this.labelControl10 = new Servo4GraphicControls.Labels.LabelControl();
            this.simpleEditControl6 = new Servo4GraphicControls.Edit.SimpleEditControl();
            this.MyNameSpace = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelControl7
            // 
            this.labelControl7.AttributeId = "area1Value";
            resources.ApplyResources(this.labelControl7, "labelControl7");
            this.labelControl7.Name = "labelControl7";
            this.labelControl7.ParameterFullPath = "";
            this.labelControl7.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.labelControl7.TextPosition = System.Windows.Forms.AnchorStyles.None;
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this.simpleEditControl1, 1, 0);
            this.tableLayoutPanel2.Controls.Add(this.simpleEditControl2, 1, 2);
            this.tableLayoutPanel2.Controls.Add(this.simpleEditControl3, 1, 3);
            this.tableLayoutPanel2.Controls.Add(this.simpleEditControl4, 1, 5);
            this.tableLayoutPanel2.Controls.Add(this.simpleEditControl5, 1, 6);
            this.tableLayoutPanel2.Controls.Add(this.label2, 1, 4);
            this.tableLayoutPanel2.Controls.Add(this.label3, 1, 7);
            this.tableLayoutPanel2.Controls.Add(this.label1, 1, 1);
            this.tableLayoutPanel2.Controls.Add(this.labelControl8, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.labelControl9, 0, 3);
            this.tableLayoutPanel2.Controls.Add(this.labelControl10, 0, 6);
            this.tableLayoutPanel2.Controls.Add(this.simpleEditControl6, 1, 8);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // simpleEditControl1
            // 
            resources.ApplyResources(this.simpleEditControl1, "simpleEditControl1");
            this.simpleEditControl1.AttributeId = "Value";
            this.simpleEditControl1.EditBackColor = System.Drawing.SystemColors.Window;
            this.simpleEditControl1.Name = "simpleEditControl1";
            this.simpleEditControl1.ParameterFullPath = "MDL#DeviceParameters|CFG#Main|CFG#EEPROM|PRM#ID_MOTION_NORMPOSNUM";
            this.simpleEditControl1.ReadOnly = false;
            this.simpleEditControl1.SendValueToDevice = false;
            this.simpleEditControl1.UnitAttributeId = "UnitLabel";
            this.simpleEditControl1.UnitDisplayed = true;
            // 
            // simpleEditControl2
            // 
            resources.ApplyResources(this.simpleEditControl2, "simpleEditControl2");
            this.simpleEditControl2.AttributeId = "Value";
            this.simpleEditControl2.EditBackColor = System.Drawing.SystemColors.Window;
            this.simpleEditControl2.Name = "simpleEditControl2";
            this.simpleEditControl2.ParameterFullPath = "MDL#DeviceParameters|CFG#Main|CFG#EEPROM|PRM#ID_MOTION_NORMPOSDENOM";
            this.simpleEditControl2.ReadOnly = false;
            this.simpleEditControl2.SendValueToDevice = false;
            this.simpleEditControl2.UnitAttributeId = "UnitLabel";
            this.simpleEditControl2.UnitDisplayed = true;
            // 
            // simpleEditControl3
            // 
            resources.ApplyResources(this.simpleEditControl3, "simpleEditControl3");
            this.simpleEditControl3.AttributeId = "Value";
            this.simpleEditControl3.EditBackColor = System.Drawing.SystemColors.Window;
            this.simpleEditControl3.Name = "simpleEditControl3";
            this.simpleEditControl3.ParameterFullPath = "MDL#DeviceParameters|CFG#Main|CFG#EEPROM|PRM#ID_MOTION_SCALSPEEDNUM";
            this.simpleEditControl3.ReadOnly = false;
            this.simpleEditControl3.SendValueToDevice = false;
            this.simpleEditControl3.UnitAttributeId = "UnitLabel";
            this.simpleEditControl3.UnitDisplayed = true;
            // 
            // simpleEditControl4
            // 
            resources.ApplyResources(this.simpleEditControl4, "simpleEditControl4");
            this.simpleEditControl4.AttributeId = "Value";
            this.simpleEditControl4.EditBackColor = System.Drawing.SystemColors.Window;
            this.simpleEditControl4.Name = "simpleEditControl4";
            this.simpleEditControl4.ParameterFullPath = "MDL#DeviceParameters|CFG#Main|CFG#EEPROM|PRM#ID_MOTION_SCALSPEEDDENOM";
            this.simpleEditControl4.ReadOnly = false;
            this.simpleEditControl4.SendValueToDevice = false;
            this.simpleEditControl4.UnitAttributeId = "UnitLabel";
            this.simpleEditControl4.UnitDisplayed = true;
            // 
            // simpleEditControl5
            // 
            resources.ApplyResources(this.simpleEditControl5, "simpleEditControl5");
            this.simpleEditControl5.AttributeId = "Value";
            this.simpleEditControl5.EditBackColor = System.Drawing.SystemColors.Window;
            this.simpleEditControl5.Name = "simpleEditControl5";
            this.simpleEditControl5.ParameterFullPath = "MDL#DeviceParameters|CFG#Main|CFG#EEPROM|PRM#ID_MOTION_SCALRAMPNUM";
            this.simpleEditControl5.ReadOnly = false;
            this.simpleEditControl5.SendValueToDevice = false;
            this.simpleEditControl5.UnitAttributeId = "UnitLabel";
            this.simpleEditControl5.UnitDisplayed = true;
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.BackColor = System.Drawing.Color.Black;
            this.label2.Name = "label2";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.BackColor = System.Drawing.Color.Black;
            this.label3.Name = "label3";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.BackColor = System.Drawing.Color.Black;
            this.label1.Name = "label1";
            // 
            // labelControl8
            // 
            this.labelControl8.AttributeId = "area1Value";
            resources.ApplyResources(this.labelControl8, "labelControl8");
            this.labelControl8.Name = "labelControl8";
            this.labelControl8.ParameterFullPath = "";
            this.tableLayoutPanel2.SetRowSpan(this.labelControl8, 3);
            this.labelControl8.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.labelControl8.TextPosition = System.Windows.Forms.AnchorStyles.Left;
            // 
            // labelControl9
            // 
            this.labelControl9.AttributeId = "area1Value";
            resources.ApplyResources(this.labelControl9, "labelControl9");
            this.labelControl9.Name = "labelControl9";
            this.labelControl9.ParameterFullPath = "";
            this.tableLayoutPanel2.SetRowSpan(this.labelControl9, 3);
            this.labelControl9.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.labelControl9.TextPosition = System.Windows.Forms.AnchorStyles.Left;
            // 
            // labelControl10
            // 
            this.labelControl10.AttributeId = "area1Value";
            resources.ApplyResources(this.labelControl10, "labelControl10");
            this.labelControl10.Name = "labelControl10";
            this.labelControl10.ParameterFullPath = "";
            this.tableLayoutPanel2.SetRowSpan(this.labelControl10, 3);
            this.labelControl10.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.labelControl10.TextPosition = System.Windows.Forms.AnchorStyles.Left;
            // 
            // simpleEditControl6
            // 
            resources.ApplyResources(this.simpleEditControl6, "simpleEditControl6");
            this.simpleEditControl6.AttributeId = "Value";
            this.simpleEditControl6.EditBackColor = System.Drawing.SystemColors.Window;
            this.simpleEditControl6.Name = "simpleEditControl6";
            this.simpleEditControl6.ParameterFullPath = "MDL#DeviceParameters|CFG#Main|CFG#EEPROM|PRM#ID_MOTION_SCALRAMPDENOM";
            this.simpleEditControl6.ReadOnly = false;
            this.simpleEditControl6.SendValueToDevice = false;
            this.simpleEditControl6.UnitAttributeId = "UnitLabel";
            this.simpleEditControl6.UnitDisplayed = true;
            // 
            // MyNameSpace
            // 
            resources.ApplyResources(this.MyNameSpace, "MyNameSpace");
            this.MyNameSpace.Name = "MyNameSpace";
            this.MyNameSpace.Tag = "";
            // 
            // None
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.MyNameSpace);
            this.Controls.Add(this.tableLayoutPanel2);
            this.Controls.Add(this.labelControl7);
            this.Name = "None";
            this.PSBackColor.AttributeName = "";
            this.PSBackColor.AttributeType = "";
            this.PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
            this.PSVisible.AttributeName = "";
            this.PSVisible.AttributeType = "";
            this.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
            this.PSWidgetIdentifer.AttributeName = "";
            this.PSWidgetIdentifer.AttributeType = "";
            this.PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
            this.Controls.SetChildIndex(this.groupBox1, 0);
            this.Controls.SetChildIndex(this.labelControl7, 0);
            this.Controls.SetChildIndex(this.tableLayoutPanel2, 0);
            this.Controls.SetChildIndex(this.MyNameSpace, 0);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
