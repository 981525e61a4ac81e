namespace GUIDeviceLibrary.SafetyPopup {
    partial class SafetyPopupControl {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }       

        #region InitializeComponent
        /// <summary>
        /// InitializeComponent
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SafetyPopupControl));
            this.buttonCancel = new System.Windows.Forms.Button();
            this.labelUserAction = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.pictureBoxExclam = new System.Windows.Forms.PictureBox();
            this.labelTitle = new System.Windows.Forms.Label();
            this.labelHazard = new System.Windows.Forms.Label();
            this.richTextBoxConsequence = new System.Windows.Forms.Label();
            this.richTextBoxAvoidance = new System.Windows.Forms.Label();
            this.buttonOk = new System.Windows.Forms.Button();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxExclam)).BeginInit();
            this.SuspendLayout();
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // labelUserAction
            // 
            resources.ApplyResources(this.labelUserAction, "labelAltF");
            this.labelUserAction.Name = "labelAltF";
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.BackColor = System.Drawing.Color.Red;
            this.panel1.Controls.Add(this.pictureBoxExclam);
            this.panel1.Controls.Add(this.labelTitle);
            this.panel1.Name = "panel1";
            // 
            // pictureBoxExclam
            // 
            this.pictureBoxExclam.Image = global::GUIDeviceLibrary.Properties.Resources.ExclamWhite;
            this.pictureBoxExclam.InitialImage = null;
            resources.ApplyResources(this.pictureBoxExclam, "pictureBoxExclam");
            this.pictureBoxExclam.Name = "pictureBoxExclam";
            this.pictureBoxExclam.TabStop = false;
            // 
            // labelTitle
            // 
            resources.ApplyResources(this.labelTitle, "labelTitle");
            this.labelTitle.ForeColor = System.Drawing.Color.White;
            this.labelTitle.Name = "labelTitle";
            // 
            // labelHazard
            // 
            resources.ApplyResources(this.labelHazard, "labelHazard");
            this.labelHazard.Name = "labelHazard";
            // 
            // richTextBoxConsequence
            // 
            resources.ApplyResources(this.richTextBoxConsequence, "richTextBoxConsequence");
            this.richTextBoxConsequence.BackColor = System.Drawing.Color.White;
            this.richTextBoxConsequence.Name = "richTextBoxConsequence";
            // 
            // richTextBoxAvoidance
            // 
            resources.ApplyResources(this.richTextBoxAvoidance, "richTextBoxAvoidance");
            this.richTextBoxAvoidance.BackColor = System.Drawing.Color.White;
            this.richTextBoxAvoidance.Name = "richTextBoxAvoidance";
            // 
            // buttonOk
            // 
            resources.ApplyResources(this.buttonOk, "buttonOk");
            this.buttonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.UseVisualStyleBackColor = true;
            // 
            // SafetyPopupControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.richTextBoxAvoidance);
            this.Controls.Add(this.richTextBoxConsequence);
            this.Controls.Add(this.labelHazard);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.labelUserAction);
            this.Controls.Add(this.buttonCancel);
            this.Name = "SafetyPopupControl";
            this.PSBackColor.AttributeName = "";
            this.PSBackColor.AttributeType = "";
            this.PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.UNKNOWN;
            this.PSVisible.AttributeName = "";
            this.PSVisible.AttributeType = "";
            this.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.UNKNOWN;
            this.PSWidgetIdentifer.AttributeName = "";
            this.PSWidgetIdentifer.AttributeType = "";
            this.PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.UNKNOWN;
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxExclam)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        public System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Label labelUserAction;
        private System.Windows.Forms.Panel panel1;
        public System.Windows.Forms.Button buttonOk;
        private System.Windows.Forms.PictureBox pictureBoxExclam;
        private System.Windows.Forms.Label labelTitle;
        private System.Windows.Forms.Label labelHazard;
        private System.Windows.Forms.Label richTextBoxConsequence;
        private System.Windows.Forms.Label richTextBoxAvoidance;
    }
}
