namespace DeviceView
{
	public class IdentificationPanel_Description : GUILibraryInterfaces.BaseClassContainer.PanelContainer
	{
		#region Composants

		/// <summary>
		/// Désigne une composant container requis par le Composant Designer
		/// </summary>
		private System.ComponentModel.IContainer components;

		#endregion

		#region Déclarations

		private GUILibrary.Controls.WindowsForms.PSLabel psDeviceReference;
		private GUILibrary.Controls.WindowsForms.PSLabel psDeviceType;

		#endregion

		#region Constructeurs

		/// <summary>
		/// Constructeur par défaut
		/// </summary>
        public IdentificationPanel_Description()
		{
			// Cet appel est requis par le designer
			InitializeComponent();
		}

		#endregion

		#region Méthodes

		public override void BuildLayout(string context)
		{
			base.BuildLayout(context);
		}

		public override void DestroyLayout()
		{
			base.DestroyLayout();
		}

		public override void SetPropertyValue(string propertyName, object propertyValue)
		{
			base.SetPropertyValue(propertyName, propertyValue);
		}

		public override object GetPropertyValue(string propertyName)
		{
			return base.GetPropertyValue(propertyName);
		}

		public override void NotificationLinkedDataHasChanged(object objectId, object newValue)
		{
			base.NotificationLinkedDataHasChanged(objectId, newValue);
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

		#region Code généré par le Concepteur de composants

		/// <summary>
		/// Méthode requise pour la prise en charge du concepteur - ne modifiez pas
		/// le contenu de cette méthode avec l'éditeur de code.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DeviceView.IdentificationPanel_Description));
            this.psDeviceReference = new GUILibrary.Controls.WindowsForms.PSLabel();
            this.psDeviceType = new GUILibrary.Controls.WindowsForms.PSLabel();
            this.SuspendLayout();
            // 
            // psDeviceReference
            // 
            resources.ApplyResources(this.psDeviceReference, "psDeviceReference");
            this.psDeviceReference.Name = "psDeviceReference";
            this.psDeviceReference.PropertyObjectType = null;
            this.psDeviceReference.PSText.AttributeName = "{domainId}#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel|MDL#Loc" +
    "alizableDatas|CFG#DeviceView.IdentificationPanel|ATB#identificationPanel.deviceR" +
    "eference";
            this.psDeviceReference.PSText.AttributeType = "String";
            this.psDeviceReference.PSText.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
            this.psDeviceReference.UseCompatibleTextRendering = true;
            // 
            // psDeviceType
            // 
            resources.ApplyResources(this.psDeviceType, "psDeviceType");
            this.psDeviceType.Name = "psDeviceType";
            this.psDeviceType.PropertyObjectType = null;
            this.psDeviceType.PSText.AttributeName = "{domainId}#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel|MDL#Loc" +
    "alizableDatas|CFG#DeviceView.IdentificationPanel|ATB#identificationPanel.deviceT" +
    "ype";
            this.psDeviceType.PSText.AttributeType = "String";
            this.psDeviceType.PSText.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
            this.psDeviceType.UseCompatibleTextRendering = true;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.psDeviceReference);
            this.Controls.Add(this.psDeviceType);
            this.ForeColor = System.Drawing.Color.White;
            this.Name = "IdentificationPanel_Description";
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion
		
		#endregion
	}
}
