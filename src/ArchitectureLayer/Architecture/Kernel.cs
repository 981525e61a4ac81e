/*
 * Runs the architecture layer's lifecycle. Initialization builds the modules, services and
 * informations managers, reads the static topology and context XML from the bin folder, optionally
 * merges debug modules from the data folder, and replays any saved data. Most entry points first
 * ask the states manager whether their function may run, and several set a condition flag to true
 * before their work and back to false after it. The states manager's starting and stopping events
 * start or stop every module and switch notifications and TK exchanges on or off. Product database
 * reads and writes go under a path built from the application id that initialization resolves.
 */
using System;
using System.IO;
using System.Xml;
using System.Windows.Forms;
using System.Text;
using System.Reflection;
using System.Collections.Generic;

using KernelInterfaces.Architecture;
using KernelInterfaces.Techno;

using CommonTools.IO;
using ArchitectureLayer.Services;
using ArchitectureLayer.Languages;
using ArchitectureLayer.Informations;
using ArchitectureLayer.Architecture.States;
using ArchitectureLayer.Architecture.ElementsProvider;
using ArchitectureLayer.Messages;
using ProductDatabaseAccess;

namespace ArchitectureLayer.Architecture
{
	public sealed class Kernel : IKernel, IArchiLayer, IDisposable
	{
		//----------------------------------------------------------------------
		// Constantes

		private const string _KERNEL_CONFIGURATION_FILE_ID = "kernel.config";
		/// <summary>
		/// Loaded from the bin folder right after the configuration file, in DoInitialize.
		/// </summary>
		private const string _KERNEL_CONTEXT_FILE_ID = "kernel.context";

		/// <summary>
		/// The "%1" marker is replaced with the flattened text from GetExceptionMessage before the
		/// message is sent to NotifyError.
		/// </summary>
		private const string _EXCEPTION_INITIALIZING = "Kernel error while initializing : %1";
		private const string _EXCEPTION_PREPARINGTORELEASE = "Kernel error while preparing to release : %1";
		private const string _EXCEPTION_SAVING = "Kernel error while saving : %1";

		//----------------------------------------------------------------------
		// Attributs

		private Services.ServicesManager			servicesManager;
		private Informations.InformationsManager	informationsManager;
		private States.StatesManager				statesManager;
		private ModulesManager						modulesManager;

		/// <summary>
		/// Shared element registry; RegisterManagers adds the services and informations managers to
		/// it under fixed names, and LoadPredefinedTopology and ActivateTranslations look elements
		/// up in it.
		/// </summary>
		public readonly ElementsProvider.ElementsProvider elementsProvider = new ElementsProvider.ElementsProvider();

		/// <summary>
		/// Set with an "as" cast, so it holds null when the supplied IFilesManager is not a
		/// CommonTools FilesManager.
		/// </summary>
		private CommonTools.IO.FilesManager			_filesManager = null;

		private MessageExecutor kernelMessagesExecutor = null;

		/// <summary>
		/// Each DoInitialize call adds its wall-clock duration here.
		/// </summary>
		private TimeSpan totalDuration = TimeSpan.Zero;

		private string systemTag = string.Empty;
		/// <summary>
		/// Stays null unless the configuration root carries a non-empty moduleIdUpdateRequired
		/// attribute.
		/// </summary>
		private bool? moduleIdUpdateRequired = null;
		private ProductDataBaseAccess ps3DataBase = null;
		/// <summary>
		/// Resolved in DoInitialize and inserted into every product database path by
		/// CreatePathInPs3Db; it stays null until initialization runs.
		/// </summary>
		private string applicationId;

		public string DomainId
		{
			get
			{
				// Reads through modulesManager, so it only works between DoInitialize and release.
				return modulesManager.Id;
			}
		}

		/// <summary>
		/// Tag du système courant (ex:appli PEM, DPBASE...)
		/// </summary>
		public string SystemTag
		{
			get
			{
				return systemTag;
			}
		}

		/// <summary>
		/// Métadata stockant l'indication de mise à jour requise des modules identifiants pour le 
		///  changement de numéro de version
		/// </summary>
		public bool? ModuleIdUpdateRequired
		{
			get
			{
				return moduleIdUpdateRequired;
			}
		}

		#region Properties implementing IKernel

		public UserLevel UserLevel { get; set; }

		public IMessageExecutor MessageExecutor { get { return kernelMessagesExecutor; } }

		IModulesManager IKernel.ModulesManager
		{
			get { return modulesManager; }
		}
		IInformationsManager IKernel.InformationsManager
		{
			get { return informationsManager; }
		}
		IServicesManager IKernel.ServicesManager
		{
			get { return servicesManager; }
		}
		IStatesManager IKernel.StatesManager
		{
			get { return statesManager; }
		}
		IFilesManager IKernel.FilesManager
		{
			get { return _filesManager; }
		}

		/// <summary>
		/// With a null element the relative path is combined with the data folder directly;
		/// otherwise the element's folder sits between them, e.g. data folder D, element folder
		/// "Mod", path "a.xml" gives D\Mod\a.xml. Path.Combine returns the later part alone when
		/// that part is rooted.
		/// </summary>
		string IKernel.GetFullAbsoluteDataPath( IArchitectureElement archiElement, string dataRelativePath )
		{
			string path = null;

			if (archiElement == null)
			{
				path = Path.Combine(_filesManager.DataFolderAbsolutePath, dataRelativePath);
			}
			else
			{
				path = Path.Combine(_filesManager.DataFolderAbsolutePath, archiElement.DataFolderRelativePath);	// Ajouter le chemin du module
				path = Path.Combine(path, dataRelativePath);
			}

			return path;
		}

		/// <summary>
		/// A null relative path returns the bitmaps folder itself. Otherwise the parts are joined
		/// with a plain separator, without Path.Combine's handling of rooted paths.
		/// </summary>
		string IKernel.GetFullAbsoluteBitmapsPath( string bitmapRelativePath )
		{
			string path = null;

			if (bitmapRelativePath != null)
			{
				path = _filesManager.BitmapsFolderAbsolutePath + Path.DirectorySeparatorChar + bitmapRelativePath;
			}
			else
			{
				path = _filesManager.BitmapsFolderAbsolutePath;
			}

			return path;
		}

		/// <summary>
		/// No null check; a null relative path concatenates as empty and yields the bin folder plus
		/// a trailing separator.
		/// </summary>
		string IKernel.GetFullAbsoluteBinPath( string binRelativePath )
		{
			return _filesManager.BinFolderAbsolutePath + Path.DirectorySeparatorChar + binRelativePath;
		}

		public ElementsProvider.ElementsProvider ElementsProvider
		{
			get
			{
				return this.elementsProvider;
			}
		}

		#endregion Properties implementing IKernel

		/// <summary>
		/// Constructeur
		/// </summary>
		public Kernel()
		{
			// Only the database access, the states manager and the message executor exist after
			// construction; the executor starts at once and is stopped in PrepareToRelease.
			this.ps3DataBase = new ProductDataBaseAccess();

			statesManager = new ArchitectureLayer.Architecture.States.StatesManager();
			kernelMessagesExecutor = new Messages.MessageExecutor();
			kernelMessagesExecutor.Start();

			// These subscriptions are removed in Dispose.
			statesManager.StartingArchitecture += new ArchitectureLayer.Architecture.States.IStartingHandler(StatesManager_StartingArchitecture);
			statesManager.StoppingArchitecture += new ArchitectureLayer.Architecture.States.IStoppingHandler(StatesManager_StoppingArchitecture);
		}

		/// <summary>
		/// Attached only while the architecture is started, from the starting handler until the
		/// stopping handler or Dispose; it reports any unhandled exception as a fatal error.
		/// </summary>
		private void CurrentDomain_UnhandledException( object sender, UnhandledExceptionEventArgs e )
		{
			servicesManager.NotifyError(
				ArchitectureLayer.Services.ErrorLevel.FatalError, GetExceptionMessage((Exception)e.ExceptionObject));
		}

		#region Implements IArchi

		/// <summary>
		/// Passes null stored data, so LoadTopology only initializes the loaded elements and
		/// replays nothing. Translations are activated whatever DoInitialize returned, and any
		/// exception from clearing the condition or loading the predefined topology is swallowed.
		/// </summary>
		bool IArchiLayer.Initialize( ITechnoLayer technoLayer, IRemoteInformationProvider remoteInfoProvider, string appId, IFilesManager filesManager )
		{
			bool result = false;

			if (statesManager.FunctionCanBeLaunched(States.Functions.ArchiLayer_Initialize))
			{

				statesManager.ChangeCondition(States.Conditions.INITIALIZATION_REQUESTED, true);

				result = DoInitialize(technoLayer, remoteInfoProvider, null, appId, filesManager);

				ActivateTranslations();

				try
				{
					statesManager.ChangeCondition(States.Conditions.INITIALIZATION_REQUESTED, false);

					LoadPredefinedTopology();
				}
				catch (Exception)
				{
				}
			}

			return result;
		}

		/// <summary>
		/// When DoInitialize fails, INITIALIZATION_REQUESTED is left set and translations and the
		/// predefined topology are skipped. Exceptions from LoadPredefinedTopology are not caught
		/// here.
		/// </summary>
		bool IArchiLayer.InitializeFromData( ITechnoLayer technoLayer, IRemoteInformationProvider remoteInfoProvider, string storedData, string appId, IFilesManager filesManager )
		{
			bool result = false;

			if (statesManager.FunctionCanBeLaunched(States.Functions.ArchiLayer_Initialize))
			{

				statesManager.ChangeCondition(States.Conditions.INITIALIZATION_REQUESTED, true);

				result = DoInitialize(technoLayer, remoteInfoProvider, storedData, appId, filesManager);

				if( result == true )
				{
					ActivateTranslations();	// Activate the translation manager

					statesManager.ChangeCondition(States.Conditions.INITIALIZATION_REQUESTED, false);

					LoadPredefinedTopology();
				}
			}

			return result;
		}

		/// <summary>
		/// Activates only when exactly one languages manager is registered; with none or several,
		/// nothing is activated.
		/// </summary>
		private void ActivateTranslations()
		{
			IList<ILanguagesManager> languagesManagers = this.elementsProvider.GetElements<ILanguagesManager>();
			if( languagesManagers.Count == 1 )
			{
				ILanguagesManager languagesManager = languagesManagers[0];
				languagesManager.Activate();
			}
		}

		/// <summary>
		/// Stops the message executor, raises RELEASE_REQUESTED, releases the managers, clears the
		/// flag, then disposes. Afterwards every manager field is null, so the kernel cannot be
		/// initialized again.
		/// </summary>
		void IArchiLayer.PrepareToRelease()
		{
			if (statesManager.FunctionCanBeLaunched(States.Functions.ArchiLayer_PrepareToRelease))
			{
				kernelMessagesExecutor.Stop();
				statesManager.ChangeCondition(States.Conditions.RELEASE_REQUESTED, true);

				DoPrepareToRelease();

				statesManager.ChangeCondition(States.Conditions.RELEASE_REQUESTED, false);

				Dispose();
			}
		}

		/// <summary>
		/// Returns an empty string when the function is refused, when the SAVING state is not
		/// reached, or when saving throws.
		/// </summary>
		string IArchiLayer.GetDataToSave()
		{
			string result = string.Empty;

			if (statesManager.FunctionCanBeLaunched(States.Functions.ArchiLayer_GetDataToSave))
			{
				statesManager.ChangeCondition(States.Conditions.SAVE_REQUESTED, true);

				result = DoSave();

				statesManager.ChangeCondition(States.Conditions.SAVE_REQUESTED, false);
			}

			return result;
		}

		/// <summary>
		/// Unlike the other entry points, this one raises no condition. A failure is reported with
		/// the initializing message and returns false, and null data returns false after only
		/// initializing the loaded elements.
		/// </summary>
		bool IArchiLayer.SetDataToLoad( string dataToLoad )
		{
			bool result = false;

			if (statesManager.FunctionCanBeLaunched(States.Functions.ArchiLayer_SetDataToLoad))
			{
				try
				{
					result = LoadTopology(dataToLoad);
				}
				catch (Exception e)
				{
					servicesManager.NotifyError(ArchitectureLayer.Services.ErrorLevel.FatalError, _EXCEPTION_INITIALIZING.Replace("%1", GetExceptionMessage(e)));
				}
			}

			return result;
		}

		/// <summary>
		/// Stored without any state check.
		/// </summary>
		void IArchiLayer.SetSystemTag( string systemTag )
		{
			this.systemTag = systemTag;
		}

		IInformationsProvider IArchiLayer.GetInformationProvider()
		{
			IInformationsProvider infoManager = null;

			if (statesManager.FunctionCanBeLaunched(ArchitectureLayer.Architecture.States.Functions.ArchiLayer_GetInformationProvider))
			{
				infoManager = informationsManager;
			}

			return infoManager;
		}

		IInternalServicesProvider IArchiLayer.GetServiceProvider()
		{
			IInternalServicesProvider serviceManager = null;

			if (statesManager.FunctionCanBeLaunched(ArchitectureLayer.Architecture.States.Functions.ArchiLayer_GetServiceProvider))
			{
				serviceManager = servicesManager;
			}

			return serviceManager;
		}

		/// <summary>
		/// Gated on the same function as GetServiceProvider. The internal service must return at
		/// least two items, a true success flag first and the messenger second; any other result
		/// yields null.
		/// </summary>
		IAKUIMessaging IArchiLayer.GetUIMessengerProvider()
		{
			IAKUIMessaging uiMessaging = null;

			if (statesManager.FunctionCanBeLaunched(ArchitectureLayer.Architecture.States.Functions.ArchiLayer_GetServiceProvider))
			{
				object[] r = servicesManager.ExecuteInternalService("GetUIMessenger");
				if (r != null && r.Length > 1 && (bool)r[0])
				{
					uiMessaging = (IAKUIMessaging)r[1];
				}
			}

			return uiMessaging;
		}

		public event ArchitectureUpdatedHandler ArchitectureUpdated;
		#endregion Implements IArchi

		#region Operations ITKSurrogate

		/// <summary>
		/// Lit dans la DB de PS3 le contenu de la propriété ayant pour chemin relativePath
		/// Ajoute au chemin le préfixe "Components\\Dtms\\". 
		/// </summary>
		/// <param name="relativePath">Chemin relatif de la propriété</param>
		/// <returns>valeur de la propriété. Peut être null</returns>
		public string ReadPS3DBValue( string relativePath )
		{
			// The value is filled through the ref argument, and a failed read turns it into null
			// instead of leaving the empty string.
			string value = "";

			string path = CreatePathInPs3Db( relativePath );

			bool res = ps3DataBase.ReadPropertyValue( path, ref value );
			if( res == false )
			{
				value = null;
			}

			return value;
		}

		/// <summary>
		/// Lit dans la DB de PS3 le contenu de la propriété ayant pour chemin path
		/// </summary>
		/// <param name="path">Chemin  de la propriété /!\ le préfixe "Components\\Dtms\\" doit être inclus</param>
		/// <returns>valeur de la propriété. Peut être null</returns>
		public string ReadPS3DBValueFromRoot( string path )
		{
			// Same as ReadPS3DBValue, but the path is used exactly as given.
			string value = "";

			bool res = ps3DataBase.ReadPropertyValue( path, ref value );
			if( res == false )
			{
				value = null;
			}

			return value;
		}

		/// <summary>
		/// Ecrit dans la DB de PS3 le contenu de la propriété ayant pour chemin relativePath
		/// Ajoute au chemin le préfixe "Components\\Dtms\\". 
		/// </summary>
		/// <param name="relativePath">Chemin relatif de la propriété</param>
		/// <param name="propertyValue">valeur à écrire</param>
		/// <returns>true : écriture ok</returns>
		public bool WritePS3DBValue( string relativePath, string propertyValue )
		{
			string path = CreatePathInPs3Db( relativePath );

			return ps3DataBase.WritePropertyValue( path, propertyValue );
		}

		/// <summary>
		/// <see cref="ITKFeaturesSurrogate.GetPS3DBSubProperties"/>
		/// </summary>
		public Dictionary<string, string> GetPS3DBSubProperties( string propertyName )
		{
			string path = CreatePathInPs3Db( propertyName );
			return ps3DataBase.GetSubProperties( path );
		}

		/// <summary>
		/// <see cref="ITKFeaturesSurrogate.GetPS3DBSubPropertiesKeys"/>
		/// </summary>
		public List<string> GetPS3DBSubPropertiesKeys( string propertyName )
		{
			string path = CreatePathInPs3Db( propertyName );
			return ps3DataBase.GetSubPropertiesKeys( path );
		}

		#endregion Operations ITKSurrogate

		#region Operations privées

		/// <summary>
		/// With applicationId "App" and relative path "X" this builds Components\Dtms\App\X. A null
		/// applicationId appends nothing, which leaves a double separator.
		/// </summary>
		private string CreatePathInPs3Db( string relativePath )
		{
			StringBuilder path = new StringBuilder();

			path.Append( "Components\\Dtms\\" );
			path.Append( applicationId );
			path.Append( "\\" );
			path.Append( relativePath );

			return path.ToString();
		}


		// Renvoie false en cas de problème

		private bool DoInitialize( ITechnoLayer technoLayer, IRemoteInformationProvider remoteInfoProvider, string storedData, string appId, IFilesManager filesManager )
		{
			// The start time lets the elapsed time be added to totalDuration at the end, whether
			// or not initialization succeeded.
			DateTime t1 = DateTime.Now;

			bool kernelInitOk = true;

			try
			{
				_filesManager = filesManager as CommonTools.IO.FilesManager;

				modulesManager = new ModulesManager(this);
				servicesManager = new ArchitectureLayer.Services.ServicesManager(this, technoLayer);
				informationsManager = new Informations.InformationsManager(this,remoteInfoProvider);

				modulesManager.Initialize();
				servicesManager.Initialize();
				informationsManager.Initialize();

				// Notifications stay off until the starting handler turns them back on.
				informationsManager.AllowNotifications(false);

 				XmlDocument doc = new XmlDocument();
			    if( _filesManager != null )
				{
					// Without a CommonTools files manager the document stays empty.
					doc.Load(_filesManager.BinFolderAbsolutePath + Path.DirectorySeparatorChar + _KERNEL_CONFIGURATION_FILE_ID);
				}

				// The configuration's root element must be named StaticTopology.
				XmlNode rootNode = doc.SelectSingleNode("StaticTopology");

				// Resolves the namespace URI bound to the "appId" prefix; GetNamespaceOfPrefix
				// returns an empty string when no such binding exists, in which case the caller's
				// appId is used.
				applicationId = rootNode.GetNamespaceOfPrefix("appId"); 
				if(string.IsNullOrEmpty(applicationId))
				{
					applicationId = appId;
				}


				if (rootNode.Attributes != null)
				{
					XmlAttribute xa = rootNode.Attributes["moduleIdUpdateRequired"];
					if( xa!= null && !string.IsNullOrEmpty(xa.Value))
					{
						// bool.TryParse sets its out value to false on failure, so "true" gives
						// true while an unparsable text such as "yes" gives false, not the initial
						// true.
						bool value = true;
						bool.TryParse(xa.Value, out value);
						moduleIdUpdateRequired = value;
					}
				}
				modulesManager.LoadModulesTopology(doc);

				XmlDocument docContext = new XmlDocument();
				docContext.Load(_filesManager.BinFolderAbsolutePath + Path.DirectorySeparatorChar + _KERNEL_CONTEXT_FILE_ID);
				
				modulesManager.LoadModulesContext(docContext);

				if( kernelInitOk == true )
				{
					// Chargement des modules dynamiques spécifiques au Debug

					string tempConfigurationFilePath = Path.Combine( _filesManager.DataFolderAbsolutePath, "data\\DebugModule\\debug.config" );
					// The debug module is loaded only when both files exist. Existence is checked
					// inside the archive when the data folder is zipped and on disk otherwise, and
					// both files are then read through the files manager.
					string tempContextFilePath       = Path.Combine( _filesManager.DataFolderAbsolutePath, "data\\DebugModule\\debug.context" );

					bool debugModuleExists = false;
					if( _filesManager.DataFolderZipped )
					{
						debugModuleExists = _filesManager.IsFileExist( tempConfigurationFilePath ) && _filesManager.IsFileExist( tempContextFilePath );
					}
					else
					{
						debugModuleExists = File.Exists( tempConfigurationFilePath ) && File.Exists( tempContextFilePath );
					}
			
					if( debugModuleExists == true )
					{
						string configurationContent = _filesManager.BuildStringReader(tempConfigurationFilePath);
						string contextContent = _filesManager.BuildStringReader(tempContextFilePath);

						// Traitement des identifiants des Modules dynamiques pour ce domaine
						// On utilise l'identifiant du domaine dans lequel serons places les modules dynamiques

						contextContent = contextContent.Replace( "{DomainId}", this.DomainId );

						modulesManager.LoadDynamicModulesTopology( configurationContent, contextContent, true );
					}

					// Initialisation des TKS

					LoadTopology(storedData);
				}
			}
			catch (Exception e)
			{
				// Any exception aborts the remaining loading steps and marks initialization as
				// failed.
				servicesManager.NotifyError(ArchitectureLayer.Services.ErrorLevel.FatalError, _EXCEPTION_INITIALIZING.Replace("%1", GetExceptionMessage(e)));
				kernelInitOk = false;
			}

			// Registration happens even after a failure, so the registry can hold partly
			// initialized managers.
			RegisterManagers();

			DateTime t2 = DateTime.Now;
			TimeSpan d = t2 - t1;

			totalDuration += d;

			return kernelInitOk;
		}

		// Renvoie false en cas de problème

		private bool LoadTopology(string storedData)
		{
			// Null data skips the replay and returns false, but elements that are already loaded
			// are still initialized. Setting XmlResolver to null keeps the parser from resolving
			// external resources.
			bool kernelReplayOk = false;

			if (storedData != null)
			{
				XmlDocument doc = new XmlDocument();
				doc.XmlResolver = null;
				doc.LoadXml(storedData);

				kernelReplayOk = modulesManager.LoadModulesData(doc);				
			}

			modulesManager.InitializeLoadedArchitectureElements();

            return kernelReplayOk;			
		}

		private void LoadPredefinedTopology()
		{
			// The element id is the domain id followed by the fixed SystemDeviceModule suffix. The
			// method is found by reflection among public and non-public instance methods declared
			// on the element's own type, so the name must match exactly.
			object sysDevice = elementsProvider.GetElement(modulesManager.Id + "#SystemDeviceModule#SystemDeviceModule.DD.SystemDevice");

			if (sysDevice != null)
			{
				sysDevice.GetType().InvokeMember("LoadPredefinedTopolgy", BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.InvokeMethod, null, sysDevice, null);
			}
		}


		private string GetExceptionMessage( Exception exception )
		{
			string exceptionString = string.Empty;

			if (exception != null)
			{
				if (exception.InnerException != null)
				{
					exceptionString += GetExceptionMessage(exception.InnerException);
				}

                exceptionString = exceptionString + Environment.NewLine + exception.Message + Environment.NewLine + exception.StackTrace;
			}

			return exceptionString;
		}

		private void RegisterManagers()
		{
			elementsProvider.RegisterElement("ServiceManager", servicesManager);
			elementsProvider.RegisterElement("InformationsManager", informationsManager);
		}

		private void UnregisterManagers()
		{
			elementsProvider.UnregisterElement("ServiceManager");
			elementsProvider.UnregisterElement("InformationsManager");
		}

		private void DoPrepareToRelease()
		{
			try
			{
				// Modules are unloaded only if the RELEASING state is reached, but the three
				// managers are released and cleared either way.
				if (statesManager.WaitForState(States.States.RELEASING))
				{
					modulesManager.UnloadModules();
				}

				servicesManager.Release();
				informationsManager.Release();
				modulesManager.Release();

				UnregisterManagers();

				servicesManager = null;
				informationsManager = null;
				modulesManager = null;

				_filesManager = null;

			}
			catch (Exception e)
			{
				servicesManager.NotifyError(ArchitectureLayer.Services.ErrorLevel.FatalError, _EXCEPTION_PREPARINGTORELEASE.Replace("%1", GetExceptionMessage(e)));
			}
		}

		private string DoSave()
		{
			string storedData = string.Empty;

			try
			{
				// Saves only once the SAVING state is reached; otherwise the empty string is
				// returned.
				if (statesManager.WaitForState(States.States.SAVING))
				{
					XmlDocument doc = modulesManager.SaveModulesData();
					storedData = doc.InnerXml;
				}
			}
			catch (Exception e)
			{
				servicesManager.NotifyError(ArchitectureLayer.Services.ErrorLevel.FatalError, _EXCEPTION_SAVING.Replace("%1", GetExceptionMessage(e)));
			}

			return storedData;
		}

		#endregion Operations privees

		#region States management

		/// <summary>
		/// Starts the modules before enabling notifications and TK exchanges; the stopping handler
		/// turns those off before stopping the modules, the reverse order.
		/// </summary>
		private void StatesManager_StartingArchitecture()
		{
			AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;

			modulesManager.StartAllModules();

			informationsManager.AllowNotifications(true);
			servicesManager.AllowTKExchanges(true);
		}

		private void StatesManager_StoppingArchitecture()
		{
			informationsManager.AllowNotifications(false);
			servicesManager.AllowTKExchanges(false);

			modulesManager.StopAllModules();

			AppDomain.CurrentDomain.UnhandledException -= CurrentDomain_UnhandledException;
		}

		#endregion States management

		#region operations ArchitectureLayerSurrogate

		/// <summary>
		/// Raised only when there is at least one subscriber.
		/// </summary>
		public void NotifyArchitectureUpdated()
		{
			// Envoyer la notification d'Architecture Updated à l'appelant de la méthode InitializeFromData qui l'a déclenché.
			if(this.ArchitectureUpdated != null)
			{
				this.ArchitectureUpdated();
			}
		}

		#endregion operations ArchitectureLayerSurrogate

		#region IDisposable Members

		/// <summary>
		/// A second call finds statesManager null and only clears fields again. Removing a handler
		/// with a new delegate works because delegates with the same target and method compare
		/// equal.
		/// </summary>
		public void Dispose()
		{
			if( statesManager != null )
			{
				statesManager.Release();
				AppDomain.CurrentDomain.UnhandledException -= CurrentDomain_UnhandledException;
				statesManager.StartingArchitecture -= new ArchitectureLayer.Architecture.States.IStartingHandler( StatesManager_StartingArchitecture );
				statesManager.StoppingArchitecture -= new ArchitectureLayer.Architecture.States.IStoppingHandler( StatesManager_StoppingArchitecture );
			}

			statesManager           = null;
			servicesManager         = null;
			informationsManager     = null;
			modulesManager          = null;
			_filesManager           = null;
			kernelMessagesExecutor  = null;
			ps3DataBase             = null;
		}

		#endregion
	}
}
