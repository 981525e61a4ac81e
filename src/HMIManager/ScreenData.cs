/*
 * Keeps the registration data and live state of one UI panel: owner module, assembly and type
 * names, instance, presenter, the users currently holding it, and referenced child panels. Widget
 * properties are linked to presenter attribute paths. A widget change goes to the presenter
 * through OnWidgetPropertyChanged, and a change at a path goes back to every linked widget through
 * LinkedDataHasChanged. Widget actions and the bin path request are passed to the manager given at
 * construction, so they must come before Release, which unloads the panel and drops that manager.
 */
using System;
using System.Collections.Generic;

using GUILibraryInterfaces ;
using GUILibraryInterfaces.LinkerWidgetToPM;
using GUILibraryInterfaces.BaseClassContainer ;
using GUILibraryInterfaces.UIPresenter ;
using GUILibraryInterfaces.Architecture ;
using GUILibraryInterfaces.Common ;
using GUILibraryInterfaces.FunctionalPanel;

using HMIManager.Manager ;


namespace HMIManager
{
	/// <summary>
	/// Used structure for property
	/// </summary>
	public struct FunctionalProperty
	{
		/// <summary>
		/// Name is the only field that can be reassigned after construction; Value and
		/// CheckProperty are fixed.
		/// </summary>
		public string Name;
		public readonly object Value;
		public readonly bool  CheckProperty;

		public FunctionalProperty (string propertyName, object propertyValue, bool checkIfPropertySupported)
		{
			this.Name = propertyName;
			this.Value = propertyValue;
			this.CheckProperty = checkIfPropertySupported;
		}
	}//FunctionalProperty

	//>	
	/// <summary>
	/// Contains INPUTS and attributs to respond to UI requests.
	/// </summary>
	public class ScreenData : IUIHandler
	{
		// used for prefix address of panel which is not a real real UI Panel = hosted as inside another real UI Panel without being created as real panel .
		public const string VIRTUAL_REFERENCED_ROOT_PANEL = "VIRTUAL_REFERENCED_ROOT_PANEL" ;
		public const string VIRTUAL_CHILD_REFERENCED_PANEL = "VIRTUAL_CHILD_REFERENCED_PANEL" ;


		//---> attributs privﾃｩs
		private bool						isMultiProcSupporterd;
		private string					ownerUIModule ;    // UI module ID owner of the panel
		private string					id ;               // panel id 
		private string					assembly ;         // panel dll assembly name
        private PanelContainer			panel ;            // panel instance
        private string					panelType ;        // panel type name
        private IHMIPresenter			hmiPresenter ;     // panel presenter instance
		private string					presenterType ;    // panel presenter type name
		/// <summary>
		/// Entries are "owner|panelId" strings built by AddUser. Being a list, it can hold the same
		/// pair more than once.
		/// </summary>
		private List<String>			usersList;         // IUIOwners (UIOwner/ScreenID) list who have acquired this panel
		/// <summary>
		/// Keyed by the referenced container instance. ReferencedPanelsList exposes this dictionary
		/// as-is, so callers fill and read it directly.
		/// </summary>
		private Dictionary <ReferencedPanelContainer, ScreenData >   referencedPanelsList ; // For dynamic Panel, referencedPanelsList contains all referenced panelscontainer/Id they have.
		private ScreenData				originalPanel ;    // contain link to original panel (base class type) used to clone (instantiate) panel type.
	
		private IHMIManager				hmiManager;        // contain link to GUI manager instance.
		private bool					isInstanceUsed ;
		private bool					isDialogBox ;
		private bool					isLinked ;
		private string					configurationData ;// contain extra data configuration.
		/// <summary>
		/// Maps a string key to a list of properties. Callers fill it through
		/// GetFunctionnalProperties, and Release empties it.
		/// </summary>
		private Dictionary<String , List<FunctionalProperty>> functionnalPropertiesList;
		/// <summary>
		/// One attribute path may be linked to several widget properties, each a separate key.
		/// </summary>
		private Dictionary<WidgetProperty, string > PSPropertiesList; // link between widget variable and screen PS.
		private bool					isEnabled ;
		private bool					visible ;

		#region Constructor
		//>
		/// <summary>
		/// Constructor
		/// </summary>
		public ScreenData ( 
		                    string									ownerModule, 
		                    string									panelId, 
		                    bool									multiProcSupported, 
		                    string									assemblyName, 
		                    string									fullNameType,
		                    bool									dialogBox, 
		                    bool									isEnabled,
		                    bool									visible,
		                    string									configuration, 
		                    PanelContainer							panelInstance,
		                    ScreenData								originalPanelUseToClone ,
		                    IHMIManager								uiManager )
		{
			this.isMultiProcSupporterd		= multiProcSupported ;
			this.ownerUIModule				= ownerModule ;
			this.id							= panelId ;
			this.assembly					= assemblyName ;
			this.panelType					= fullNameType ;		
			this.configurationData			= configuration ;
		
			this.usersList					= new List<String>() ;
			this.referencedPanelsList       = new Dictionary<ReferencedPanelContainer, ScreenData>();
			this.panel						= panelInstance ;
			this.isDialogBox				= dialogBox;
			this.originalPanel				= originalPanelUseToClone ;
			this.hmiManager					= uiManager;

			this.functionnalPropertiesList	= new Dictionary<string, List<FunctionalProperty>>() ;
			this.PSPropertiesList           = new Dictionary<WidgetProperty, string>() ;

			this.isEnabled					= isEnabled;
			this.visible					= visible;

			// isInstanceUsed stays at its default false; both flags change only through their
			// properties.
			this.isLinked					=  false ;

		}//ScreenData()
		#endregion

		#region Methods
		//===============
		public void Release()
		{
			// With no panel instance, Release only clears the property list and drops the manager.
			if ( panel != null )
			{
				if ( panel.Parent != null )
				{
				   // The panel is detached from its parent before it is unloaded.
				   panel.Parent = null ;
				}
				
				panel.Unload () ;

				if ( panel is FunctionalPanel )
				{
					// A functional panel also has its GUI tool cleared, but only when one is set.
					var myFunctionalPanelCOP = ( FunctionalPanel ) panel;
					if ( myFunctionalPanelCOP.GUITool != null )
					{
						myFunctionalPanelCOP.SetGUITool( null );
					}
				}
			}

			functionnalPropertiesList.Clear () ;
			// OnWidgetAction and GetFullAbsoluteBinPath call through this field, so they rely on
			// Release not having run yet.
			hmiManager = null ;
		
		}//Release()


		//=============
		public void Dispose()
		{
			// Independent of Release: a panel that is released and then disposed is first
			// unloaded, then disposed.
			if ( panel != null )
				panel.Dispose();
		}//Dispose()

		//=========================================
		public int UsersListCount
		{
			get { return usersList.Count ; }
		}//UsersListCount()

		//=========================================
		public void AddUser( string uiOwner, string panelId )
		{
			// Example: AddUser("ModA", "Screen1") stores "ModA|Screen1", and RemoveUser with the
			// same pair removes one such entry.
			usersList.Add( uiOwner + "|" + panelId ) ;
		}//AddUser()

		//=========================================
		public bool RemoveUser( string uiOwner, string panelId )
		{
			// Returns false when the pair was never added or was already removed. Only the first
			// matching entry is removed.
			return usersList.Remove( uiOwner + "|" + panelId )  ;
		}//RemoveUser()

		//============= 
		public string OwnerUIModule
		{
			get{ return ownerUIModule ;}
		}//OwnerUIModule

		//=============
		public bool MultiProcSupported
		{
			get{ return isMultiProcSupporterd ;}
		}//MultiProcSupported

		//=============
		public bool InstanceIsUsed
		{
			get {return isInstanceUsed;}
			set {isInstanceUsed = value;}
		}//InstanceIsUsed

		//===========
		public Dictionary <ReferencedPanelContainer, ScreenData >  ReferencedPanelsList 
		{
         get { return referencedPanelsList ;}
		}//ReferencedPanelsList

		//===========
		public Dictionary< String, List<FunctionalProperty>> GetFunctionnalProperties () 
		{
			return functionnalPropertiesList ;
		}//GetFunctionnalProperties

		//===========
		public Dictionary< WidgetProperty, string> GetPSProperties ()
		{
			return PSPropertiesList;
		}//GetPSProperties

		//=============
		public string Id
		{
			get {return id;}
		}//Id

		//============
		public string Assembly
		{
			get {return assembly;}
		}//Assembly

		//============
		public string FullTypeName
		{
			get {return panelType;}
		}//FullTypeName

		//============
		public string PresenterFullTypeName
		{
			get {return presenterType;}
		}//PresenterFullTypeName

		//===========
		public IHMIPresenter Presenter
		{
			get{ return hmiPresenter ;}
			set{ hmiPresenter = value ;}
		}//Presenter

		//===========
		public string Configuration
		{
			get { return configurationData ;}
		}//Configuration

		//===========
		public PanelContainer Panel
		{
			get {return panel;}
			set {panel = value ;}
		}//Panel

		//===========
		public ScreenData OriginalPanel
		{
			get { return originalPanel ;}
		}//OriginalPanel

		//===========
		public bool IsDialogBox
		{
			get {return isDialogBox ;}
		}//IsDialogBox

		//===========
		public bool IsEnabled
		{
			get { return isEnabled ;}
			set { isEnabled = value ;}
		}//IsEnabled

		//============
		public bool Visible
		{
			get { return visible;}
			set { visible = value ;}
		}//Visible

		//============
		public bool IsLinked
		{
			get { return isLinked ;}
			set { isLinked = value ;}
		}//IsLinked

		//============
		public void CreateWidgetPropertyLink (WidgetProperty widgetProperty , string attributePath)
		{
			// Dictionary.Add throws ArgumentException if the same WidgetProperty is linked twice.
			PSPropertiesList.Add(widgetProperty, attributePath);
		}//CreateWidgetPropertyLink()

		
		//============
		public void OnWidgetPropertyChanged(IWidgetControl widget, string propertyName)
		{
			try
			{
				// Reads the widget's current value, then looks up the attribute path the widget
				// registers for that property name. A missing name throws KeyNotFoundException,
				// which the catch rewraps.
				Object propValue = widget.GetPropertyValue(propertyName);
				string attributePath = widget.GetAttributesPropertiesList()[propertyName].AttributeName ;
				hmiPresenter.SetPSProperty(attributePath, propValue) ;

			}
			catch(Exception err) 
			{
				// The message is built by substitution, so property "Speed" failing with "X" reads
				// "...widgetProperty Speed => X". Only the original message is carried over.
				throw new Exception("Error while affectation of the property :  widgetProperty %1 => %2".Replace("%1" , propertyName).Replace("%2" , err.Message ));
			}

		}//OnWidgetPropertyChanged()

		//============
		public void LinkedDataHasChanged(string attributePath, object propertyvalue)
		{
			// Scans every link instead of looking up by path, so each widget property bound to
			// this path receives the value. The string == comparison is ordinal.
			foreach(KeyValuePair<WidgetProperty,string> pair in PSPropertiesList)
			{
				if( pair.Value  == attributePath )
				{
				string propertyName = pair.Key.PropertyName ;
				pair.Key.Widget.SetPropertyValue(propertyName , propertyvalue);
				}
			}

		}//LinkedDataHasChanged()

		//============
		public void OnWidgetAction( IActionsControl widget, string eventName, ActionProperty action)
		{
			// Forwards to the manager without a null check; see Release.
			hmiManager.ExecuteAction(  widget , eventName , action );

		}//OnWidgetAction()

		//============
		public Object GetFullAbsoluteBinPath()
		{
		   return hmiManager.GetFullAbsoluteBinPath();
		}//GetFullAbsoluteBinPath()

		#endregion

	}//End of class ScreenData

}//End of namespace HMIManager
