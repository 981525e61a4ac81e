using System;
using System.Drawing;
using System.ComponentModel;
using Syncfusion.Windows.Forms.Grid.Grouping;

namespace HMIManager
{
	//************************************* BEGIN OF CLASS **************************************************
	/// <summary>
	/// Description résumée de GUIUserScreen.
	/// </summary>
	internal class GUIUserScreen : ArchitectureLayer.HMI.UserScreen, GUILibraryInterfaces.BaseClassContainer.IPanelContainerOwner, KernelInterfaces.Architecture.IPropertyValue
	{
		private GUILibraryInterfaces.BaseClassContainer.IPanelContainer panel;

		//=========================================
		public GUIUserScreen(GUILibraryInterfaces.BaseClassContainer.IPanelContainer panelToLoad)
		{
			// Requis pour la prise en charge du Concepteur Windows Forms
			//
			InitializeComponent();

			// set required mandatory data for panel
			SetPanel((System.Windows.Forms.Control)panelToLoad);
        
			// This overrides the name set in InitializeComponent.
			this.Name = "guiUserScreen";

		}//GUIUserScreen()


		//=========================================
		private void OnControlPanelSizeChanged ( object sender, System.EventArgs e )
		{			
		}//OnControlPanelSizeChanged()

		//=========================================
		public void RequestUnload()
		{			
			Unload () ;
		}//RequestUnload


		//=========================================
		public override void SetPresenterProperty ( string type, string propertyName, string propertyValue )
		{
			// Only "PROPERTY_READ" and "PROPERTY_CHANGED" are forwarded; any other type is ignored
			// without error.
			switch ( type )
			{
				case "PROPERTY_READ" :
	            {
	               panel.SetPresenterProperty ( propertyName, propertyValue ) ;
	               break ;
	            }

				case "PROPERTY_CHANGED" :
				{
					panel.OnPresenterPropertyChanged ( propertyName, propertyValue ) ;
					break ;
				}
			}            

		}//SetPresenterProperty()


		//=========================================
		public void SetPropertyValue ( string propertyName, object propertyValue )
		{
			panel.SetPropertyValue ( propertyName, propertyValue ) ;
		}//SetPropertyValue()


		//=========================================
		public object GetPropertyValue ( string propertyName )
		{
			return panel.GetPropertyValue ( propertyName ) ;
		}//GetPropertyValue()


		//=========================================
		protected override void BuildLayout ( string context )
		{
			panel.BuildLayout ( context ) ;
		}//BuildLayout()

		//=========================================
		protected override void DestroyLayout ()
		{
			panel.DestroyLayout ();
		}//DestroyLayout()


		//=========================================
		protected override bool CanBeClosed
		{
			get { return panel.CanBeClosed ; }
			set { panel.CanBeClosed = value ; }
		}//CanBeClosed


		//=========================================
		protected override bool DisplayWarningBeforeClosing
		{
			get { return panel.DisplayWarningBeforeClosing ; }
			set { panel.DisplayWarningBeforeClosing = value ; }
		}//DisplayWarningBeforeClosing


		//=============================
		/// <summary>
		/// BeforeClosing.
		/// </summary>
		// RQ 343-03 : mise en place d'une vﾃｩrification lorsqu'on ferme la screen pour demander a la panel si c'ﾃｩtait ﾃ prendre en compte.
		protected override bool BeforeClosing ()
		{
			bool retVal = true ;

			// With no panel attached, closing is allowed by default.
			if ( panel != null )
				retVal = panel.BeforeClosing () ;          

			return retVal ;
		}//OnBeforeClosing ()

		#region Code gﾃｩnﾃｩrﾃｩ par le Concepteur Windows Forms
		/// <summary>
		/// Mﾃｩthode requise pour la prise en charge du concepteur - ne modifiez pas
		/// le contenu de cette mﾃｩthode avec l'ﾃｩditeur de code.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// GUIUserScreen
			// 
			this.AutoSize = true;
			this.Dock = System.Windows.Forms.DockStyle.Fill;
			this.Name = "GUIUserScreen";
			this.ResumeLayout(false);

		}
		#endregion


		//=========================================
		public void SetPanel ( System.Windows.Forms.Control newPanel )
		{
			// remove previous panel
			if ( panel != null )
			{
				// Clearing the owner before removal stops the old panel from calling back into
				// this screen once it is replaced.
				panel.PanelContainerOwner = null ;

				// The panel is held through its interface, so it is cast back to a Control to
				// detach the handler and remove it from this screen's controls.
				System.Windows.Forms.Control ctrl = (System.Windows.Forms.Control)panel ;

				ctrl.SizeChanged -= new System.EventHandler( OnControlPanelSizeChanged );
				this.Controls.Remove( ctrl ); 
			}

			// get new panel
			panel = (GUILibraryInterfaces.BaseClassContainer.IPanelContainer)newPanel  ;
			panel.PanelContainerOwner = this ;

			// add new panel
			System.Windows.Forms.Control newPanelCtrl = (System.Windows.Forms.Control)panel ;
            
			newPanelCtrl.SizeChanged += new System.EventHandler( OnControlPanelSizeChanged );

			// The screen takes the panel's size before the panel is docked, so with AutoSize on it
			// starts at the panel's designed size rather than its own default.
			this.Size =  newPanelCtrl.Size ;

			this.Controls.Add( newPanelCtrl );
			// Docking to Fill happens after Add so the panel fills this screen; Margin is cleared
			// so no gap is left around it.
			newPanelCtrl.Dock = System.Windows.Forms.DockStyle.Fill ;
			newPanelCtrl.Margin = System.Windows.Forms.Padding.Empty;


			// One explicit layout pass applies the new size, dock and margin together.
			this.PerformLayout () ;

		}//SetPanel()

		//===================================
		/// <summary>
		/// Removing show method / action to unload.
		/// </summary>
		public override void Removing ()
		{
			// The panel reference is dropped before the base removal runs; any later member call
			// that goes to the panel will then throw a NullReferenceException.
			panel = null ;
			base.Removing () ;
		}//Removing ()

		private delegate void SetPropertyDelegate(object obj, object value, object[] index);

	}//End of class GUIUserScreen


}//End of namespace HMIManager
