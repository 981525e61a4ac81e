/*
 * Lays out a single GroupBox that fills the zone. Its "ATB#Title" tag makes BaseZone bind its
 * caption to the configuration's Title attribute, and "Zone title" shows until that binding runs.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Servo4.Zones
{
    partial class CommandZone : BaseZone
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Public, and it is the zone's only child control, so content can be added to this group
        /// box.
        /// </summary>
        public System.Windows.Forms.GroupBox mainArea;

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
            this.mainArea = new System.Windows.Forms.GroupBox();
            this.SuspendLayout();
            // 
            // mainArea
            // 
            this.mainArea.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mainArea.Location = new System.Drawing.Point(0, 0);
            this.mainArea.Name = "mainArea";
            this.mainArea.Size = new System.Drawing.Size(371, 317);
            this.mainArea.TabIndex = 0;
            this.mainArea.TabStop = false;
            this.mainArea.Tag = "ATB#Title";
            this.mainArea.Text = "Zone title";
            // 
            // CommandZone
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.mainArea);
            this.Name = "CommandZone";
            this.PSBackColor.AttributeName = "";
            this.PSBackColor.AttributeType = "";
            this.PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.SET;
            this.PSVisible.AttributeName = "";
            this.PSVisible.AttributeType = "";
            this.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.SET;
            this.PSWidgetIdentifer.AttributeName = "";
            this.PSWidgetIdentifer.AttributeType = "";
            this.PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.SET;
            this.ResumeLayout(false);

        }

        #endregion
    }
}
