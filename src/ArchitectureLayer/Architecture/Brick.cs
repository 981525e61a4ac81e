using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml;
using System.Xml.Schema;
using System.IO;
using ArchitectureLayer.Services;
using ArchitectureLayer.Informations;
using ArchitectureLayer.Architecture.Constants;
using ArchitectureLayer.Architecture.States;
using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Architecture.Serialization;
using ArchitectureLayer.Architecture.Shared;
using System.IO.IsolatedStorage;
using Tools.Xml;

namespace ArchitectureLayer.Architecture
{
	/// <summary>
	/// <para>Represents an assembly of metacomponents functioning</para>
	/// <para>Bricks can't be directly instantiated, you have to use inherited classes : 
	/// </para>
	/// <list type="bullet">
	/// <item>
	/// ProvidedHardwareBrick : represents an hardware brick directly representing a physical device, it exports only provided ports
	/// </item>
	/// <item>
	/// HardwareBrick : represents an hardware brick directly representing a physical device, it exports both provided and consumed ports
	/// A Brick constructor do nothing at all. All the construction must be done in the OnLoad
	/// method, because the OnLoad method is the only one to have all the parameters needed.
	/// </item>
	/// </list>
	/// </summary>
	public abstract class Brick : ArchitectureElement
	{
		// Warning : Brick extend ArchitectureElement and are ownened by ArchitectureOwner, but in ArchitectureOwner, ArchitectureElements are contain within a simple list of ArchitectureElement. So if Brick inherit from ArchitectureOwner all possibility of inheritance and uses ArchitectureOwnerMustLoadDataFile, ArchitectureOwnerMustInitialize.

		#region Attributes

		#region constants
		private const string _EXCEPTION_BRICKDATA_CORRUPTED = "BrickData corrupted (%1)";
		/// <summary>
		/// The %1 and %2 placeholders in these messages are filled by string.Replace at the throw
		/// sites, not by string.Format.
		/// </summary>
		private const string _EXCEPTION_WRONG_BRICKDATA = "Wrong BrickData name (%1 instead of %2)";
		private const string _EXCEPTION_BRICKDATA_VERSION_TOO_BIG = "BrickData version (%1) is greater than the  supported version(%2)";
		private const string _EXCEPTION_CONVERSION_CANCELED = "BrickData : canceled conversion from version %1 to version %2 (%3)";
		private const string _EXCEPTION_UNKNOWN_CONSUMED_PORT = "Brick (%1) does not require port %2";
		private const string _EXCEPTION_FATAL_LINK_ERROR = "Brick (%1) fatal link set on %2 (%3)";

		/// <summary>
		/// BrickData element name
		/// </summary>
		public const string _BRICKDATA_ELEMENT_NAME = "BrickData";
		/// <summary>
		/// BrickData element brickId attribute name
		/// </summary>
		public const string _BRICKDATA_BRICKID_ATTRIBUTE_NAME = "brickId";
		/// <summary>
		/// BrickData element version attribute name
		/// </summary>
		public const string _BRICKDATA_VERSION_ATTRIBUTE_NAME = "version";

		// Dynamic module id
		private const string _ModuleIdDynamicTag = "{moduleId}";
		/// <summary>
		/// Attribute read only on the first element that has attributes. A value of "false" there
		/// turns off {moduleId} substitution for the file.
		/// </summary>
		private const string _ReplaceModuleId = "replaceModuleId";
		#endregion
		#region provided ports, informations, services data structures

		/// <summary>
		/// Dictionary of provided ports.
		/// <para>Key : provided port id.</para>
		/// <para>Value : provided port object instance mapped on the provided port field.</para>
		/// </summary>
		protected Dictionary<string, IFunctionalPort> providedPorts = new Dictionary<string, IFunctionalPort>();
		/// <summary>
		/// Consumed port fieldInfos.
		/// </summary>
		protected Dictionary<string, ConsumedPortInformation> consumedPortInformations = new Dictionary<string, ConsumedPortInformation>();
		/// <summary>
		/// Architecture element on which this element depends.
		/// </summary>
		private readonly List<IArchitectureElement> architectureElementsToInitializeBefore = new List<IArchitectureElement>();

		#endregion

		#endregion

		#region constructors

		/// <summary>
		/// Constructor.
		/// </summary>
		protected Brick() {}

		#endregion

		#region abstract methods

		/// <summary>
		/// Custom loading code, using the brick configuration.
		/// </summary>
		/// <param name="architectureElementConfiguration">Configuration of this brick</param>
		protected abstract void Loading(XmlDocument architectureElementConfiguration);
		/// <summary>
		/// Custom initialization code.
		/// </summary>
		protected abstract void Initializing();
		/// <summary>
		/// Custom loading of the brick saved data.
		/// </summary>
		/// <param name="dataElement">Brick data element</param>
		protected abstract void LoadingData(XmlElement dataElement);
		/// <summary>
		/// Custom release code.
		/// </summary>
		protected abstract void Releasing();
		/// <summary>
		/// Custom saving of the brick data.
		/// </summary>
		/// <param name="savedDataElement">Brick data element to fill</param>
		protected abstract void Saving(XmlElement savedDataElement);
		/// <summary>
		/// Called when a consumed port is being released.
		/// </summary>
		/// <param name="consumedPortId">Id of the consumed port</param>
		/// <param name="releasingFunctionalPort">Port being released</param>
		protected abstract void PortReleasing(string consumedPortId, IFunctionalPort releasingFunctionalPort);
		/// <summary>
		/// Called when a consumed port has been initialized.
		/// </summary>
		/// <param name="consumedPortId">Id of the consumed port</param>
		/// <param name="initializedFunctionalPort">Port that finished its initialization</param>
		protected abstract void PortInitialized(string consumedPortId, IFunctionalPort initializedFunctionalPort);
		/// <summary>
		/// Called when the informations list of a domain changed.
		/// </summary>
		/// <param name="domainId">Id of the domain that changed its list.</param>
		/// <param name="addedInformations">Added informations</param>
		/// <param name="removedInformations">Removed informations</param>
		protected abstract void DomainInformationsListChanged(string domainId, List<string> addedInformations, List<string> removedInformations);
		/// <summary>
		/// Called when a remote domain is added.
		/// </summary>
		/// <param name="addedRemoteDomainId">Id of the added domain.</param>
		/// <param name="addedRemoteDomainInformationsList">Informations of the added domain.</param>
		protected abstract void RemoteDomainAdded(string addedRemoteDomainId, List<string> addedRemoteDomainInformationsList);
		/// <summary>
		/// Called when a remote domain is removed.
		/// </summary>
		/// <param name="removedRemoteDomainId">Id of the removed domain.</param>
		protected abstract void RemoteDomainRemoved(string removedRemoteDomainId);

		#endregion

		#region private and protected methods
		/// <summary>
		/// Loads the brick configuration and registers its ports, informations and services.
		/// </summary>
		/// <param name="architectureElementConfiguration">Configuration of this brick</param>
		protected override void OnLoad(XmlDocument architectureElementConfiguration)
		{
			//load custom configuration
			Loading(architectureElementConfiguration);
		
			//register PortsList
			RegisterFunctionalPorts();

			//register informations and services
			RegisterInformations();
			// Ports are registered after Loading because a provided port field must be
			// instantiated by Loading; a null field is rejected below.
			RegisterServices();
		}
		/// <summary>
		/// Populates provided ports list.
		/// </summary>
		private void RegisterFunctionalPorts()
		{
			// GetFields() without flags returns only public fields, so port fields must be public.
			// Services and informations are looked up among non-public instance fields instead.
			FieldInfo[] brickFields = this.GetType().GetFields();
			foreach (FieldInfo brickField in brickFields)
			{
				Object[] providedPortAttribute = brickField.GetCustomAttributes(typeof(ProvidedPort), true);
				Object[] consumedPortAttribute = brickField.GetCustomAttributes(typeof(ConsumedPort), true);
				// A field that has both attributes is treated only as a provided port.
				if (providedPortAttribute.Length > 0)
				{
					IFunctionalPort providedPort;
					ProvidedPort providedPortMetadata;
					try
					{
						providedPortMetadata = (ProvidedPort)providedPortAttribute[0];
						// A field whose value is not an IFunctionalPort fails the cast here and is
						// rethrown with the field name.
						providedPort = (IFunctionalPort)this.GetType().InvokeMember(brickField.Name, BindingFlags.GetField, null, this, new Object[0]);
					}
					catch (InvalidCastException)
					{
						throw new InvalidCastException("Provided port of field '" + brickField.Name + "' does not implement :" + typeof(IFunctionalPort));
					}
					if(providedPort == null)
					{
						throw new NullReferenceException("Provided port of attribute'" + brickField.Name + "' has not been instanciated in the Loading method.");
					}
					// The port id comes from the attribute, not the field name. Adding a second
					// field with the same published id throws from Dictionary.Add.
					providedPort.Id = providedPortMetadata.PublishedPortId;
					//add new provided port
					this.providedPorts.Add(providedPortMetadata.PublishedPortId, providedPort);
					this.elementOwner.RegisterProvidedPort(this.id, providedPortMetadata.PublishedPortId, providedPort);
				}
				else if (consumedPortAttribute.Length > 0)
				{
					ArchitectureLayer.Architecture.Attributes.ConsumedPort consumedPort = (ArchitectureLayer.Architecture.Attributes.ConsumedPort) consumedPortAttribute[0];
					ConsumedPortInformation consumedPortInformation = new ConsumedPortInformation(consumedPort, brickField);
					// Two consumed port fields with the same PortId make Dictionary.Add throw.
					this.consumedPortInformations.Add(consumedPortInformation.PortId, consumedPortInformation);
					this.elementOwner.RegisterConsumedPort(this.id, consumedPortInformation.PortId, brickField.FieldType);
				}
			}
		}
		/// <summary>
		/// Initializes each provided port.
		/// </summary>
		protected override void OnInitialize()
		{
			//custom initialization code
			Initializing();
			//initialize functional ports
			foreach (IFunctionalPort port in this.providedPorts.Values)
			{
				// Provided ports are initialized only after the custom Initializing code has run.
				port.Initialize();
			}
		}
		protected override void OnPostInitialize()
		{
			//custom post-initialization code
			PostInitializing();
		}
		protected override void OnPostLoadData()
		{
			//custom post-loading-data code
			PostLoading();
		}
		/// <summary>
		/// Code that execute right after initialization
		/// </summary>
		protected virtual void PostInitializing()
		{ }
		/// <summary>
		/// Code that execute right after the load data phase
		/// </summary>
		protected virtual void PostLoading()
		{ }
		/// <summary>
		/// Register Services.
		/// </summary>
		private void RegisterServices()
		{
			// Only non-public instance fields are scanned, so a public field marked
			// ProvidedService is never registered.
			FieldInfo[] brickFields = this.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance);
			foreach (FieldInfo brickField in brickFields)
			{
				Object[] providedServiceAttribute = brickField.GetCustomAttributes(typeof(ProvidedService), true);

				if (providedServiceAttribute.Length > 0)
				{
					// A value that is not a Service becomes null here and matches none of the
					// branches, so nothing is registered for it.
					Service service = brickField.GetValue(this) as Service;
					// Little trick in order to avoid type conflicts.
					if (typeof(SynchronousService).IsInstanceOfType(service))
					{
						this.kernel.ServicesManager.RegisterSynchronousService((SynchronousService)service);
					}
					else if (typeof(AsynchronousService).IsInstanceOfType(service))
					{
						this.kernel.ServicesManager.RegisterAsynchronousService((AsynchronousService)service);
					}
					else if (typeof(GraphicalService).IsInstanceOfType(service))
					{
						this.kernel.ServicesManager.RegisterGraphicalService((GraphicalService)service);
					}
				}
			}
		}

		/// <summary>
		/// Register Informations.
		/// </summary>
		private void RegisterInformations()
		{
			// Notifications stay off while the whole set of informations is registered and are
			// switched back on once the loop ends.
			this.kernel.InformationsManager.AllowNotifications(false);
			FieldInfo[] brickFields = this.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance);
			foreach (FieldInfo brickField in brickFields)
			{
				Object[] providedInformationAttribute = brickField.GetCustomAttributes(typeof(ProvidedInformation), true);

				if (providedInformationAttribute.Length > 0)
				{
					Information information = brickField.GetValue(this) as Information;
					this.kernel.InformationsManager.RegisterInformation(information);
				}
			}
			this.kernel.InformationsManager.AllowNotifications(true);
		}
		/// <summary>
		/// Unregisters all services registered by this brick.
		/// </summary>
		private void UnregisterServices()
		{
			this.kernel.ServicesManager.UnregisterServices(this);
		}
		/// <summary>
		/// Unregister Informations.
		/// </summary>
		private void UnregisterInformations()
		{
			this.kernel.InformationsManager.UnregisterInformations(this);
		}

		/// <summary>
		/// Load the brick data in the brick and in each port (to be done in the inherited class)
		/// </summary>
		protected override void OnLoadData(XmlElement brickSavedData)
		{
			// Checks that the given brickdata is not null.
			if (brickSavedData == null)
			{
				// Missing data is reported as corrupted rather than skipped.
				throw new XmlSchemaValidationException(_EXCEPTION_BRICKDATA_CORRUPTED.Replace("%1", "null"));
			}

			// Checks that the given element is a brick data element.
			if (!brickSavedData.Name.Equals(_BRICKDATA_ELEMENT_NAME))
			{
				throw new XmlSchemaValidationException(_EXCEPTION_BRICKDATA_CORRUPTED.Replace("%1", brickSavedData.OuterXml));
			}

			// Checks that brickId is known and corresponds to the current brickData
			string savedBrickId = XmlUtils.GetSafeAttribute(brickSavedData, _BRICKDATA_BRICKID_ATTRIBUTE_NAME);
			// GetSafeAttribute throws if brickId is absent or empty, so the comparison always has
			// a value.
			if (!(savedBrickId).Equals(this.id))
			{
				throw new Exception(_EXCEPTION_WRONG_BRICKDATA.Replace("%1", savedBrickId).Replace("%2", id));
			}

			// Checks that the compatibility version of the brick data file is less or equls as the implemented compatibility version
			bool okToGoOn = CheckDataCompatibility(brickSavedData);
			if (!okToGoOn)
			{
				// When the compatibility check says not to go on, LoadingData is never called.
				return;
			}

			// Converters form a chain from the saved version upward. For example, saved version 1
			// with converters 1→2 and 2→3 appends two new BrickData siblings, and LoadingData
			// receives the version 3 one. With an empty list, the original element is loaded
			// unchanged.
			List<SerializationConverterInformation> conversionRequired = this.converterInformations.GetConverters(SavedCompatibilityVersion);
			XmlElement previousBrickData;
			XmlElement currentBrickData = brickSavedData;
			foreach (SerializationConverterInformation conversion in conversionRequired)
			{
				previousBrickData = currentBrickData;
				// Each converted element is created in the same document and appended under the
				// same parent as the previous step, so the old versions stay in the tree.
				currentBrickData = brickSavedData.OwnerDocument.CreateElement(Brick._BRICKDATA_ELEMENT_NAME);
				previousBrickData.ParentNode.AppendChild(currentBrickData);
				currentBrickData.SetAttribute(Brick._BRICKDATA_VERSION_ATTRIBUTE_NAME, conversion.ToVersion.ToString());
				currentBrickData.SetAttribute(Brick._BRICKDATA_BRICKID_ATTRIBUTE_NAME, this.id);

				ISerializationConverter converter = conversion.LoadConverter();
				try
				{
					converter.Convert(previousBrickData, currentBrickData);
				}
				catch (Exception e)
				{
					// Only the converter's message is kept in the new exception.
					throw new Exception(_EXCEPTION_CONVERSION_CANCELED.Replace("%1", conversion.FromVersion.ToString()).Replace("%2", conversion.ToVersion.ToString()).Replace("%3", e.Message));
				}
			}
			LoadingData(currentBrickData);
		}

		public override void PrepareToInitialize()
		{
			// The list was filled by SetConsumedPort for ports flagged InitializationRequired.
			kernel.ModulesManager.RegisterInitializationDependencies(this, architectureElementsToInitializeBefore);
		}

		protected override void OnPrepareToRelease()
		{
			// Execute custome release code
			Releasing();

			// Releasing runs first, while consumed ports are still set and services still
			// registered.
			UnsubscribeOnFunctionalPorts();
			// Remove module initialization dependencies
			kernel.ModulesManager.UnregisterInitializationDependencies(this);
			// Removed provided informations
			UnregisterInformations();
			// Unsubscribe information changed event
			UnsubscribeInformationChanges();
			// Unregister provided services
			UnregisterServices();
			// Unregister element in element's provider
			kernel.ElementsProvider.UnregisterElement(this.FullId);

			// Clean up
			providedPorts.Clear();
			// Clearing happens after unsubscribing, which walks consumedPortInformations.
			consumedPortInformations.Clear();
			architectureElementsToInitializeBefore.Clear();
		}

		/// <summary>
		/// Unsubcribes brick on all its consumed ports
		/// </summary>
		private void UnsubscribeOnFunctionalPorts()
		{
			IFunctionalPort port;
			foreach (ConsumedPortInformation portInformation in consumedPortInformations.Values)
			{
				port = portInformation.ConsumedPort;
				if (port != null)
				{
					portInformation.ConsumedPort.Initialized -= FunctionalPort_Initialized;
					portInformation.ConsumedPort.Releasing -= FunctionalPort_Releasing;
				}
			}
		}
		/// <summary>
		/// Unsubcribes brick from InformationsList changes.
		/// </summary>
		private void UnsubscribeInformationChanges()
		{
			kernel.InformationsManager.UnsubscribeInformationChanges(this);
		}
		/// <summary>
		/// Saves specific data in the architecture xml saved data file
		/// </summary>
		/// <param name="parentData">The element in which the brick data is appended</param>
		public override void Save(XmlElement parentData)
		{
			XmlDocument doc = parentData.OwnerDocument;
			XmlElement brickData = doc.CreateElement(Brick._BRICKDATA_ELEMENT_NAME);
			brickData.SetAttribute(Brick._BRICKDATA_BRICKID_ATTRIBUTE_NAME, id);
			brickData.SetAttribute(Brick._BRICKDATA_VERSION_ATTRIBUTE_NAME, elementVersion.ToString());
			// The compatibility version is saved alongside the element version and is what
			// CheckDataCompatibility reads back.
			brickData.SetAttribute(_COMPATIBILITY_VERSION_ATTRIBUTE_NAME, this.dataCompatibilityVersion.ToString());
			parentData.AppendChild(brickData);

			Saving(brickData);
		}
		#region Functional ports methods

		/// <summary>
		/// Set or reset a port in one of consumed port.
		/// </summary>
		/// <param name="consumedPortId">Consumed port id in which <c>functionalPort</c> will be set</param>
		/// <param name="functionalPort">Port to set on <c>consumedPortId</c></param>
		public override void SetConsumedPort(string consumedPortId, IFunctionalPort functionalPort)
		{
			if (!consumedPortInformations.ContainsKey(consumedPortId))
			{
				throw new Exception(_EXCEPTION_UNKNOWN_CONSUMED_PORT.Replace("%1", id).Replace("%2", consumedPortId));
			}

			ConsumedPortInformation portInfo = consumedPortInformations[consumedPortId];
			try
			{
				// The field is set by reflection. A null value unsets the port.
				this.GetType().InvokeMember(portInfo.FieldInfo.Name, BindingFlags.SetField, null, this, new Object[] { functionalPort });
			}
			catch (Exception e)
			{
				throw new Exception(_EXCEPTION_FATAL_LINK_ERROR.Replace("%1", id).Replace("%2", consumedPortId).Replace("%3", e.Message), e);
			}
			portInfo.ConsumedPort = functionalPort;
			if (functionalPort != null)
			{
				functionalPort.Releasing += this.FunctionalPort_Releasing;
				functionalPort.Initialized += this.FunctionalPort_Initialized;
				// Dependencies are only ever added here. Unsetting a port does not remove its
				// owner.
				if (portInfo.InitializationRequired)
				{
					if (!architectureElementsToInitializeBefore.Contains(functionalPort.Owner))
					{
						architectureElementsToInitializeBefore.Add(functionalPort.Owner);
					}
				}
			}
		}
		/// <summary>
		/// If the port was not initialized when the brick originaly registered on it, the port will notify the brick that it is now initialized.
		/// </summary>
		/// <param name="initializedFunctionalPort">Port that finished its initialization</param>
		private void FunctionalPort_Initialized(IFunctionalPort initializedFunctionalPort)
		{
			// One port may be bound to several consumed ids, and each id gets its own callback.
			foreach (KeyValuePair<string, ConsumedPortInformation> portInfo in this.consumedPortInformations)
			{
				if (portInfo.Value.ConsumedPort == initializedFunctionalPort)
				{
					string consumedPortId = portInfo.Key;

					PortInitialized(consumedPortId, initializedFunctionalPort);
				}
			}
		}
		/// <summary>
		/// When a port notifies that it is destroyed force to an unset of the portInformation and delete the port, after unsubscribing
		/// </summary>
		/// <param name="releasingFunctionalPort">The port that is being released and notify this departure.</param>
		private void FunctionalPort_Releasing(IFunctionalPort releasingFunctionalPort)
		{
			foreach (KeyValuePair<string, ConsumedPortInformation> portInfo in this.consumedPortInformations)
			{
				if (portInfo.Value.ConsumedPort == releasingFunctionalPort)
				{
					string consumedPortId = portInfo.Key;

					PortReleasing(consumedPortId, releasingFunctionalPort);

					// Unsets the port.
					SetConsumedPort(consumedPortId, null);

					// Unsubscribe on relesing port.
					releasingFunctionalPort.Releasing -= this.FunctionalPort_Releasing;
					releasingFunctionalPort.Initialized -= this.FunctionalPort_Initialized;
				}
			}
		}
		#endregion

		#region Informations methods
		/// <summary>
		/// Notifiy when a DomainInformationList is changed.
		/// </summary>
		/// <param name="domainId">Id of the domain that changed his list.</param>
		/// <param name="addedInformations">Added Informations</param>
		/// <param name="removedInformations">Removed Informations</param>
		public override void NotifyDomainInformationsListChanged(string domainId, List<string> addedInformations, List<string> removedInformations)
		{
			this.DomainInformationsListChanged(domainId, addedInformations, removedInformations);
		}

		/// <summary>
		/// Notifiy when a Domain is added.
		/// </summary>
		/// <param name="addedRemoteDomainId">Id of the added.</param>
		/// <param name="addedRemoteDomainInformationsList">Informations of the added domain.</param>
		public override void NotifyDomainAdded(string addedRemoteDomainId, List<string> addedRemoteDomainInformationsList)
		{
			this.RemoteDomainAdded(addedRemoteDomainId, addedRemoteDomainInformationsList);
		}

		/// <summary>
		/// Notifiy when a Domain is Removed.
		/// </summary>
		/// <param name="removedRemoteDomainId">Id of the removed domain.</param>
		public override void NotifyDomainRemoved(string removedRemoteDomainId)
		{
			this.RemoteDomainRemoved(removedRemoteDomainId);
		}

		#endregion

		/// <summary>
		/// Execute placeholder replacment on an xml file by replacing the {moduleId} tag by the moduleId.
		/// </summary>
		/// <param name="moduleId">ModuleId for this schema.</param>
		/// <param name="schema">Path to the xsd.</param>
		/// <returns></returns>
		public XmlReader CheckAndUpdateModuleId(string moduleId, string fileToBeChecked, string schema, string errorMessgae, out string isoltaedStorageFileName)
		{
			ValidationEventHandlerState veh = new ValidationEventHandlerState();
			veh.UserMessage = errorMessgae;

			XmlReaderSettings settings = null;
			XmlReader reader = null;
			// A GUID name keeps temporary copies of different files from colliding in isolated
			// storage.
			string tempFilename = System.Guid.NewGuid().ToString();
			isoltaedStorageFileName = null;

			if (kernel != null)
			{
				settings = kernel.FilesManager.BuildXmlReaderSettings(schema,veh.ValidationEventHandler);
				reader = kernel.FilesManager.BuildXmlReader(fileToBeChecked, settings);
			}
			// A null ModuleIdUpdateRequired is treated the same as true.
			if ((!kernel.ModuleIdUpdateRequired.HasValue) || (kernel.ModuleIdUpdateRequired.Value))
			{
				bool replacementRequired = true;
				while (reader.Read())
				{
					if((reader.IsStartElement()) && (reader.NodeType == XmlNodeType.Element) && (reader.AttributeCount > 0))
					{
						string replacement = reader.GetAttribute(_ReplaceModuleId);
						if (!string.IsNullOrEmpty(replacement))
						{
							// TryParse sets replacementRequired to false for any unparseable
							// value.
							bool.TryParse(replacement, out replacementRequired);
						}
						// The reader is closed after the first attributed element. It is rebuilt
						// only when no replacement is wanted; otherwise it is replaced by a reader
						// on the rewritten copy.
						reader.Close();
						if ((replacementRequired == false) && (kernel != null))
						{
							reader = kernel.FilesManager.BuildXmlReader(fileToBeChecked, settings);
						}
						break;
					}
				}
				if (replacementRequired)
				{
					bool goBackward = false;
					StreamWriter sw = null;
					StreamReader steamReader = null;
					IsolatedStorageFile isoStorageFile = null;
					IsolatedStorageFileStream isfs = null;
					try
					{
						isoStorageFile = IsolatedStorageFile.GetUserStoreForAssembly();
						isfs = new IsolatedStorageFileStream(tempFilename, FileMode.Create, isoStorageFile);
						// The name is passed out so the caller can remove the copy with
						// DeleteIsolatedStorageFile.
						isoltaedStorageFileName = tempFilename;
						sw = new StreamWriter(isfs);
						steamReader = kernel.FilesManager.BuildStreamReader(fileToBeChecked);
						string lin;
						while ((lin = steamReader.ReadLine()) != null)
						{
							lin = lin.Replace(_ModuleIdDynamicTag, moduleId);
							sw.WriteLine(lin);
						}
						sw.Flush();
						isfs.Flush();

						steamReader.Close();

						// The stream must be rewound, because writing left it positioned at the
						// end.
						isfs.Seek(0, SeekOrigin.Begin);
						reader = XmlReader.Create(isfs, settings);
						isoStorageFile.Close();
					}
					catch (Exception)
					{
						goBackward = true;
					}
					finally
					{
						if (goBackward)
						{
							if (steamReader != null)
							{
								steamReader.Close();
							}
							if (sw != null)
							{
								sw.Close();
							}
							if (isfs != null)
							{
								isfs.Close();
							}
							if (isoStorageFile != null)
							{
								isoStorageFile.Close();
							}
							reader.Close();
						}
					}
					if (goBackward)
					{
						// When the isolated storage copy fails, substitution is done on the whole
						// file text instead.
						string stringReplaced = kernel.FilesManager.BuildStringReader(fileToBeChecked);
						stringReplaced = stringReplaced.Replace(_ModuleIdDynamicTag, moduleId);
						reader = XmlReader.Create(new StringReader(stringReplaced), settings);
					}
				}
			}
			return reader;
		}

		public void DeleteIsolatedStorageFile(string filename)
		{
			if (!string.IsNullOrEmpty(filename))
			{
				IsolatedStorageFile isoStorageFile = IsolatedStorageFile.GetUserStoreForAssembly();
				// GetFileNames matches a search pattern, so the exact name is compared before
				// deleting. A failed delete is ignored.
				string[] filenames = isoStorageFile.GetFileNames(filename);
				foreach(string file in filenames)
				{
					if(file == filename)
					{
						try
						{
							isoStorageFile.DeleteFile(filename);
						}
						catch(IsolatedStorageException)
						{
						}					
					}
				}
			}
		}
		#endregion

	}
}
