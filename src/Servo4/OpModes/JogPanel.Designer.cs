namespace Servo4.OpModes
{
    partial class JogPanel
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.controlsLayout = new System.Windows.Forms.TableLayoutPanel();
            this.stepInControl = new Servo4GraphicControls.Edit.EditControl();
            this.directionInvertCheckBox = new Servo4GraphicControls.Radio.CheckBoxControl();
            this.controlsLayout.SuspendLayout();
            this.SuspendLayout();
            // 
            // controlsLayout
            // 
            this.controlsLayout.ColumnCount = 1;
            this.controlsLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.controlsLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.controlsLayout.Controls.Add(this.stepInControl, 0, 1);
            this.controlsLayout.Controls.Add(this.directionInvertCheckBox, 0, 2);
            this.controlsLayout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.controlsLayout.Location = new System.Drawing.Point(0, 0);
            this.controlsLayout.Name = "controlsLayout";
            this.controlsLayout.RowCount = 3;
            this.controlsLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.controlsLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.controlsLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.controlsLayout.Size = new System.Drawing.Size(371, 317);
            this.controlsLayout.TabIndex = 1;
            // 
            // stepInControl
            // 
            this.stepInControl.LabelAttributeId = "LongLabel";
            this.stepInControl.Location = new System.Drawing.Point(3, 151);
            this.stepInControl.Name = "stepInControl";
            this.stepInControl.ReadOnly = false;
            this.stepInControl.Size = new System.Drawing.Size(365, 142);
            this.stepInControl.TabIndex = 0;
            this.stepInControl.Tag = "";
            this.stepInControl.UnitAttributeId = "UnitLabel";
            this.stepInControl.UsingColumn = false;
            this.stepInControl.ValueAttributeId = "Value";
            this.stepInControl.ValueChanged += new Servo4GraphicControls.Base.CommandControl.ValueChangedHandler(this.stepInControl_ValueChanged);
            // 
            // directionInvertCheckBox
            // 
            this.directionInvertCheckBox.AutoSize = true;
            this.directionInvertCheckBox.Checked = false;
            this.directionInvertCheckBox.CheckedValue = "Inverted";
            this.directionInvertCheckBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.directionInvertCheckBox.LabelAttributeId = "LongLabel";
            this.directionInvertCheckBox.Location = new System.Drawing.Point(3, 299);
            this.directionInvertCheckBox.Name = "directionInvertCheckBox";
            this.directionInvertCheckBox.ShowTitle = true;
            this.directionInvertCheckBox.Size = new System.Drawing.Size(365, 15);
            this.directionInvertCheckBox.TabIndex = 8;
            this.directionInvertCheckBox.TabStop = false;
            this.directionInvertCheckBox.Tag = "MDL#DeviceParameters|CFG#Main|CFG#CommandPanel|CFG#Zones|CFG#OpModeZone|CFG#OpModeJog|PRM#JogDirectionInvert";
            this.directionInvertCheckBox.UncheckedValue = "Not inverted";
            this.directionInvertCheckBox.ValueAttributeId = "Value";
            // 
            // JogPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.controlsLayout);
            this.Name = "JogPanel";
            this.PSBackColor.AttributeName = "";
            this.PSBackColor.AttributeType = "";
            this.PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
            this.PSVisible.AttributeName = "";
            this.PSVisible.AttributeType = "";
            this.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
            this.PSWidgetIdentifer.AttributeName = "";
            this.PSWidgetIdentifer.AttributeType = "";
            this.PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
            this.controlsLayout.ResumeLayout(false);
            this.controlsLayout.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel controlsLayout;
        private Servo4GraphicControls.Edit.EditControl stepInControl;
        private Servo4GraphicControls.Radio.CheckBoxControl directionInvertCheckBox;
    }
}
