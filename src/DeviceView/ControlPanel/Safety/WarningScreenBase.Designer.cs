using System.ComponentModel;
using DeviceView.ControlPanel.Properties;
using static GUILibraryInterfaces.Common.PropertyModel;
using GUILibraryInterfaces.DialogBox;

namespace DeviceView.ControlPanel.Safety
{
    partial class WarningScreenBase
    {
        /// <summary> 
        /// Variable nécessaire au concepteur.
        /// </summary>
        private IContainer components;

        protected System.Windows.Forms.Label warningTextRichTextBox;
        private System.Windows.Forms.PictureBox pictureBox1;

        /// <summary> 
        /// Nettoyage des ressources utilisées.
        /// </summary>
        /// <param name="disposing">true si les ressources managées doivent être supprimées ; sinon, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Code généré par le Concepteur de composants

        /// <summary> 
        /// Méthode requise pour la prise en charge du concepteur - ne modifiez pas 
        /// le contenu de cette méthode avec l'éditeur de code.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof (WarningScreenBase));
            this.warningTextRichTextBox = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize) (this.pictureBox1)).BeginInit();
            this.SuspendLayout();
      // 
      // warningTextRichTextBox
      // 
            resources.ApplyResources(this.warningTextRichTextBox, "warningTextRichTextBox");
            this.warningTextRichTextBox.BackColor = System.Drawing.SystemColors.Control;
            this.warningTextRichTextBox.Name = "warningTextRichTextBox";
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackgroundImage = Resources.Information;
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // WarningScreenBase
            // 
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.warningTextRichTextBox);
            this.Name = "WarningScreenBase";
            this.PSBackColor.AttributeName = Resources.String1;
            this.PSBackColor.AttributeType = Resources.String1;
            this.PSBackColor.Operation = OperationValue.None;
            this.PSVisible.AttributeName = Resources.String1;
            this.PSVisible.AttributeType = Resources.String1;
            this.PSVisible.Operation = OperationValue.None;
            this.PSWidgetIdentifer.AttributeName = Resources.String1;
            this.PSWidgetIdentifer.AttributeType = Resources.String1;
            this.PSWidgetIdentifer.Operation = OperationValue.None;
            resources.ApplyResources(this, "$this");
            this.Controls.SetChildIndex(this.warningTextRichTextBox, 0);
            this.Controls.SetChildIndex(this.pictureBox1, 0);
            ((System.ComponentModel.ISupportInitialize) (this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        /// <summary>
        /// Contient une explication empechant l'utilisateur d'acceder a des fonctionalites
        /// </summary>
        protected System.Windows.Forms.Label WarningTextRichTextBox
        {
            get { return this.warningTextRichTextBox; }
        }
    }
}
