using System;
using System.Drawing;
using System.ComponentModel;
using Syncfusion.Drawing;
using Syncfusion.Windows.Forms.Tools;

namespace RENLAVO.ParametersList.Panel
{
	partial class SearchPanel
	{
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        private GradientPanelExt gradientPanelExt;
        private TextBoxExt textBoxExtSearch;
        private System.Windows.Forms.Label inLabel;
        private System.Windows.Forms.ComboBox comboBoxColumnLabels;
        private GridBagLayout gridBagLayout;
        private System.Windows.Forms.LinkLabel linkLabelSearch;
        private System.ComponentModel.ComponentResourceManager panelResources;

		#region Code généré par le Concepteur de composants

		/// <summary>
		/// Méthode requise pour la prise en charge du concepteur - ne modifiez pas
		/// le contenu de cette méthode avec l'éditeur de code.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SearchPanel));
            this.gradientPanelExt = new Syncfusion.Windows.Forms.Tools.GradientPanelExt();
            this.textBoxExtSearch = new Syncfusion.Windows.Forms.Tools.TextBoxExt();
            this.inLabel = new System.Windows.Forms.Label();
            this.comboBoxColumnLabels = new System.Windows.Forms.ComboBox();
            this.linkLabelSearch = new System.Windows.Forms.LinkLabel();
            this.gridBagLayout = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.gradientPanelExt)).BeginInit();
            this.gradientPanelExt.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayout)).BeginInit();
            this.SuspendLayout();
            // 
            // gradientPanelExt
            // 
            resources.ApplyResources(this.gradientPanelExt, "gradientPanelExt");
            this.gradientPanelExt.BackColor = System.Drawing.Color.Transparent;
            this.gradientPanelExt.BackgroundColor = new Syncfusion.Drawing.BrushInfo(Syncfusion.Drawing.GradientStyle.Vertical, new System.Drawing.Color[] {
            System.Drawing.SystemColors.ControlDark,
            System.Drawing.Color.FromArgb(((int)(((byte)(233)))), ((int)(((byte)(232)))), ((int)(((byte)(237))))),
            System.Drawing.Color.FromArgb(((int)(((byte)(250)))), ((int)(((byte)(250)))), ((int)(((byte)(250))))),
            System.Drawing.SystemColors.ControlLightLight});
            this.gradientPanelExt.BorderColor = System.Drawing.Color.Black;
            this.gradientPanelExt.BorderGap = 2;
            this.gradientPanelExt.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.gradientPanelExt.Controls.Add(this.textBoxExtSearch);
            this.gradientPanelExt.Controls.Add(this.inLabel);
            this.gradientPanelExt.Controls.Add(this.comboBoxColumnLabels);
            this.gradientPanelExt.Controls.Add(this.linkLabelSearch);
            this.gradientPanelExt.CornerRadius = 4;
            this.gradientPanelExt.ExpandLocation = new System.Drawing.Point(0, 0);
            this.gradientPanelExt.ExpandSize = new System.Drawing.Size(0, 0);
            this.gradientPanelExt.Name = "gradientPanelExt";
            // 
            // textBoxExtSearch
            // 
            this.gridBagLayout.SetConstraints(this.textBoxExtSearch, ((Syncfusion.Windows.Forms.Tools.GridBagConstraints)(resources.GetObject("textBoxExtSearch.Constraints"))));
            resources.ApplyResources(this.textBoxExtSearch, "textBoxExtSearch");
            this.gridBagLayout.SetMinimumSize(this.textBoxExtSearch, ((System.Drawing.Size)(resources.GetObject("textBoxExtSearch.MinimumSize"))));
            this.textBoxExtSearch.MinimumSize = new System.Drawing.Size(200, 20);
            this.textBoxExtSearch.Name = "textBoxExtSearch";
            this.textBoxExtSearch.OverflowIndicatorToolTipText = null;
            this.gridBagLayout.SetPreferredSize(this.textBoxExtSearch, ((System.Drawing.Size)(resources.GetObject("textBoxExtSearch.PreferredSize"))));
            this.textBoxExtSearch.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxExtSearch_KeyPress);
            this.textBoxExtSearch.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.OnPreviewKeyDown);
            // 
            // inLabel
            // 
            resources.ApplyResources(this.inLabel, "inLabel");
            this.inLabel.BackColor = System.Drawing.Color.Transparent;
            this.gridBagLayout.SetConstraints(this.inLabel, ((Syncfusion.Windows.Forms.Tools.GridBagConstraints)(resources.GetObject("inLabel.Constraints"))));
            this.inLabel.MinimumSize = new System.Drawing.Size(20, 15);
            this.gridBagLayout.SetMinimumSize(this.inLabel, ((System.Drawing.Size)(resources.GetObject("inLabel.MinimumSize"))));
            this.inLabel.Name = "inLabel";
            this.gridBagLayout.SetPreferredSize(this.inLabel, ((System.Drawing.Size)(resources.GetObject("inLabel.PreferredSize"))));
            // 
            // comboBoxColumnLabels
            // 
            this.gridBagLayout.SetConstraints(this.comboBoxColumnLabels, ((Syncfusion.Windows.Forms.Tools.GridBagConstraints)(resources.GetObject("comboBoxColumnLabels.Constraints"))));
            this.comboBoxColumnLabels.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.comboBoxColumnLabels, "comboBoxColumnLabels");
            this.comboBoxColumnLabels.FormattingEnabled = true;
            this.comboBoxColumnLabels.Items.AddRange(new object[] {
            resources.GetString("comboBoxColumnLabels.Items")});
            this.comboBoxColumnLabels.MinimumSize = new System.Drawing.Size(200, 0);
            this.gridBagLayout.SetMinimumSize(this.comboBoxColumnLabels, ((System.Drawing.Size)(resources.GetObject("comboBoxColumnLabels.MinimumSize"))));
            this.comboBoxColumnLabels.Name = "comboBoxColumnLabels";
            this.gridBagLayout.SetPreferredSize(this.comboBoxColumnLabels, ((System.Drawing.Size)(resources.GetObject("comboBoxColumnLabels.PreferredSize"))));
            this.comboBoxColumnLabels.Sorted = true;
            this.comboBoxColumnLabels.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.OnPreviewKeyDown);
            this.comboBoxColumnLabels.DropDown += new System.EventHandler(this.comboBoxColumnLabels_DropDown);
            // 
            // linkLabelSearch
            // 
            resources.ApplyResources(this.linkLabelSearch, "linkLabelSearch");
            this.linkLabelSearch.BackColor = System.Drawing.Color.Transparent;
            this.gridBagLayout.SetConstraints(this.linkLabelSearch, ((Syncfusion.Windows.Forms.Tools.GridBagConstraints)(resources.GetObject("linkLabelSearch.Constraints"))));
            this.gridBagLayout.SetMinimumSize(this.linkLabelSearch, ((System.Drawing.Size)(resources.GetObject("linkLabelSearch.MinimumSize"))));
            this.linkLabelSearch.MinimumSize = new System.Drawing.Size(46, 15);
            this.linkLabelSearch.Name = "linkLabelSearch";
            this.gridBagLayout.SetPreferredSize(this.linkLabelSearch, ((System.Drawing.Size)(resources.GetObject("linkLabelSearch.PreferredSize"))));
            this.linkLabelSearch.TabStop = true;
            this.linkLabelSearch.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.OnPreviewKeyDown);
            this.linkLabelSearch.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelSearch_LinkClicked);
            // 
            // gridBagLayout
            // 
            this.gridBagLayout.ContainerControl = this.gradientPanelExt;
            // 
            // SearchPanel
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.gradientPanelExt);
            this.Name = "SearchPanel";
            this.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.OnPreviewKeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.gradientPanelExt)).EndInit();
            this.gradientPanelExt.ResumeLayout(false);
            this.gradientPanelExt.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayout)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion
	}
}
