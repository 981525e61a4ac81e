using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.IsolatedStorage;
using System.Xml;
using System.Xml.Schema;

using ArchitectureLayer;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Services;

using CommonTools.IO;
using System.Runtime.CompilerServices;

using ParametersManager.Valorizations;
using ParametersManager.Valorizations.RemoteAccess;
using ParametersManager.Valorizations.Serializers;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizators;
using ParametersManager.Descriptors;
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Descriptors.File;
using ParametersManager.Descriptors.Loaders;
using ParametersManager.Descriptors.Model;
using ParametersManager.Operations;

namespace ParametersManager.Architecture
{
	/// <summary>
	/// Describes the ParametersManager a functionality that allow to load descriptions of parameters,
	/// and supply parameter managements.
	/// </summary>
	public class ParametersManagerBrick : Brick
	{
		#region Properties

		/// <summary>
		/// Set whether the valorization shall be done without encoder.
		/// </summary>
		public bool ValorizeWithoutEncoder
		{
			set { this.valorizeWithoutEncoder = value; }
		}

		public bool ValorizeWithAllProperties
		{
			set { this.valorizeWithAllProperties = value; }
		}

		public IList<string> SupportedDataTypes
		{
			get
			{
				return supportedDataTypes;
			}
		}
		#endregion

		#region Attributes

		/// <summary>
		/// Reference to the port used to acces to the parameter manager.
		/// </summary>
		[ProvidedPort(_PARAMETERS_MANAGER_PORT_NAME)]
		public IParametersManagerPort parameterManagerPort;

		/// <summary>
		/// The schema of the configuration file.
		/// </summary>
		protected List<string> configSchemas = new List<string>();

		/// <summary>
		/// The schema of the context file.
		/// </summary>
		protected List<string> contextSchemas = new List<string>();

		/// <summary>
		/// The remote mode activator.
		/// </summary>
		protected bool remoteMode;

		/// <summary>
		/// The schema of the saved data file.
		/// </summary>
		protected List<string> savedDataSchemas = new List<string>();

		/// <summary>
		/// A flags indicating if a valorization without encoder shall be done.
		/// </summary>
		protected bool valorizeWithoutEncoder;

		/// <summary>
		/// A flag indicating if a valorization shall inclluded all the parameters a group otherwise only the first level one
		/// </summary>
		protected bool valorizeWithAllProperties;

		/// <summary>
		/// The data types buffer of the configration file.
		/// </summary>
		protected string dataTypesFolder = String.Empty;

		/// <summary>
		/// The data type factories manager.
		/// </summary>
		protected readonly DataTypeFactoriesManager dataTypeFactoriesManager = new DataTypeFactoriesManager();

		/// <summary>
		/// The model buffers of the context file.
		/// </summary>
		protected readonly List<XmlNode> modelBuffers = new List<XmlNode>();

		/// <summary>
		/// The implicit operation buffer of the configration file.
		/// </summary>
		protected string operationsFolder = String.Empty;

		/// <summary>
		/// The operation factories manager.
		/// </summary>
		protected readonly OperationFactoriesManager operationFactoriesManager = new OperationFactoriesManager();

		/// <summary>
		/// The XML validation state.
		/// </summary>
		protected readonly XmlValidationState ConfigurationXmlValidationState = new XmlValidationState();

		/// <summary>
		/// The configuration node name of the configuration file.
		/// </summary>
		protected const string _DATA_TYPES_FOLDER_XML_ATTRIBUTE_NAME = "folder";

		/// <summary>
		/// The configuration node name of the configuration file.
		/// </summary>
		protected const string _DATA_TYPES_FOLDER_XML_NODE_NAME = "AdditionalDataTypesFolder";

		/// <summary>
		/// The configuration node name of the configuration file.
		/// </summary>
		protected const string _MODEL_BUFFER_XML_NODE_NAME = "ModelBuffer";

		/// <summary>
		/// The configuration node name of the configuration file.
		/// </summary>
		protected const string _MODEL_FILE_PATH_XML_NODE_NAME = "ModelFilePath";

		/// <summary>
		/// The configuration node name of the configuration file.
		/// </summary>
		protected const string _OPERATIONS_FOLDER_XML_ATTRIBUTE_NAME = "folder";

		private const string _defaultSettingsForCulturePMFile = "CulturePMFile";
		/// <summary>
		/// The configuration node name of the configuration file.
		/// </summary>
		protected const string _OPERATIONS_FOLDER_XML_NODE_NAME = "AdditionalOperationsFolder";

		/// <summary>
		/// The configuration node name of the configuration file.
		/// </summary>
		protected const string _PARAMETERS_MANAGER_PORT_NAME = "ParametersManager";

		/// <summary>
		/// The remote mode attribute name in context file.
		/// </summary>
		protected const string _REMOTE_MODE_XML_ATTRIBUTE_NAME = "activateRemoteMode";

		private const string _ContextXmlFileParametersManagerModelFilePathAttributeName = "file";
		private const string _ContextXmlFileParametersManagerModelCultureAttributeName = "culture";

		/// <summary>
		/// The schema of the base configuration file.
		/// </summary>
		protected const string _CONFIGURATION_XML_VALIDATION_BASE_SCHEMA_NAME = @".\data\Schemas\CommonFmk\ArchitectureLayer\modules.config.xsd";

		/// <summary>
		/// The schema of the configuration file.
		/// </summary>
		protected const string _CONFIGURATION_XML_VALIDATION_SCHEMA_NAME = @".\data\Schemas\CommonFmk\CommonDomain\ParametersManager\CD.PM.Config.xsd";

		/// <summary>
		/// The schema of the context file.
		/// </summary>
		protected const string _CONTEXT_XML_VALIDATION_SCHEMA_NAME = @".\data\Schemas\CommonFmk\CommonDomain\ParametersManager\CD.PM.context.xsd";

		/// <summary>
		/// The schema name of the model.
		/// </summary>
		protected const string _MODEL_XML_VALIDATION_SCHEMA_NAME = @".\data\Schemas\CommonFmk\CommonDomain\ParametersManager\CD.PM.ModelSchema.xsd";

		/// <summary>
		/// The schema of the saved data base file.
		/// </summary>
		protected const string _SAVE_XML_VALIDATION_BASE_SCHEMA_NAME = @".\data\Schemas\CommonFmk\ArchitectureLayer\SavedData.xsd";

		/// <summary>
		/// The schema of the saved data file.
		/// </summary>
		protected const string _SAVE_XML_VALIDATION_SCHEMA_NAME = @".\data\Schemas\CommonFmk\CommonDomain\ParametersManager\CD.PM.SavedData.xsd";

		/// <summary>
		/// An error message in case of bad config document.
		/// </summary>
		protected const string BrickConfigNotValid = @" : PM config not valid";

		/// <summary>
		/// An error message in case of bad context document.
		/// </summary>
		protected const string BrickContextNotValid = @" : PM context not valid";

		/// <summary>
		/// An error message in case of bad data document.
		/// </summary>
		protected const string BrickDataNotValid = @" : PM data not valid";

		/// <summary>
		/// The constant prefix used to valorize a parameter.
		/// </summary>
		private const string _CONSTANT_PREFIX = "Constant";

		/// <summary>
		/// The constant separator used to valorize a parameter.
		/// </summary>
		private const string _CONSTANT_SEPARATOR = "_";

		/// <summary>
		/// The configuration file attribute name of the encoder configuration file.
		/// </summary>
		protected const string _ENCODER_CONFIGURATION_FILE_XML_ATTRIBUTE_NAME = "encoderConfigurationFile";

		/// <summary>
		/// The configuration file node name of the encoder configuration file.
		/// </summary>
		protected const string _ENCODER_CONFIGURATION_FILE_XML_NODE_NAME = "FilesEncoders";

		/// <summary>
		/// The file converter manager.
		/// </summary>
		protected readonly FileConverterManager fileConverterManager;

		private readonly Dictionary<string, ModelDescriptor> modelDescriptors = new Dictionary<string, ModelDescriptor>();

		/// <summary>
		/// The model container/valtz.
		/// </summary>
		private readonly Dictionary<string, ParametersManager.Valorizations.Model.Model> models = new Dictionary<string, ParametersManager.Valorizations.Model.Model>();

		/// <summary>
		/// Xml root node of saved datas.
		/// </summary>
		protected XmlElement datasBuffer;

		/// <summary>
		/// The encoder configuration file path.
		/// </summary>
		protected string encoderConfigFile;

		/// <summary>
		/// The models buffer.
		/// </summary>
		protected List<string> modelFilePaths = new List<string>();

		/// <summary>
		/// The data types.
		/// </summary>
		protected IList<string> supportedDataTypes = new List<string>();

		/// <summary>
		/// The total duration of the models loading.
		/// </summary>
		protected TimeSpan totalDuration = TimeSpan.Zero;

		/// <summary>
		/// The external link domain changed manager.
		/// </summary>
		protected readonly ExternalLinkDomainChangedManager externalLinkDomainChangedManager = new ExternalLinkDomainChangedManager();

		#endregion

		#region Constructors

		/// <summary>
		/// Constructor of the <code>ParametersManagerBrick</code> class.
		/// </summary>
		public ParametersManagerBrick()
			: base()
		{
			fileConverterManager = new FileConverterManager();
			// The base schema is added before the specific one, so a specific schema that imports
			// the base finds it already in the set.
			configSchemas.Add(_CONFIGURATION_XML_VALIDATION_BASE_SCHEMA_NAME);
			configSchemas.Add(_CONFIGURATION_XML_VALIDATION_SCHEMA_NAME);
			contextSchemas.Add(_CONTEXT_XML_VALIDATION_SCHEMA_NAME);
			contextSchemas.Add(_MODEL_XML_VALIDATION_SCHEMA_NAME);
			savedDataSchemas.Add(_SAVE_XML_VALIDATION_BASE_SCHEMA_NAME);
			savedDataSchemas.Add(_SAVE_XML_VALIDATION_SCHEMA_NAME);
			// Saved data also checks against the model schema, since saved values embed model
			// elements.
			savedDataSchemas.Add(_MODEL_XML_VALIDATION_SCHEMA_NAME);
		}

		protected const string XML_PARAMETERS_ROOT_NODE = "Model";

		#endregion

		#region Methods

		/// <summary>
		/// Load the configuration.
		/// </summary>
		/// <param name="architectureElementConfiguration">The configuration of this parameters manager.</param>
		protected override void Loading(XmlDocument architectureElementConfiguration)
		{
			if (DocumentIsValid(architectureElementConfiguration, configSchemas))
			{
				DoLoadConfiguration(architectureElementConfiguration);
			}
		}

		/// <summary>
		/// Load the configuration.
		/// </summary>
		/// <param name="configDocument">The configuration of this parameters manager.</param>
		protected virtual void DoLoadConfiguration(XmlDocument configDocument)
		{
			XmlNode dataTypesNode = configDocument.DocumentElement.SelectSingleNode(ParametersManagerBrick._DATA_TYPES_FOLDER_XML_NODE_NAME);

			if (dataTypesNode != null)
			{
				// An AdditionalDataTypesFolder node without a "folder" attribute throws here; the
				// schema check in Loading is relied on to prevent that.
				dataTypesFolder = dataTypesNode.Attributes[ParametersManagerBrick._DATA_TYPES_FOLDER_XML_ATTRIBUTE_NAME].Value;
			}

			XmlNode operationsNode = configDocument.DocumentElement.SelectSingleNode(ParametersManagerBrick._OPERATIONS_FOLDER_XML_NODE_NAME);

			if (operationsNode != null)
			{
				operationsFolder = operationsNode.Attributes[ParametersManagerBrick._OPERATIONS_FOLDER_XML_ATTRIBUTE_NAME].Value;
			}

			XmlNode encoderNode = configDocument.DocumentElement.SelectSingleNode(ParametersManagerBrick._ENCODER_CONFIGURATION_FILE_XML_NODE_NAME);

			if (encoderNode != null)
			{
				encoderConfigFile = encoderNode.Attributes[ParametersManagerBrick._ENCODER_CONFIGURATION_FILE_XML_ATTRIBUTE_NAME].Value;
			}

			// The port is created only when the configuration is valid; with a document that is
			// not valid it stays null and later casts to ParametersManagerPort throw.
			this.parameterManagerPort = new ParametersManagerPort(this, this);
		}

		/// <summary>
		/// Require the XML validity of a document.
		/// </summary>
		/// <param name="xmlDocument">The document to check.</param>
		/// <param name="schemas">The list of path to schemas used to check the validity of the documents.</param>
		/// <returns>true if the document is valid, false otherway.</returns>
		protected virtual bool DocumentIsValid(XmlDocument xmlDocument, List<string> schemas)
		{
			bool isValid = true;
			// Check for null ref
			if (xmlDocument == null)
			{
				isValid = false;
			}
			// When the data folder is zipped, no schema is added and no validation runs, so any
			// non-null document is accepted as valid.
			if (isValid && !kernel.FilesManager.DataFolderZipped)
			{
				foreach (string schema in schemas)
				{
					string schemaPath = base.Kernel.GetFullAbsoluteDataPath(null, schema);
					// Schemas accumulate on the document's schema set; each call passes a fresh
					// document, so schemas from one call never reach another.
					xmlDocument.Schemas.Add(null, schemaPath);
				}
				// The handler is fetched here, which resets the shared validation state; IsValid
				// on the next line then reflects only this document's events.
				xmlDocument.Validate(this.ConfigurationXmlValidationState.ValidationEventHandler);
				isValid = ConfigurationXmlValidationState.IsValid;
			}

			if (!isValid)
			{
				// report error case
				XmlSchemaException lastException = ConfigurationXmlValidationState.LastException;
				string lastExceptionMessage = @"";
				if (lastException != null)
				{
					lastExceptionMessage = " : " + lastException.Message;
				}
				string schemaList = @"";
				foreach (string schema in schemas)
				{
					schemaList = schemaList + schema + " ";
				}
				// The whole document's XML is written into the error, so large model data can make
				// this message very long.
				this.kernel.ServicesManager.NotifyError(ErrorLevel.ERROR, this.FullId + @" : Document not valid (" + schemaList + ")" + lastExceptionMessage + Environment.NewLine + (xmlDocument != null ? xmlDocument.InnerXml : string.Empty) + Environment.NewLine);
			}

			return isValid;
		}

		/// <summary>
		/// Indicates that the architecture element should initialize its resources.
		/// </summary>
		protected override void Initializing()
		{
			// initializing data types manager
			string dataTypesFolderPath = base.Kernel.GetFullAbsoluteBinPath(this.dataTypesFolder);
			// An empty folder setting resolves to the bin path itself.
			this.dataTypeFactoriesManager.Initialize(dataTypesFolderPath);

			// initializing file encoder manager
			if (encoderConfigFile != null)
			{
				string encoderConfigFilePath = kernel.GetFullAbsoluteBinPath(encoderConfigFile);
				fileConverterManager.Initialize(encoderConfigFilePath, this.Kernel);
			}

			// initializing operation manager
			string operationsFolderPath = base.Kernel.GetFullAbsoluteBinPath(this.operationsFolder);
			this.operationFactoriesManager.Initialize(operationsFolderPath);


			// loading models from buffers
			int max = modelBuffers.Count;
			// Buffers are loaded before files; when both hold a model with the same id, the file
			// is merged into the descriptor already loaded from the buffer.
			for (int i = 0; i < max; i++)
			{
				XmlNode buffer = modelBuffers[i];

				XmlReaderSettings settingsModel = BuildModelReaderSettings();
				XmlReader xmlReader = XmlReader.Create(new XmlNodeReader(buffer), settingsModel);

				LoadModelFromXml(xmlReader);
			}

			// loading models from files
			int countModelurlList = modelFilePaths.Count;
			for (int i = 0; i < countModelurlList; i++)
			{
				string modelUrl = modelFilePaths[i];
				LoadModelFromFile(modelUrl);
			}

			// valorizing model descriptors
			foreach (ModelDescriptor modelDescriptor in modelDescriptors.Values)
			{
				ValorizeModelDescriptor(modelDescriptor);
			}

			// loading models datas
			if (datasBuffer != null)
			{
				// Saved data is loaded only after every descriptor has been valorized, so each
				// value finds its model; the buffer is then cleared so the same data is never
				// applied twice.
				LoadModelsDatas(datasBuffer.InnerXml);
				datasBuffer.RemoveAll();
				datasBuffer = null;
			}

			// The types of the models loaded from the context are published as for the models
			// loaded later, before PostInitializing may release their descriptors.
			UpdateDataTypesList();
		}

		/// <summary>
		/// Indicates that the architecture element should initialize its resources.
		/// Initialization of descriptors, after initialization of dependencies.
		/// </summary>
		protected override void PostInitializing()
		{
			// External links are resolved only here, after dependencies are initialized, because
			// they may point to elements outside this brick.
			foreach (var modelDescriptor in modelDescriptors.Values)
			{
				PostValorizeModelDescriptor(modelDescriptor);
			}
			foreach (KeyValuePair<string, ParametersManager.Valorizations.Model.Model> pair in models)
			{
				// release descriptor if required
				if (pair.Value.DescriptorReleaseEnabled)
				{
					if (modelDescriptors.ContainsKey(pair.Key))
					{
						modelDescriptors.Remove(pair.Key);
					}
					pair.Value.ReleaseDescriptor();
				}
			}
		}

		/// <summary>
		/// Load the datas.
		/// </summary>
		/// <param name="dataElement">The data element of this brick.</param>
		protected override void LoadingData(XmlElement dataElement)
		{
			// Before initialization the data is only cloned and kept; Initializing loads it once
			// the models exist, since values need their models to attach to.
			if (!this.isAlreadyInitialized && dataElement != null)
			{
				datasBuffer = (XmlElement)dataElement.Clone();
			}
			else
			{
				// The second null test repeats the first and has no effect.
				if (this.isAlreadyInitialized && dataElement != null && dataElement != null)
				{
					this.LoadModelsDatas(dataElement.InnerXml);
				}
			}
		}

		/// <summary>
		/// Release the ParametersManager.
		/// </summary>
		protected override void Releasing()
		{
			((ParametersManagerPort)parameterManagerPort).NotifyReleasing();
			foreach (var model in this.models.Values)
			{
				foreach (var configuration in model.GetConfigurations())
				{
					foreach (IParameter parameter in configuration.GetParameters())
					{
						ReleaseAttributes(parameter.GetAttributes());
					}
					ReleaseAttributes(configuration.GetAttributes());
				}
				foreach (var group in model.GetGroups())
				{
				   	ReleaseAttributes(group.GetAttributes());
				}
			}
			this.models.Clear();
			this.modelDescriptors.Clear();
			// After release the port is null, so any later Notify call or load that casts it
			// throws.
			this.parameterManagerPort = null;
		}


		private void ReleaseAttributes(Dictionary<string, IExtendedAttribute> attributes)
		{
			if (attributes != null)
			{
				foreach (KeyValuePair<string, IExtendedAttribute> attributeItem in attributes)
				{
					// release only attribute with same key that its id to avoid duplication
					if (attributeItem.Key == attributeItem.Value.Id)
					{
						attributeItem.Value.Release();
					}
				}
			}
		}

		/// <summary>
		/// Save the brick.
		/// </summary>
		/// <param name="savedDataElement">The saved data element of this brick.</param>
		protected override void Saving(XmlElement savedDataElement)
		{
			SaveModelsDatas(savedDataElement);
		}

		/// <summary>
		/// Indicates that a functional port is releasing.
		/// </summary>
		/// <param name="consumedPortId">The identifier of the functional port of this architecture element that is releasing.</param>
		/// <param name="releasingFunctionalPort">The functional port that is releasing.</param>
		protected override void PortReleasing(string consumedPortId, IFunctionalPort releasingFunctionalPort)
		{
		}

		/// <summary>
		/// Informations list of a remote domain changed.
		/// </summary>
		/// <param name="domainId"></param>
		/// <param name="addedInformations"></param>
		/// <param name="removedInformations"></param>
		protected override void DomainInformationsListChanged(string domainId, List<string> addedInformations, List<string> removedInformations)
		{
			this.externalLinkDomainChangedManager.DomainInformationsListChanged(domainId, addedInformations, removedInformations);
		}

		/// <summary>
		/// Domain added.
		/// </summary>
		/// <param name="addedRemoteDomainId"></param>
		/// <param name="addedRemoteDomainInformationsList"></param>
		protected override void RemoteDomainAdded(string addedRemoteDomainId, List<string> addedRemoteDomainInformationsList)
		{
			this.externalLinkDomainChangedManager.RemoteDomainAdded(addedRemoteDomainId, addedRemoteDomainInformationsList);
		}

		/// <summary>
		/// Domain removed.
		/// </summary>
		/// <param name="removedRemoteDomainId"></param>
		protected override void RemoteDomainRemoved(string removedRemoteDomainId)
		{
			this.externalLinkDomainChangedManager.RemoteDomainRemoved(removedRemoteDomainId);
		}

		/// <summary>
		/// The callback used before the release of the architecture element.
		/// </summary>
		public override void BeforeRelease()
		{
		}

		/// <summary>
		/// Start the parameters manager.
		/// </summary>
		public override void Start()
		{
		}

		/// <summary>
		/// Stop the parameters manager.
		/// </summary>
		public override void Stop()
		{
		}

		/// <summary>
		/// Load the context.
		/// </summary>
		/// <param name="elementContext">The context of this paramerters manager.</param>
		protected override void OnLoadContext(XmlElement elementContext)
		{
			if (elementContext != null)
			{
				XmlDocument contextDocument = new XmlDocument();
				contextDocument.InnerXml = elementContext.OuterXml;
				if (DocumentIsValid(contextDocument, contextSchemas))
				{
					DoLoadContext(contextDocument);
				}
			}
		}

		/// <summary>
		/// Load the context.
		/// </summary>
		/// <param name="contextDocument">The context of this paramerters manager.</param>
		protected virtual void DoLoadContext(XmlDocument contextDocument)
		{
			XmlElement contextElement = contextDocument.DocumentElement;
			XmlAttributeCollection attributes = contextElement.Attributes;
			XmlAttribute remoteModeAttribute = attributes[ParametersManagerBrick._REMOTE_MODE_XML_ATTRIBUTE_NAME];
			if (remoteModeAttribute != null)
			{
				// A value that is not a boolean leaves remoteMode false, because TryParse writes
				// false when it fails.
				Boolean.TryParse(remoteModeAttribute.Value, out this.remoteMode);
			}

			// get the model url list for each parameter manager in the context
			XmlNodeList modelFilePathNodes = contextElement.SelectNodes(ParametersManagerBrick._MODEL_FILE_PATH_XML_NODE_NAME);
			// The list is replaced, not extended, so a second context load drops the file paths of
			// the first; model buffers, by contrast, accumulate.
			this.modelFilePaths = this.RetreiveListOfPMSortByCulture(modelFilePathNodes, _ContextXmlFileParametersManagerModelFilePathAttributeName);

			// Loading of model buffers
			XmlNodeList modelBufferNodes = contextElement.SelectNodes(ParametersManagerBrick._MODEL_BUFFER_XML_NODE_NAME);
			foreach (XmlNode modelBufferNode in modelBufferNodes)
			{
				// Nodes are cloned so the stored buffers do not depend on the context document.
				this.modelBuffers.Add(modelBufferNode.Clone());
			}
		}

		/// <summary>
		/// Get the model descriptors of this architecture or null if no model descritors are available.
		/// </summary>
		/// <returns>The list of model descriptors. null if no model descriptors are available.</returns>
		public virtual IList<IModelDescriptor> GetModelDescriptors()
		{
			List<IModelDescriptor> modelDescriptorsList = new List<IModelDescriptor>();
			foreach (var item in this.modelDescriptors.Values)
			{
				modelDescriptorsList.Add(item);
			}
			return modelDescriptorsList;
		}

		/// <summary>
		/// Get the model descriptors of this architecture or null if no model descritors are available.
		/// </summary>
		/// <returns>The model descriptor. null if no model descriptors are available.</returns>
		public virtual IModelDescriptor GetModelDescriptor(string modelId)
		{
			IModelDescriptor item = null;
			bool modelDescriptorExist = this.modelDescriptors.ContainsKey(modelId);
			if (modelDescriptorExist)
			{
				item = this.modelDescriptors[modelId];
			}
			return item;
		}

		/// <summary>
		/// Get the models of this architecture or null if no models are available.
		/// </summary>
		/// <returns>The list of models. null if no models are available.</returns>
		public virtual IList<ParametersManager.Valorizations.Model.IModel> GetModels()
		{
			IList<ParametersManager.Valorizations.Model.IModel> modelsList = new List<ParametersManager.Valorizations.Model.IModel>();
			foreach (ParametersManager.Valorizations.Model.Model item in this.models.Values)
			{
				modelsList.Add(item);
			}
			return modelsList;
		}

		/// <summary>
		/// Get the model container/valtz of this architecture or null if no model with modelId is available.
		/// </summary>
		/// <returns>The model. null if no model with modelId is available.</returns>
		public virtual ParametersManager.Valorizations.Model.IModel GetModel(string modelId)
		{
			ParametersManager.Valorizations.Model.IModel item = null;
			bool modelDescriptorExist = this.models.ContainsKey(modelId);
			if (modelDescriptorExist)
			{
				item = this.models[modelId];
			}
			return item;
		}

		/// <summary>
		/// Get the valorized element identified by its path.
		/// </summary>
		/// <param name="elementFullPath">The element path to return.</param>
		/// <returns>The element. null if element not found.</returns>
		public virtual IElement GetElement(string elementFullPath)
		{
			IElement element = null;
			// Only paths whose first node is of type "MDL" resolve; any other type returns null.
			string firstPart = ElementPath._GetFirstNode(elementFullPath);
			string elementType = ElementPath._GetFirstElementType(firstPart);
			string elementId = ElementPath._GetFirstElementId(firstPart);

			switch (elementType)
			{
				case "MDL":
					if (this.models.ContainsKey(elementId))
					{
						element = this.models[elementId];
					}
					break;
			}
			if (element != null)
			{
				string restOfPath = ElementPath._RemoveFirstNode(elementFullPath);
				if (!string.IsNullOrEmpty(restOfPath))
				{
					element = element.GetChild(restOfPath);
				}
			}
			return element;
		}

		/// <summary>
		/// Get an operation at a given signature.
		/// </summary>
		/// <param name="signature">The signature of the operation to return.</param>
		/// <returns>The operation instance.</returns>
		public virtual IOperation GetOperation(OperationSignature signature)
		{
			return this.operationFactoriesManager.GetOperation(signature);
		}

		/// <summary>
		/// Builds a constant attribute.
		/// </summary>
		/// <param name="attributeValue">A string representation of the constant's value.</param>
		/// <param name="typeId">"int", "boolean", "double", "string", or "enum" the id of the data type.</param>
		/// <returns>An IAttribute instance representing the constant</returns>
		public virtual ParametersManager.Valorizations.Attributes.IAttribute BuildConstantAttribute(string attributeValue, string typeId)
		{
			// The constant name has the form Constant_<typeId>_<value>; for example, typeId "int"
			// with value "5" gives "Constant_int_5".
			System.Text.StringBuilder constantName = new System.Text.StringBuilder();
			constantName.Append(_CONSTANT_PREFIX);
			constantName.Append(_CONSTANT_SEPARATOR);
			constantName.Append(typeId);
			constantName.Append(_CONSTANT_SEPARATOR);
			constantName.Append(attributeValue);

			ParametersManager.Valorizations.Attributes.IAttribute constantAttribute = null;
			bool canParse = true;
			// Only the first model that defines typeId is consulted; the break stops the search
			// even when the value fails to parse.
			foreach (ParametersManager.Valorizations.Model.Model model in models.Values)
			{
				DataType datatypeHavingValueConstant = model.GetDataType(typeId) as DataType;
				if (datatypeHavingValueConstant != null)
				{
					canParse = datatypeHavingValueConstant.CanParse(attributeValue);
					if (canParse)
					{
						constantAttribute = datatypeHavingValueConstant.InstantiateAttribute(constantName.ToString(), true, attributeValue);
					}
					break;
				}
			}
			// look for the first datatype factory that will be able to create an implicit parameter
			if (constantAttribute == null)
			{
				// The factory is tried only when no model defined the type or the value parsed; a
				// parse failure in a model's type returns null without trying the factory.
				if (canParse)
				{
					if (dataTypeFactoriesManager.DataTypeFactories.ContainsKey(typeId))
					{
						// a factory exists for this data type
						IDataTypeFactory dataTypeFactory = dataTypeFactoriesManager.DataTypeFactories[typeId];
						DataType datatypeConstant = dataTypeFactory.InstantiateDataType(typeId) as DataType;
						if (datatypeConstant != null)
						{
							canParse = datatypeConstant.CanParse(attributeValue);
							if (canParse)
							{
								constantAttribute = datatypeConstant.InstantiateAttribute(constantName.ToString(), true, attributeValue);
							}
						}
					}
				}
			}
			return constantAttribute;
		}

		/// <summary>
		/// Get the operation signatures supported by this port.
		/// </summary>
		/// <returns>The operation signatures supported by this port.</returns>
		public virtual IList<OperationSignature> GetSupportedOperations()
		{
			return this.operationFactoriesManager.GetSupportedOperations();
		}

		/// <summary>
		/// Load a model from a file path and return its model descriptor.
		/// </summary>
		/// <param name="modelFilePath">The path to the model file.</param>
		/// <returns>The model descriptor.</returns>
		internal ModelDescriptor LoadModelFromFile(string modelFilePath)
		{
			DateTime startDate = DateTime.Now;
			ModelDescriptor modelDescriptor = null;

			XmlReader xmlReader = null;
			try
			{

				// When kernel is null the reader stays null and LoadModelFromXml returns null, so
				// no model loads, but the elapsed time is still added to totalDuration.
				if (modelFilePath != null && !string.IsNullOrEmpty(modelFilePath))
				{
					if (this.kernel != null)
					{
						xmlReader = this.kernel.FilesManager.BuildXmlReader(modelFilePath, BuildModelReaderSettings());
					}
					modelDescriptor = this.LoadModelFromXml(xmlReader);
				}
			}
			finally
			{
				if (xmlReader != null)
				{
					xmlReader.Close();
				}
			}

			DateTime endDate = DateTime.Now;
			TimeSpan duration = endDate - startDate;
			// totalDuration adds up the time spent on every file, including files that produced no
			// descriptor.
			totalDuration += duration;
			return modelDescriptor;
		}

		/// <summary>
		/// Load a model from a file and valorize it.
		/// </summary>
		/// <param name="modelFilePathsList">The path of the model.</param>
		/// <param name="modelDataBuffersList">The data buffer of the model.</param>
		public virtual void LoadModelsFromFiles(IList<string> modelFilePathsList, IList<string> modelDataBuffersList)
		{
			if (modelFilePathsList != null)
			{
				IList<ModelDescriptor> modelsDescriptorsList = new List<ModelDescriptor>();
				foreach (string modelFilePath in modelFilePathsList)
				{
					ModelDescriptor modelDescriptor = this.LoadModelFromFile(modelFilePath);

					if (modelDescriptor != null)
					{
						modelsDescriptorsList.Add(modelDescriptor);
					}
				}
				// valorizing model descriptors
				foreach (ModelDescriptor modelDescriptor in modelsDescriptorsList)
				{
					this.ValorizeModelDescriptor(modelDescriptor);
				}
			}

			if (modelDataBuffersList != null)
			{
				// load model
				foreach (string modelDataBuffer in modelDataBuffersList)
				{
					this.LoadModelsDatas(modelDataBuffer);
				}
			}
			// update data types list
			UpdateDataTypesList();

			foreach (KeyValuePair<string, ParametersManager.Valorizations.Model.Model> pair in models)
			{
				// release descriptor if required
				if (pair.Value.DescriptorReleaseEnabled)
				{
					if (modelDescriptors.ContainsKey(pair.Key))
					{
						modelDescriptors.Remove(pair.Key);
					}
					pair.Value.ReleaseDescriptor();
				}
			}
		}

		/// <summary>
		/// Update the list of data Types supported by the loaded models.
		/// </summary>
		protected virtual void UpdateDataTypesList()
		{
			// The old list is copied first so the added and removed types are worked out against
			// the state before this update.
			IList<string> currentSupportedDataTypes = new List<string>(this.supportedDataTypes);
			IList<string> addedDataTypesList = new List<string>();
			IList<string> removedDataTypesList = new List<string>();
			IList<string> dataTypesList = new List<string>();

			// search data types defined in all models
			foreach (IModelDescriptor modelDescriptor in this.modelDescriptors.Values)
			{
				foreach (IDataType dataType in modelDescriptor.GetDataTypes())
				{
					string dataTypeId = dataType.Id;
					// A type defined by several models is counted once, so it is reported as added
					// only once.
					if (!dataTypesList.Contains(dataTypeId))
					{
						dataTypesList.Add(dataTypeId);
						// add data type not already supported
						if (!currentSupportedDataTypes.Contains(dataTypeId))
						{
							addedDataTypesList.Add(dataTypeId);
						}
					}
				}
			}

			// search data types to remove
			foreach (string dataTypeId in currentSupportedDataTypes)
			{
				// remove only non exsting data types
				if (!dataTypesList.Contains(dataTypeId))
				{
					removedDataTypesList.Add(dataTypeId);
				}
			}

			// updating list
			this.supportedDataTypes = dataTypesList;

			// notify removed data types
			if (removedDataTypesList.Count > 0)
			{
				NotifyRemovedTypes(removedDataTypesList);
			}

			// notify added data types
			if (addedDataTypesList.Count > 0)
			{
				NotifyAddedTypes(addedDataTypesList);
			}
		}

		/// <summary>
		/// Notify added types.
		/// </summary>
		/// <param name="addedDataTypesList">The list of added data types.</param>
		protected virtual void NotifyAddedTypes(IList<string> addedDataTypesList)
		{
			((ParametersManagerPort)parameterManagerPort).NotifyAddedTypes(addedDataTypesList);
		}

		/// <summary>
		/// Notify removed types.
		/// </summary>
		/// <param name="removedDataTypesList">The list of removed data types.</param>
		protected virtual void NotifyRemovedTypes(IList<string> removedDataTypesList)
		{
			((ParametersManagerPort)parameterManagerPort).NotifyRemovedTypes(removedDataTypesList);
		}

		/// <summary>
		/// Load a model from a file and valorize it.
		/// </summary>
		/// <param name="modelBuffer">The buffer of the model.</param>
		/// <param name="modelDataBuffer">The data buffer of the model.</param>
		public virtual void LoadModelFromResource(string modelBuffer, string modelDataBuffer)
		{
			DateTime startDate = DateTime.Now;

			ModelDescriptor modelDescriptor = this.LoadModelFromResource(modelBuffer);

			// valorizing model descriptor
			this.ValorizeModelDescriptor(modelDescriptor);

			// loading model datas
			this.LoadModelsDatas(modelDataBuffer);

			// update data types list
			UpdateDataTypesList();

			if (modelDescriptor != null)
			{
				DateTime endDate = DateTime.Now;
				TimeSpan duration = endDate - startDate;
				totalDuration += duration;
			}

			if (modelDescriptor != null)
			{
				ParametersManager.Valorizations.Model.Model model = this.models.ContainsKey(modelDescriptor.Id) ? this.models[modelDescriptor.Id] : null;
				if (model != null && model.DescriptorReleaseEnabled)
				{
					model.ReleaseDescriptor();
					if (modelDescriptors.ContainsKey(modelDescriptor.Id))
					{
						modelDescriptors.Remove(modelDescriptor.Id);
					}
				}
			}
		}

		private ModelDescriptor UpdateModelDescriptorFromSubModelFiles(string moduleId, string fileDirectoryPath, string modelFilesNames)
		{
			ModelDescriptor modelDescriptor = null;
			if (!string.IsNullOrEmpty(modelFilesNames))
			{
				// Sub-model file names are separated by '|' and are relative to the main model's
				// folder; for example, "a.xml|b.xml" with folder "M" gives "M\a.xml" and then
				// "M\b.xml".
				string[] fileNames = modelFilesNames.Split('|');
				foreach (string fileName in fileNames)
				{
					// Compute path of the sub model file
					string modelFile = System.IO.Path.Combine(fileDirectoryPath, fileName);
					// Each file merges into the descriptor under the same id, so the result of the
					// last file is the complete merged descriptor; an empty name list returns
					// null.
					modelDescriptor = this.UpdateModuleDescriptor(moduleId, modelFile);
				}
			}

			return modelDescriptor;
		}

		private ModelDescriptor UpdateModuleDescriptor(string moduleId, string modelFilePath)
		{
			// Validation of the model xml file
			string xmlModelFilePath = base.Kernel.GetFullAbsoluteBinPath(ParametersManagerBrick._MODEL_XML_VALIDATION_SCHEMA_NAME);
			string errorMessage = string.Format("Model file {0} is not valid against the schema {1}", modelFilePath, xmlModelFilePath);
			string isolatedStorageFilePath = null;
			XmlReader modelReader = base.CheckAndUpdateModuleId(moduleId, modelFilePath, xmlModelFilePath, errorMessage, out isolatedStorageFilePath);
			try
			{
				return this.LoadModelFromXml(modelReader);
			}
			finally
			{
				if (modelReader != null)
				{
					modelReader.Close();
				}
				// A temporary isolated-storage copy made during the check is deleted once the
				// reader is closed.
				if (isolatedStorageFilePath != null)
				{
					base.DeleteIsolatedStorageFile(isolatedStorageFilePath);
				}
			}
		}

		/// <summary>
		/// Load a model from a file and valorize it.
		/// </summary>
		/// <param name="moduleId">The id of module that owns the file.</param>
		/// <param name="modelFilePath">The path of the model.</param>
		/// <param name="modelDataBuffer">The data buffer of the model.</param>
		public virtual void LoadModelFromResource(string moduleId, string modelFilePath, string modelDataBuffer)
		{
			DateTime startDate = DateTime.Now;

			// Validation of the model xml file
			string xmlModelFilePath = base.Kernel.GetFullAbsoluteBinPath(ParametersManagerBrick._MODEL_XML_VALIDATION_SCHEMA_NAME);
			string errorMessage = string.Format("Model file {0} is not valid against the schema {1}", modelFilePath, xmlModelFilePath);
			string isolatedStorageFilePath = null;
			XmlReader modelReader = base.CheckAndUpdateModuleId(moduleId, modelFilePath, xmlModelFilePath, errorMessage, out isolatedStorageFilePath);
			ModelDescriptor modelDescriptor;
			try
			{
				modelDescriptor = this.LoadModelFromXml(modelReader);

				// The sub-model files are read after the main model; if they return null, nothing
				// is valorized or loaded for this model.
				if (modelDescriptor != null && !string.IsNullOrEmpty(modelDescriptor.ModelFileNames))
				{
					// load the model from the submodule files
					string modelDirectoryPath = System.IO.Path.GetDirectoryName(modelFilePath);
					modelDescriptor = UpdateModelDescriptorFromSubModelFiles(moduleId, modelDirectoryPath, modelDescriptor.ModelFileNames);
				}
			}
			finally
			{
				if (modelReader != null)
				{
					modelReader.Close();
				}
				if (isolatedStorageFilePath != null)
				{
					this.DeleteIsolatedStorageFile(isolatedStorageFilePath);
				}
			}
			// Data load, type update and descriptor release run only when a descriptor was
			// obtained, so a file that is not valid adds no time to totalDuration.
			if (modelDescriptor != null)
			{
				// valorizing model descriptor
				this.ValorizeModelDescriptor(modelDescriptor);

				// loading model datas
				this.LoadModelsDatas(modelDataBuffer);

				// update data types list
				UpdateDataTypesList();

				DateTime endDate = DateTime.Now;
				TimeSpan duration = endDate - startDate;
				totalDuration += duration;

				ParametersManager.Valorizations.Model.Model model = this.models.ContainsKey(modelDescriptor.Id) ? this.models[modelDescriptor.Id] : null;
				if (model != null && model.DescriptorReleaseEnabled)
				{
					model.ReleaseDescriptor();
					if (modelDescriptors.ContainsKey(modelDescriptor.Id))
					{
						modelDescriptors.Remove(modelDescriptor.Id);
					}
				}
			}
		}

		/// <summary>
		/// Build the kernel reader settings according to the files manager mode.
		/// </summary>
		/// <returns>The reader settings</returns>
		protected virtual XmlReaderSettings BuildModelReaderSettings()
		{
			XmlReaderSettings settingsModel = null;
			if (this.kernel != null)
			{
				// Without kernel the settings are null, so readers built with them apply no model
				// schema.
				settingsModel = this.kernel.FilesManager.BuildXmlReaderSettings(this.kernel.GetFullAbsoluteBinPath(ParametersManagerBrick._MODEL_XML_VALIDATION_SCHEMA_NAME), null);
			}
			return settingsModel;
		}

		/// <summary>
		/// Load all models elements and compute valorization for each elements.
		/// </summary>
		/// <param name="xmlReader">The xmlDocument containing the model descriptor.</param>
		internal ModelDescriptor LoadModelFromXml(XmlReader xmlReader)
		{
			ModelDescriptor modelDescriptor = null;
			if (xmlReader != null)
			{
				// The first Read positions the reader; if it is not on the "Model" root, the
				// reader skips to the first "Model" element and goes past any declaration or
				// comment.
				xmlReader.Read();

				if (xmlReader.Name != XML_PARAMETERS_ROOT_NODE)
				{
					xmlReader.ReadToFollowing(XML_PARAMETERS_ROOT_NODE);
				}

				// Instantiate a model loader and use it to load xmlDocument.
				ModelLoader modelLoader = new ModelLoader(new Loader.LoadingContext(kernel.DomainId, parameterManagerPort, dataTypeFactoriesManager));
				if (modelLoader.CanLoad(xmlReader))
				{
					ModelDescriptor previousModelDescriptor = null;

					string modelId = modelLoader.ReadItemId(xmlReader);
					// An existing descriptor with the same id is handed to the loader to be
					// extended, not replaced; it is added to the dictionary only when the loader
					// returns a different instance.
					if (modelDescriptors.ContainsKey(modelId))
					{
						previousModelDescriptor = modelDescriptors[modelId];
					}
					XmlReader modelSubtree = xmlReader.ReadSubtree();
					// ReadSubtree starts before its root, so one Read is needed to put the loader
					// on the Model element; an empty subtree leaves the descriptor null.
					bool readValue = modelSubtree.Read();
					if (readValue)
					{
						modelDescriptor = modelLoader.LoadModel(previousModelDescriptor, modelSubtree);
					}
					modelSubtree.Close();
					if (modelDescriptor != null && modelDescriptor != previousModelDescriptor)
					{
						// Add throws if the loader returns a new instance for an id that is
						// already present.
						modelDescriptors.Add(modelDescriptor.Id, modelDescriptor);
					}
				}
			}

			return modelDescriptor;
		}

		/// <summary>
		/// get the model url list for each parameter manager in the context with taking care of the Culture
		/// If set a the culture vide then the file urlPath is reted
		/// </summary>
		private List<string> RetreiveListOfPMSortByCulture(XmlNodeList xmlNodesList, string PMFileAttribute)
		{
			// retreive culture
			// when culture = UI culture then use its PM file else oterway use urlPath otherway.
			CultureInfo currentCulture = kernel.ServicesManager.GetUICulture();
			// With no UI culture the value "unknown" matches no culture attribute, so the default
			// path is always used.
			String realCulture = "unknown";
			if (currentCulture != null)
			{
				realCulture = currentCulture.LCID.ToString();
			}


			// retreive file path list.
			List<string> fileList = new List<string>();

			int countNodes = xmlNodesList.Count;
			for (int i = 0; i < countNodes; i++)
			{
				string urlPath = string.Empty;
				string pmFile = null;

				XmlNode xmlNode = xmlNodesList[i];

				// get url path
				XmlAttributeCollection nodeAttributes = xmlNode.Attributes;
				XmlAttribute nodeAttribute = nodeAttributes[PMFileAttribute];
				if (nodeAttribute != null)
				{
					urlPath = nodeAttribute.Value;
				}

				//search if a file is defined for a PM for the ui culture
				XmlNodeList cultureNodeList = xmlNode.SelectNodes(_defaultSettingsForCulturePMFile);
				int countCultureNodes = cultureNodeList.Count;
				for (int j = 0; j < countCultureNodes; j++)
				{
					XmlNode childXmlNode = cultureNodeList[j];

					XmlAttributeCollection childNodeAttributes = childXmlNode.Attributes;
					string culture = string.Empty;

					XmlAttribute cultureAttribute = childNodeAttributes[_ContextXmlFileParametersManagerModelCultureAttributeName];
					if (cultureAttribute != null)
					{
						culture = cultureAttribute.Value;
					}
					// When several children match and their files exist, the last one wins,
					// because pmFile is overwritten.
					if (culture == realCulture)
					{
						cultureAttribute = childNodeAttributes[_ContextXmlFileParametersManagerModelFilePathAttributeName];
						if (cultureAttribute != null)
						{
							string cultureFilePath = cultureAttribute.Value;
							string fullAbsoluteCultureFilePath = base.Kernel.GetFullAbsoluteDataPath(this, cultureFilePath);
							bool fileExist;
							// specific part of Zip folder
							if (base.Kernel.FilesManager.DataFolderZipped)
							{
								fileExist = kernel.FilesManager.IsFileExist(fullAbsoluteCultureFilePath);
							}
							// or not
							else
							{
								fileExist = File.Exists(fullAbsoluteCultureFilePath);
							}

							if (fileExist)
							{
								pmFile = fullAbsoluteCultureFilePath;
							}
						}
					}
				}
				if (pmFile == null)
				{
					// else return default path

					string urlRelativePath = base.Kernel.GetFullAbsoluteDataPath(this, urlPath);
					fileList.Add(urlRelativePath);
				}
				else
				{
					fileList.Add(pmFile);
				}
			}
			return fileList;
		}

		/// <summary>
		/// Load a model and all elements.
		/// </summary>
		/// <param name="buffer">The model descriptor buffer.</param>
		/// <returns>The model descriptor.</returns>
		internal ModelDescriptor LoadModelFromResource(string buffer)
		{
			ModelDescriptor modelDescriptor = null;
			if (buffer != null)
			{
				// The reader created here is never closed by this method.
				XmlReader xmlReader = XmlReader.Create(new StringReader(buffer), BuildModelReaderSettings());
				modelDescriptor = this.LoadModelFromXml(xmlReader);
			}
			return modelDescriptor;
		}

		/// <summary>
		/// Remove a model descriptor from this architecture.
		/// </summary>
		/// <param name="modelId">The Id of the model to remove.</param>
		public virtual void UnloadModel(string modelId)
		{
			if (modelId != null)
			{
				bool modelDescriptorExist = this.modelDescriptors.ContainsKey(modelId);
				if (modelDescriptorExist)
				{
					// Both the descriptor and the model are removed, then data types are
					// recounted, so types defined only by this model are reported as removed.
					this.modelDescriptors.Remove(modelId);
				}

				modelDescriptorExist = this.models.ContainsKey(modelId);
				if (modelDescriptorExist)
				{
					this.models.Remove(modelId);
				}
			}
			// update data types list
			UpdateDataTypesList();
		}

		/// <summary>
		/// Load elements datas.
		/// </summary>
		/// <param name="modelDatas">The xmlDocument containing models datas.</param>
		public virtual void LoadModelsDatas(string modelDatas)
		{
			if (modelDatas != null)
			{
				XmlDocument savedDatasDocument = new XmlDocument();
				// A null resolver keeps LoadXml from fetching external DTDs or entities named in
				// the saved data.
				savedDatasDocument.XmlResolver = null;
				savedDatasDocument.LoadXml(modelDatas);
				this.LoadModelsDatas(savedDatasDocument.DocumentElement);
			}
		}

		/// <summary>
		/// Load elements datas using an xmlElement.
		/// </summary>
		/// <param name="xmlElement">The xmlElement containing models datas</param>
		public virtual void LoadModelsDatas(XmlElement xmlElement)
		{
			if (xmlElement != null)
			{
				XmlDocument savedDatasDocument = new XmlDocument();
				// The element is copied into a new document so the zipped-node rewrite and the
				// schema set never touch the caller's element.
				savedDatasDocument.InnerXml = xmlElement.OuterXml;
				if (savedDatasDocument.HasChildNodes)
				{
					XmlElement parametersManagerDataXmlElement = savedDatasDocument.ChildNodes[0] as XmlElement;
					// Only a root named "ParametersManagerData" is searched for zipped data; any
					// other root goes to validation unchanged.
					if (parametersManagerDataXmlElement != null && parametersManagerDataXmlElement.Name == "ParametersManagerData")
					{
						// Before deserializing, check if we are in the zipped data folders case, and if so we need to uncompress the saved datas
						XmlNodeList zippedModelDatasNodes = parametersManagerDataXmlElement.GetElementsByTagName("ZippedModelData");
						List<XmlElement> uncompressedModelDataNodes = new List<XmlElement>();
						List<XmlElement> preExistingZippedModelDataNodes = new List<XmlElement>();
						foreach(XmlNode node in zippedModelDatasNodes)
						{
							XmlElement element = node as XmlElement;
							if (element != null)
							{
								// Zipped model data is decompressed into plain ModelData elements
								// before validation, so the saved-data schemas only ever see
								// uncompressed content.
								string uncompressedContent = CommonTools.IO.FilesManager.Decompress(node.InnerText);

								XmlElement uncompressedModelDataNode = savedDatasDocument.CreateElement("ModelData");
								uncompressedModelDataNode.SetAttribute("modelId", element.GetAttribute("modelId"));
								uncompressedModelDataNode.InnerXml = uncompressedContent;
								// Zipped nodes are gathered first and removed afterwards because
								// GetElementsByTagName returns a live list; removing inside the
								// loop above would skip nodes.
								preExistingZippedModelDataNodes.Add(element);
								uncompressedModelDataNodes.Add(uncompressedModelDataNode);
							}
						}
						foreach(XmlElement zippedModelDataNode in preExistingZippedModelDataNodes)
						{
							parametersManagerDataXmlElement.RemoveChild(zippedModelDataNode);
						}
						foreach (XmlElement modelDataNode in uncompressedModelDataNodes)
						{
							// Uncompressed nodes are appended at the end, so their order relative
							// to ModelData that was already uncompressed changes.
							parametersManagerDataXmlElement.AppendChild(modelDataNode);
						}
					}
				}
				if (this.DocumentIsValid(savedDatasDocument, this.savedDataSchemas))
				{
					this.DoLoadModelDatas(savedDatasDocument);
				}
			}
		}

		/// <summary>
		/// Load the context.
		/// </summary>
		/// <param name="savedDataDocument">The saved data document.</param>
		protected virtual void DoLoadModelDatas(XmlDocument savedDataDocument)
		{
			XmlElement modelElement = savedDataDocument.DocumentElement;
			ParametersManagerSerializer modelElementSerializer = new ParametersManagerSerializer(new Serializer.SerializationContext(savedDataDocument, parameterManagerPort));
			if (modelElementSerializer.CanLoad(modelElement))
			{
				modelElementSerializer.Load(modelElement);
			}
		}

		/// <summary>
		/// Save all model datas.
		/// </summary>
		protected virtual void SaveModelsDatas(XmlElement xmlElement)
		{
			if (xmlElement != null)
			{
				ParametersManagerSerializer serializer = new ParametersManagerSerializer(new Serializer.SerializationContext(xmlElement.OwnerDocument, parameterManagerPort));
				XmlElement modelElement = serializer.Save();
				if (modelElement != null)
				{
					xmlElement.AppendChild(modelElement);
				}
			}
		}

		/// <summary>
		/// Save models datas and return te result as a xml string. 
		/// </summary>
		/// <returns>The xml result.</returns>
		public virtual string SaveModelDatas(string modelId)
		{
			string modelBuffer = string.Empty;
			if (modelId != null)
			{
				bool modelExist = this.models.ContainsKey(modelId);
				if (modelExist)
				{
					ParametersManager.Valorizations.Model.Model model = this.models[modelId];
					// A throwaway document owns the saved element; only its XML text is returned,
					// and an unknown or null id gives the empty string.
					ModelSerializer serializer = new ModelSerializer(new Serializer.SerializationContext(new XmlDocument(), parameterManagerPort));
					XmlElement savedModelElement = serializer.Save(model);
					if (savedModelElement != null)
					{
						modelBuffer = savedModelElement.OuterXml;
					}
				}
			}
			return modelBuffer;
		}

		#endregion

		#region Valorization functions

		/// <summary>
		/// Valorize a model descriptor if possible.
		/// </summary>
		/// <param name="modelDescriptor">The model descriptor to valorize.</param>
		internal void ValorizeModelDescriptor(ModelDescriptor modelDescriptor)
		{
			if (modelDescriptor != null)
			{
				Valorizator.ValorizationContext valorizationContext = new Valorizator.ValorizationContext(this.fileConverterManager);
				valorizationContext.ParametersManager = this.parameterManagerPort;
				valorizationContext.InformationsManager = this.kernel.InformationsManager;
				valorizationContext.ServicesManager = kernel.ServicesManager;
				valorizationContext.ArchitectureOwner = this;
				valorizationContext.ExternalLinkDomainChangedManager = this.externalLinkDomainChangedManager;
				valorizationContext.WithoutEncoder = this.valorizeWithoutEncoder;
				valorizationContext.ValorizeWithAllProperties = this.valorizeWithAllProperties;

				// Valorization of the Model
				ModelValorizator modelValorizator = new ModelValorizator(valorizationContext);
				Valorizations.Model.Model initialModel = null;
				bool modelExist = this.models.ContainsKey(modelDescriptor.Id);
				if (modelExist)
				{
					initialModel = this.models[modelDescriptor.Id];
				}
				ParametersManager.Valorizations.Model.Model model = modelValorizator.Valorize(initialModel, modelDescriptor, this.FullId);
				// A new instance is added under its id; when the valorizator updated the existing
				// model, the dictionary already holds it.
				if (model != null && model != initialModel)
				{
					this.models.Add(model.Id, model);
				}
				// If the valorizator returns null, this call throws; the code assumes a model is
				// always returned.
				model.UpdateLinks();
				// fire the modelLoaded
				((ParametersManagerPort)parameterManagerPort).NotifyModelLoaded(model);
			}
		}

		/// <summary>
		/// Valorize a model descriptor if possible.
		/// </summary>
		/// <param name="modelDescriptor">The model descriptor to valorize.</param>
		internal void PostValorizeModelDescriptor(ModelDescriptor modelDescriptor)
		{
			if (modelDescriptor != null)
			{
				ParametersManager.Valorizations.Model.Model model = null;
				bool modelExist = this.models.ContainsKey(modelDescriptor.Id);
				if (modelExist)
				{
					model = this.models[modelDescriptor.Id];
					model.UpdateExternalLinks(this);
				}
			}
		}

		#endregion

		protected override void PortInitialized(string consumedPortId, IFunctionalPort initializedFunctionalPort) { }

		/// <summary>
		/// Forwards remote-domain changes to links that subscribe to DomainChangedEvent during
		/// valorization; an empty added or removed list raises no event.
		/// </summary>
		protected class ExternalLinkDomainChangedManager : ParametersManager.Valorizators.Valorizator.IExternalLinkDomainChangedManager
		{
			/// <summary>
			/// Subscribing and unsubscribing lock on the instance, but raising reads the field
			/// without a lock, so a handler removed at that moment can still be called.
			/// </summary>
			[method: MethodImpl(MethodImplOptions.Synchronized)]
			public event ExternalLinkManagerRemote.DomainChangedHandler DomainChangedEvent;

			public void DomainInformationsListChanged(string domainId, IList<string> addedInformations, IList<string> removedInformations)
			{
				if (this.DomainChangedEvent != null)
				{
					if (addedInformations.Count != 0)
					{
						this.DomainChangedEvent(this, new ExternalLinkManagerRemote.DomainChangedDefaultEventArgs(ExternalLinkManagerRemote.DomainChangedBaseEventArgs.ChangeType.InformationsAdded, domainId, addedInformations));
					}
					if (removedInformations.Count != 0)
					{
						this.DomainChangedEvent(this, new ExternalLinkManagerRemote.DomainChangedDefaultEventArgs(ExternalLinkManagerRemote.DomainChangedBaseEventArgs.ChangeType.InformationsRemoved, domainId, removedInformations));
					}
				}
			}

			public void RemoteDomainAdded(string addedRemoteDomainId, IList<string> addedRemoteDomainInformationsList)
			{
				// A remote domain added with no informations raises no event at all.
				if (this.DomainChangedEvent != null && addedRemoteDomainInformationsList.Count != 0)
				{
					this.DomainChangedEvent(this, new ExternalLinkManagerRemote.DomainChangedDefaultEventArgs(ExternalLinkManagerRemote.DomainChangedBaseEventArgs.ChangeType.InformationsAdded, addedRemoteDomainId, addedRemoteDomainInformationsList));
				}
			}

			public void RemoteDomainRemoved(string removedRemoteDomainId)
			{
				if (this.DomainChangedEvent != null)
				{
					// Removing a domain always raises an event, with a null information list.
					this.DomainChangedEvent(this, new ExternalLinkManagerRemote.DomainChangedDefaultEventArgs(ExternalLinkManagerRemote.DomainChangedBaseEventArgs.ChangeType.DomainRemoved, removedRemoteDomainId, null));
				}
			}
		}

		protected class XmlValidationState
		{
			#region Bricks Loaders

			private bool isValid = false;
			private XmlSchemaException lastException = null;

			public ValidationEventHandler ValidationEventHandler
			{
				// Reading this getter resets the validity flag and last exception, so
				// DocumentIsValid must fetch the handler before calling Validate and read IsValid
				// only afterwards; reading IsValid without a fresh handler returns the result of
				// the previous document.
				get
				{
					this.isValid = true;
					this.lastException = null;
					return new ValidationEventHandler(InternalValidationEventHandler);
				}
			}

			public bool IsValid
			{
				get
				{
					return this.isValid;
				}
			}

			private void InternalValidationEventHandler(object sender, System.Xml.Schema.ValidationEventArgs eventArguments)
			{
				this.isValid = false;
				this.lastException = eventArguments.Exception;
			}

			public System.Xml.Schema.XmlSchemaException LastException
			{
				get { return this.lastException; }
			}
			#endregion
		}
	}

}
