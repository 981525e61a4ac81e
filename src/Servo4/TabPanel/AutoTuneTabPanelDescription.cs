/*
 * Shows four autotune choices (easy, comfort, machine cycle 1 and 2) as picture buttons with a
 * read-only description box beneath each. BuildLayout fills the descriptions from configuration
 * attributes and hides the two machine-cycle columns when the autotune loader reports them
 * unsupported. SetTextFromTag uses each box's Tag as the key of a child attribute in
 * opModeConfiguration. Clicking a button passes the matching AutotuneMethod to the loader's
 * SelectAutoTune.
 */
using ParametersManager.Valorizations.Attributes;
using System;
using System.Windows.Forms;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Configurations;

namespace Servo4.TabPanel 
{
    public class AutoTuneTabPanelDescription : AutoTuneTabSubPanel 
	{
		public AutoTuneTabPanelDescription() 
		{
			InitializeComponent();
		}

		/// <summary>
		/// Easy and comfort texts are set unconditionally; with no loader, the machine-cycle panels
		/// keep their designer visibility and placeholder text.
		/// </summary>
		public override void BuildLayout(string context)
		{
			base.BuildLayout(context);

			SetTextFromTag(easyDescription);
			SetTextFromTag(comfortDescription);

			if (autoTuneTabPanelLoader != null)
			{
				// Each support flag drives both the button panel and the description box of its
				// column, so they are shown or hidden together.
				var machineCycle1Supported = autoTuneTabPanelLoader.IsAutotuneMethodSupported(AutotuneMethod.autoMachineCycle1);
				var machineCycle2Supported = autoTuneTabPanelLoader.IsAutotuneMethodSupported(AutotuneMethod.autoMachineCycle2);

				machineCycle1Panel.Visible = machineCycle1Supported;
				machineCycle1Description.Visible = machineCycle1Supported;
				machineCycle2Panel.Visible = machineCycle2Supported;
				machineCycle2Description.Visible = machineCycle2Supported;

				// Text is resolved only for visible columns, so an unsupported method's attribute
				// is never looked up.
				if (machineCycle1Supported)
				{
					SetTextFromTag(machineCycle1Description);
				}

				if (machineCycle2Supported)
				{
					SetTextFromTag(machineCycle2Description);
				}
			}
		}
		
        /// <summary>
        /// The base initialization runs first, then each of the four picture buttons is registered
        /// with its own label key.
        /// </summary>
        public override void InitializeFromConf(IConfiguration opModeConf, ICommandPanel cmdPanel, Servo4CommandServices.ICommandManager cmdManager) 
        {
			base.InitializeFromConf(opModeConf, cmdPanel, cmdManager);

			RegisterButtonBitmapLink(easyPicture, "Label10");
			RegisterButtonBitmapLink(comfortPicture, "Label11");
			RegisterButtonBitmapLink(machineCycle1Picture, "Label12");
			RegisterButtonBitmapLink(machineCycle2Picture, "Label13");
		}

        protected override TableLayoutPanel GetPanelLayout()
        {
	        return controlsLayout;
        }
		
        /// <summary>
        /// Resolves the text through the Tag, e.g. easyDescription's Tag "ATB#Label0" names a
        /// configuration child whose displayed value replaces the text. A null configuration, an
        /// empty or non-string Tag, or a child that is not an IAttribute leaves the existing text
        /// unchanged.
        /// </summary>
        protected virtual void SetTextFromTag(Control control)
        {
			if (opModeConfiguration == null)
			{
				return;
			}

			var tag = control.Tag as string;

	        if (String.IsNullOrEmpty(tag))
	        {
		        return;
	        }

	        var attribute = opModeConfiguration.GetChild(tag) as IAttribute;

	        if (attribute == null)
	        {
		        return;
	        }

			ChangeText(control, attribute.AsDisplayedValue());
        }
		
		/// <summary>
		/// Each click handler maps its button to one AutotuneMethod value and passes it to the
		/// loader.
		/// </summary>
		private void comfortPicture_Click(object sender, EventArgs e)
		{
			autoTuneTabPanelLoader.SelectAutoTune(AutotuneMethod.comfort);
		}

		private void easyPicture_Click(object sender, EventArgs e)
		{
			autoTuneTabPanelLoader.SelectAutoTune(AutotuneMethod.easy);
		}

		private void machineCycle1Picture_Click(object sender, EventArgs e)
		{
			autoTuneTabPanelLoader.SelectAutoTune(AutotuneMethod.autoMachineCycle1);
		}

		private void machineCycle2Picture_Click(object sender, EventArgs e)
		{
			autoTuneTabPanelLoader.SelectAutoTune(AutotuneMethod.autoMachineCycle2);
		}

		#region Code généré par le Concepteur de composants

		/// <summary> 
		/// Variable nécessaire au concepteur.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary> 
		/// Nettoyage des ressources utilisées.
		/// </summary>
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
			this.controlsLayout = new System.Windows.Forms.TableLayoutPanel();
			this.machineCycle2Panel = new System.Windows.Forms.Panel();
			this.machineCycle2Picture = new Syncfusion.Windows.Forms.ButtonAdv();
			this.easyPanel = new System.Windows.Forms.Panel();
			this.easyPicture = new Syncfusion.Windows.Forms.ButtonAdv();
			this.comfortPanel = new System.Windows.Forms.Panel();
			this.comfortPicture = new Syncfusion.Windows.Forms.ButtonAdv();
			this.machineCycle1Panel = new System.Windows.Forms.Panel();
			this.machineCycle1Picture = new Syncfusion.Windows.Forms.ButtonAdv();
			this.easyDescription = new System.Windows.Forms.RichTextBox();
			this.comfortDescription = new System.Windows.Forms.RichTextBox();
			this.machineCycle1Description = new System.Windows.Forms.RichTextBox();
			this.machineCycle2Description = new System.Windows.Forms.RichTextBox();
			this.controlsLayout.SuspendLayout();
			this.machineCycle2Panel.SuspendLayout();
			this.easyPanel.SuspendLayout();
			this.comfortPanel.SuspendLayout();
			this.machineCycle1Panel.SuspendLayout();
			this.SuspendLayout();
			// 
			// controlsLayout
			// 
			this.controlsLayout.ColumnCount = 6;
			this.controlsLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 160F));
			this.controlsLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 215F));
			this.controlsLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 215F));
			this.controlsLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 215F));
			this.controlsLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 215F));
			this.controlsLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.controlsLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.controlsLayout.Controls.Add(this.easyPanel, 1, 0);
			this.controlsLayout.Controls.Add(this.comfortPanel, 2, 0);
			this.controlsLayout.Controls.Add(this.machineCycle1Panel, 3, 0);
			this.controlsLayout.Controls.Add(this.machineCycle2Panel, 4, 0);
			this.controlsLayout.Controls.Add(this.easyDescription, 1, 1);
			this.controlsLayout.Controls.Add(this.comfortDescription, 2, 1);
			this.controlsLayout.Controls.Add(this.machineCycle1Description, 3, 1);
			this.controlsLayout.Controls.Add(this.machineCycle2Description, 4, 1);
			this.controlsLayout.Dock = System.Windows.Forms.DockStyle.Fill;
			this.controlsLayout.Location = new System.Drawing.Point(0, 0);
			this.controlsLayout.Name = "controlsLayout";
			this.controlsLayout.RowCount = 3;
			this.controlsLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 270F));
			this.controlsLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 150F));
			this.controlsLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.controlsLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.controlsLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.controlsLayout.Size = new System.Drawing.Size(1044, 558);
			this.controlsLayout.TabIndex = 0;
			// 
			// machineCycle2Panel
			// 
			this.machineCycle2Panel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(66)))), ((int)(((byte)(180)))), ((int)(((byte)(230)))));
			this.machineCycle2Panel.Controls.Add(this.machineCycle2Picture);
			this.machineCycle2Panel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.machineCycle2Panel.Location = new System.Drawing.Point(813, 8);
			this.machineCycle2Panel.Margin = new System.Windows.Forms.Padding(8);
			this.machineCycle2Panel.Name = "machineCycle2Panel";
			this.machineCycle2Panel.Size = new System.Drawing.Size(199, 254);
			this.machineCycle2Panel.TabIndex = 0;
			// 
			// machineCycle2Picture
			// 
			this.machineCycle2Picture.Appearance = Syncfusion.Windows.Forms.ButtonAppearance.Metro;
			this.machineCycle2Picture.BackColor = System.Drawing.SystemColors.ButtonFace;
			this.machineCycle2Picture.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
			this.machineCycle2Picture.BorderStyleAdv = Syncfusion.Windows.Forms.ButtonAdvBorderStyle.None;
			this.machineCycle2Picture.Location = new System.Drawing.Point(5, 5);
			this.machineCycle2Picture.Margin = new System.Windows.Forms.Padding(8);
			this.machineCycle2Picture.Name = "machineCycle2Picture";
			this.machineCycle2Picture.Size = new System.Drawing.Size(189, 244);
			this.machineCycle2Picture.TabIndex = 0;
			this.machineCycle2Picture.UseVisualStyle = false;
			this.machineCycle2Picture.Click += new System.EventHandler(this.machineCycle2Picture_Click);
			// 
			// easyPanel
			// 
			this.easyPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(224)))), ((int)(((byte)(0)))));
			this.easyPanel.Controls.Add(this.easyPicture);
			this.easyPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.easyPanel.Location = new System.Drawing.Point(168, 8);
			this.easyPanel.Margin = new System.Windows.Forms.Padding(8);
			this.easyPanel.Name = "easyPanel";
			this.easyPanel.Size = new System.Drawing.Size(199, 254);
			this.easyPanel.TabIndex = 3;
			// 
			// easyPicture
			// 
			this.easyPicture.Appearance = Syncfusion.Windows.Forms.ButtonAppearance.Metro;
			this.easyPicture.BackColor = System.Drawing.SystemColors.ButtonFace;
			this.easyPicture.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
			this.easyPicture.BorderStyleAdv = Syncfusion.Windows.Forms.ButtonAdvBorderStyle.None;
			this.easyPicture.Location = new System.Drawing.Point(5, 5);
			this.easyPicture.Margin = new System.Windows.Forms.Padding(8);
			this.easyPicture.Name = "easyPicture";
			this.easyPicture.Size = new System.Drawing.Size(189, 244);
			this.easyPicture.TabIndex = 0;
			this.easyPicture.UseVisualStyle = false;
			this.easyPicture.Click += new System.EventHandler(this.easyPicture_Click);
			// 
			// comfortPanel
			// 
			this.comfortPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(128)))), ((int)(((byte)(0)))));
			this.comfortPanel.Controls.Add(this.comfortPicture);
			this.comfortPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.comfortPanel.Location = new System.Drawing.Point(383, 8);
			this.comfortPanel.Margin = new System.Windows.Forms.Padding(8);
			this.comfortPanel.Name = "comfortPanel";
			this.comfortPanel.Size = new System.Drawing.Size(199, 254);
			this.comfortPanel.TabIndex = 4;
			// 
			// comfortPicture
			// 
			this.comfortPicture.Appearance = Syncfusion.Windows.Forms.ButtonAppearance.Metro;
			this.comfortPicture.BackColor = System.Drawing.SystemColors.ButtonFace;
			this.comfortPicture.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
			this.comfortPicture.BorderStyleAdv = Syncfusion.Windows.Forms.ButtonAdvBorderStyle.None;
			this.comfortPicture.Location = new System.Drawing.Point(5, 5);
			this.comfortPicture.Margin = new System.Windows.Forms.Padding(8);
			this.comfortPicture.Name = "comfortPicture";
			this.comfortPicture.Size = new System.Drawing.Size(189, 244);
			this.comfortPicture.TabIndex = 0;
			this.comfortPicture.UseVisualStyle = false;
			this.comfortPicture.Click += new System.EventHandler(this.comfortPicture_Click);
			// 
			// machineCycle1Panel
			// 
			this.machineCycle1Panel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(66)))), ((int)(((byte)(180)))), ((int)(((byte)(230)))));
			this.machineCycle1Panel.Controls.Add(this.machineCycle1Picture);
			this.machineCycle1Panel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.machineCycle1Panel.Location = new System.Drawing.Point(598, 8);
			this.machineCycle1Panel.Margin = new System.Windows.Forms.Padding(8);
			this.machineCycle1Panel.Name = "machineCycle1Panel";
			this.machineCycle1Panel.Size = new System.Drawing.Size(199, 254);
			this.machineCycle1Panel.TabIndex = 5;
			// 
			// machineCycle1Picture
			// 
			this.machineCycle1Picture.Appearance = Syncfusion.Windows.Forms.ButtonAppearance.Metro;
			this.machineCycle1Picture.BackColor = System.Drawing.SystemColors.ButtonFace;
			this.machineCycle1Picture.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
			this.machineCycle1Picture.BorderStyleAdv = Syncfusion.Windows.Forms.ButtonAdvBorderStyle.None;
			this.machineCycle1Picture.Location = new System.Drawing.Point(5, 5);
			this.machineCycle1Picture.Margin = new System.Windows.Forms.Padding(8);
			this.machineCycle1Picture.Name = "machineCycle1Picture";
			this.machineCycle1Picture.Size = new System.Drawing.Size(189, 244);
			this.machineCycle1Picture.TabIndex = 0;
			this.machineCycle1Picture.UseVisualStyle = false;
			this.machineCycle1Picture.Click += new System.EventHandler(this.machineCycle1Picture_Click);
			// 
			// easyDescription
			// 
			this.easyDescription.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(224)))), ((int)(((byte)(0)))));
			this.easyDescription.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.easyDescription.Dock = System.Windows.Forms.DockStyle.Fill;
			this.easyDescription.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.easyDescription.Location = new System.Drawing.Point(168, 278);
			this.easyDescription.Margin = new System.Windows.Forms.Padding(8);
			this.easyDescription.Name = "easyDescription";
			this.easyDescription.ReadOnly = true;
			this.easyDescription.Size = new System.Drawing.Size(199, 134);
			this.easyDescription.TabIndex = 0;
			this.easyDescription.Tag = "ATB#Label0";
			this.easyDescription.Text = "easy description";
			// 
			// comfortDescription
			// 
			this.comfortDescription.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(128)))), ((int)(((byte)(0)))));
			this.comfortDescription.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.comfortDescription.Dock = System.Windows.Forms.DockStyle.Fill;
			this.comfortDescription.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.comfortDescription.Location = new System.Drawing.Point(383, 278);
			this.comfortDescription.Margin = new System.Windows.Forms.Padding(8);
			this.comfortDescription.Name = "comfortDescription";
			this.comfortDescription.ReadOnly = true;
			this.comfortDescription.Size = new System.Drawing.Size(199, 134);
			this.comfortDescription.TabIndex = 1;
			this.comfortDescription.Tag = "ATB#Label1";
			this.comfortDescription.Text = "comfort description";
			// 
			// machineCycle1Description
			// 
			this.machineCycle1Description.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(66)))), ((int)(((byte)(180)))), ((int)(((byte)(230)))));
			this.machineCycle1Description.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.machineCycle1Description.Dock = System.Windows.Forms.DockStyle.Fill;
			this.machineCycle1Description.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.machineCycle1Description.Location = new System.Drawing.Point(598, 278);
			this.machineCycle1Description.Margin = new System.Windows.Forms.Padding(8);
			this.machineCycle1Description.Name = "machineCycle1Description";
			this.machineCycle1Description.ReadOnly = true;
			this.machineCycle1Description.Size = new System.Drawing.Size(199, 134);
			this.machineCycle1Description.TabIndex = 2;
			this.machineCycle1Description.Tag = "ATB#Label2";
			this.machineCycle1Description.Text = "machine cycle 1 description";
			// 
			// machineCycle2Description
			// 
			this.machineCycle2Description.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(66)))), ((int)(((byte)(180)))), ((int)(((byte)(230)))));
			this.machineCycle2Description.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.machineCycle2Description.Dock = System.Windows.Forms.DockStyle.Fill;
			this.machineCycle2Description.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.machineCycle2Description.Location = new System.Drawing.Point(813, 278);
			this.machineCycle2Description.Margin = new System.Windows.Forms.Padding(8);
			this.machineCycle2Description.Name = "machineCycle2Description";
			this.machineCycle2Description.ReadOnly = true;
			this.machineCycle2Description.Size = new System.Drawing.Size(199, 134);
			this.machineCycle2Description.TabIndex = 3;
			this.machineCycle2Description.Tag = "ATB#Label3";
			this.machineCycle2Description.Text = "machine cycle 2 description";
			// 
			// AutoTuneTabPanelDescription
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.controlsLayout);
			this.Name = "AutoTuneTabPanelDescription";
			this.PSBackColor.AttributeName = "";
			this.PSBackColor.AttributeType = "";
			this.PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.UpdateProperty;
			this.PSVisible.AttributeName = "";
			this.PSVisible.AttributeType = "";
			this.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.UpdateProperty;
			this.PSWidgetIdentifer.AttributeName = "";
			this.PSWidgetIdentifer.AttributeType = "";
			this.PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.UpdateProperty;
			this.Size = new System.Drawing.Size(1044, 558);
			this.controlsLayout.ResumeLayout(false);
			this.machineCycle2Panel.ResumeLayout(false);
			this.easyPanel.ResumeLayout(false);
			this.comfortPanel.ResumeLayout(false);
			this.machineCycle1Panel.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		#endregion

        // Champs du concepteur
        private System.Windows.Forms.TableLayoutPanel controlsLayout;
        private System.Windows.Forms.RichTextBox machineCycle1Description;
        private System.Windows.Forms.RichTextBox comfortDescription;
        private System.Windows.Forms.RichTextBox easyDescription;
        private System.Windows.Forms.Panel easyPanel;
        private System.Windows.Forms.Panel comfortPanel;
        private System.Windows.Forms.Panel machineCycle1Panel;
        private Syncfusion.Windows.Forms.ButtonAdv easyPicture;
        private Syncfusion.Windows.Forms.ButtonAdv machineCycle1Picture;
        private Syncfusion.Windows.Forms.ButtonAdv comfortPicture;
        private System.Windows.Forms.Panel machineCycle2Panel;
        private Syncfusion.Windows.Forms.ButtonAdv machineCycle2Picture;
        private System.Windows.Forms.RichTextBox machineCycle2Description;
    }
}
