/*
 * Parses a "ComponentList" XML configuration through a fixed tree of CustomNodeReader instances:
 * the root reader has "ComponentContainer" children, and each container has five typed descriptor
 * children. Reading a container stores its id attribute in CurrentComponentId. Each descriptor
 * handler then looks up that id in the ComponentManager and reuses the component stored there if
 * it has the matching type, or creates and initializes a new one and may add it. It then hands the
 * XmlReader to the component's own LoadConfiguration. The descriptor handlers depend on the id
 * left by the most recent container read, so that shared field ties the two levels together.
 */
namespace DeviceView.CommandPanel.Commands.Generic.Component
{
	// Imports
	using System.Xml;
	using ArchitectureLayer.Architecture;
	using Tools;
	using Tools.Xml;

	/// <summary>
	/// All Load methods are virtual, so a subclass can change how one descriptor type is handled
	/// without rebuilding the reader tree.
	/// </summary>
	public class ComponentLoader
	{
		// Constants
		public const string _RootXmlNodeName = "ComponentList";
		/// <summary>
		/// The element names below are also the names given to the matching providers, and each
		/// descriptor handler passes them on to the component it loads.
		/// </summary>
		public const string _ComponentContainerXmlNodeName = "ComponentContainer";
		public const string _BoolDataComponentDescriptorXmlNodeName = "BoolDataComponentDescriptor";
		public const string _EnumYesNoDataComponentDescriptorXmlNodeName = "EnumYesNoDataComponentDescriptor";
		public const string _StringDataComponentDescriptorXmlNodeName = "StringDataComponentDescriptor";
		public const string _ColorStringDataComponentDescriptorXmlNodeName = "ColorStringDataComponentDescriptor";
		public const string _UnsignedShortDataComponentDescriptorXmlNodeName = "UnsignedShortDataComponentDescriptor";

		/// <summary>
		/// This is the default for ComponentIdXmlAttributeName; the instance copy can be replaced
		/// per loader.
		/// </summary>
		public const string _ComponentIdXmlAttributeName = "ComponentId";

		private const string _FunctionNameLoadBoolDataComponent = "LoadBoolDataComponent";
		private const string _FunctionNameLoadEnumYesNoDataComponent = "LoadEnumYesNoDataComponent";
		private const string _FunctionNameLoadStringDataComponent = "LoadStringDataComponent";
		private const string _FunctionNameLoadColorStringDataComponent = "LoadColorStringDataComponent";
		private const string _FunctionNameLoadUnsignedShortDataComponent = "LoadUnsignedShortDataComponent";
		private const string _FunctionNameLoadConfiguration = "LoadConfiguration";
		private const string _ParameterNameConfigurationReader = "configurationReader";
		private const string _ErrorMsgBadComponentTypeToUpdate = "{0}-{1} : a component of id \"{2}\" and type \"{3}\" already exists, but component to load has type \"{4}\".";
		private const string _ErrorMsgParameterCanNotBeNull = "{0}-{1} : parameter \"{2}\" can not be null.";

		// Fields

		// Datas
		private ComponentManager componentManager;
		/// <summary>
		/// This holds the id of the container most recently read, or null when that container had
		/// no usable id. All five descriptor handlers read it to find or register their component.
		/// </summary>
		private string currentComponentId;
		/// <summary>
		/// When true, newly created components are still configured but are not added to the
		/// manager. Components already in the manager are still reused and reloaded.
		/// </summary>
		private bool skipNewComponents;

		// CustomNodeReader and CustomNodeReaderProvider
		private readonly CustomNodeReader rootXmlReader = new CustomNodeReader(_RootXmlNodeName);
		/// <summary>
		/// Each provider pairs a reader with its element name. The constructor builds it, because
		/// RegisterChildReader takes providers rather than readers.
		/// </summary>
		private readonly CustomNodeReader.StaticReaderProviderFromName rootXmlReaderProvider;
		private readonly CustomNodeReader componentContainerXmlReader = new CustomNodeReader(_ComponentContainerXmlNodeName);
		private readonly CustomNodeReader.StaticReaderProviderFromName componentContainerXmlReaderProvider;
		private readonly CustomNodeReader boolDataComponentDescriptorXmlReader = new CustomNodeReader(_BoolDataComponentDescriptorXmlNodeName);
		private readonly CustomNodeReader.StaticReaderProviderFromName boolDataComponentDescriptorXmlReaderProvider;
		private readonly CustomNodeReader enumYesNoDataComponentDescriptorXmlReader = new CustomNodeReader ( _EnumYesNoDataComponentDescriptorXmlNodeName );
		private readonly CustomNodeReader.StaticReaderProviderFromName enumYesNoDataComponentDescriptorXmlReaderProvider;
		private readonly CustomNodeReader stringDataComponentDescriptorXmlReader = new CustomNodeReader(_StringDataComponentDescriptorXmlNodeName);
		private readonly CustomNodeReader.StaticReaderProviderFromName stringDataComponentDescriptorXmlReaderProvider;
		private readonly CustomNodeReader colorStringDataComponentDescriptorXmlReader = new CustomNodeReader(_ColorStringDataComponentDescriptorXmlNodeName);
		private readonly CustomNodeReader.StaticReaderProviderFromName colorStringDataComponentDescriptorXmlReaderProvider;
		private readonly CustomNodeReader unsignedShortDataComponentDescriptorXmlReader = new CustomNodeReader(_UnsignedShortDataComponentDescriptorXmlNodeName);
		private readonly CustomNodeReader.StaticReaderProviderFromName unsignedShortDataComponentDescriptorXmlReaderProvider;

		// Kernel
		protected readonly IKernel kernel;

		/// <summary>
		/// If this is set to null or empty, containers are read without an id. Every descriptor
		/// then yields a fresh, unregistered component.
		/// </summary>
		private string componentIdXmlAttributeName = _ComponentIdXmlAttributeName;

		// Constructors
		public ComponentLoader ( IKernel kernel )
		{
			// Field initializers have already created the readers by this point, so the providers
			// below wrap those existing instances.
			this.kernel = kernel;

			rootXmlReaderProvider = new CustomNodeReader.StaticReaderProviderFromName ( RootXmlReader , _RootXmlNodeName );
			componentContainerXmlReaderProvider = new CustomNodeReader.StaticReaderProviderFromName ( ComponentContainerXmlReader , _ComponentContainerXmlNodeName );
			boolDataComponentDescriptorXmlReaderProvider = new CustomNodeReader.StaticReaderProviderFromName ( BoolDataComponentDescriptorXmlReader , _BoolDataComponentDescriptorXmlNodeName );
			enumYesNoDataComponentDescriptorXmlReaderProvider = new CustomNodeReader.StaticReaderProviderFromName ( EnumYesNoDataComponentDescriptorXmlReader , _EnumYesNoDataComponentDescriptorXmlNodeName );
			stringDataComponentDescriptorXmlReaderProvider = new CustomNodeReader.StaticReaderProviderFromName ( StringDataComponentDescriptorXmlReader , _StringDataComponentDescriptorXmlNodeName );
			colorStringDataComponentDescriptorXmlReaderProvider = new CustomNodeReader.StaticReaderProviderFromName ( ColorStringDataComponentDescriptorXmlReader , _ColorStringDataComponentDescriptorXmlNodeName );
			unsignedShortDataComponentDescriptorXmlReaderProvider = new CustomNodeReader.StaticReaderProviderFromName ( UnsignedShortDataComponentDescriptorXmlReader, _UnsignedShortDataComponentDescriptorXmlNodeName );

			// These five registrations make the descriptor elements children of a container, which
			// gives the two-level nesting the handlers rely on.
			ComponentContainerXmlReader.RegisterChildReader ( BoolDataComponentDescriptorXmlReaderProvider );
			ComponentContainerXmlReader.RegisterChildReader ( EnumYesNoDataComponentDescriptorXmlReaderProvider );
			ComponentContainerXmlReader.RegisterChildReader ( StringDataComponentDescriptorXmlReaderProvider );
			ComponentContainerXmlReader.RegisterChildReader ( ColorStringDataComponentDescriptorXmlReaderProvider );
			ComponentContainerXmlReader.RegisterChildReader ( UnsignedShortDataComponentDescriptorXmlReaderProvider );

			// This links the container level under the root. LoadConfiguration only drives
			// RootXmlReader, so without this line no handler would run.
			RootXmlReader.RegisterChildReader ( ComponentContainerXmlReaderProvider );

			// These subscriptions connect each element type to its handler. The container handler
			// sets the id that the five descriptor handlers read afterwards.
			ComponentContainerXmlReader.RootRead += new CustomNodeReader.RootReadEventHandler ( LoadComponentContainer );
			BoolDataComponentDescriptorXmlReader.RootRead += new CustomNodeReader.RootReadEventHandler ( LoadBoolDataComponent );
			EnumYesNoDataComponentDescriptorXmlReader.RootRead += new CustomNodeReader.RootReadEventHandler ( LoadEnumYesNoDataComponent );
			StringDataComponentDescriptorXmlReader.RootRead += new CustomNodeReader.RootReadEventHandler ( LoadStringDataComponent );
			ColorStringDataComponentDescriptorXmlReader.RootRead += new CustomNodeReader.RootReadEventHandler ( LoadColorStringDataComponent );
			UnsignedShortDataComponentDescriptorXmlReader.RootRead += new CustomNodeReader.RootReadEventHandler ( LoadUnsignedShortDataComponent );
		}

		/// <summary>
		/// This overload is the constructor plus the manager. With the one-argument overload the
		/// manager stays null until the property is set, and components are then created but
		/// neither looked up nor stored.
		/// </summary>
		public ComponentLoader(ComponentManager componentManager, IKernel kernel)
			: this(kernel)
		{
			ComponentManager = componentManager;
		}
		/// <summary>
		/// The finalizer detaches the same handlers and child registrations. Removing with a new
		/// delegate works because delegates with the same target and method compare equal.
		/// </summary>
		~ComponentLoader()
		{
			ComponentContainerXmlReader.RootRead -= new CustomNodeReader.RootReadEventHandler ( LoadComponentContainer );
			BoolDataComponentDescriptorXmlReader.RootRead -= new CustomNodeReader.RootReadEventHandler ( LoadBoolDataComponent );
			EnumYesNoDataComponentDescriptorXmlReader.RootRead -= new CustomNodeReader.RootReadEventHandler ( LoadEnumYesNoDataComponent );
			StringDataComponentDescriptorXmlReader.RootRead -= new CustomNodeReader.RootReadEventHandler ( LoadStringDataComponent );
			ColorStringDataComponentDescriptorXmlReader.RootRead -= new CustomNodeReader.RootReadEventHandler ( LoadColorStringDataComponent );
			UnsignedShortDataComponentDescriptorXmlReader.RootRead -= new CustomNodeReader.RootReadEventHandler ( LoadUnsignedShortDataComponent );

			ComponentContainerXmlReader.UnregisterChildReaders ( );
			RootXmlReader.UnregisterChildReaders ( );
		}

		private void Initialize ( )
		{

		}

		public ComponentManager ComponentManager
		{
			get
			{
				return componentManager;
			}
			set
			{
				componentManager = value;
			}
		}

		/// <summary>
		/// The attribute name is read again on every container read, so a change applies from the
		/// next LoadConfiguration onward.
		/// </summary>
		public string ComponentIdXmlAttributeName
		{
			get
			{
				return componentIdXmlAttributeName;
			}
			set
			{
				componentIdXmlAttributeName = value;
			}
		}

		private string CurrentComponentId
		{
			get
			{
				return currentComponentId;
			}
			set
			{
				currentComponentId = value;
			}
		}
		public bool SkipNewComponents
		{
			get
			{
				return skipNewComponents;
			}
			set
			{
				skipNewComponents = value;
			}
		}

		/// <summary>
		/// This is the entry point. The root reader walks the document and raises RootRead on the
		/// nested readers, which call the handlers below.
		/// </summary>
		public virtual void LoadConfiguration ( XmlReader configurationReader )
		{
			RootXmlReader.Read ( configurationReader );
		}

		public virtual void LoadComponentContainer ( XmlReader configurationReader )
		{
			// Resetting the id first stops it from carrying over between containers. For example,
			// if container A has id "x" and container B has no id, B's descriptors create new
			// components instead of reloading "x".
			CurrentComponentId = null;
			if ( !string.IsNullOrEmpty ( ComponentIdXmlAttributeName ) )
			{
				// The XmlReader name indexer returns null when the attribute is absent, so the
				// emptiness check below covers both a missing and an empty attribute.
				string componentId = configurationReader[ComponentIdXmlAttributeName];
				if ( !string.IsNullOrEmpty ( componentId ) )
				{
					CurrentComponentId = componentId;
				}
			}
		}

		/// <summary>
		/// The lookup succeeds only when a manager is set and the current id is non-empty.
		/// Otherwise, or when nothing matches, a new component is created.
		/// </summary>
		public virtual void LoadBoolDataComponent ( XmlReader configurationReader )
		{
			BoolDataComponentDefault boolDataComponent = null;

			bool componentIdDefined = !string.IsNullOrEmpty ( CurrentComponentId );
			if ( ComponentManager != null )
			{
				if ( componentIdDefined )
				{
					bool containsComponentId = ComponentManager.ContainsKey ( CurrentComponentId );
					if ( containsComponentId )
					{
						// `as` yields null when the component stored under this id has a different
						// type. In that case execution falls through to the creation branch below.
						boolDataComponent = ComponentManager[CurrentComponentId] as BoolDataComponentDefault;
					}
				}
			}
			if ( boolDataComponent == null )
			{
				// Initialize runs before LoadConfiguration, so the component is set up before it
				// parses its node.
				boolDataComponent = new BoolDataComponentDefault ( kernel );
				boolDataComponent.Initialize ( );
				// This reads the backing field while the lookup above reads the property. The two
				// are the same value, because the property only passes it through.
				if ( componentManager != null )
				{
					// A component without an id is still configured below but is not kept by the
					// manager.
					if ( componentIdDefined && !SkipNewComponents )
					{
						ComponentManager.Add ( CurrentComponentId , boolDataComponent );
					}
				}
			}
			// The component's own root reader is renamed to the descriptor element name this
			// loader dispatched on, so it accepts the node it is given next.
			boolDataComponent.RootXmlReaderProvider.NodeName = BoolDataComponentDescriptorXmlReaderProvider.NodeName;

			boolDataComponent.LoadConfiguration ( configurationReader );
		}

		/// <summary>
		/// This follows the same find, create, register and load sequence as LoadBoolDataComponent,
		/// for EnumYesNoDataComponentDefault.
		/// </summary>
		public virtual void LoadEnumYesNoDataComponent ( XmlReader configurationReader )
		{
			EnumYesNoDataComponentDefault enumYesNoDataComponent = null;

			bool componentIdDefined = !string.IsNullOrEmpty ( CurrentComponentId );
			if ( ComponentManager != null )
			{
				if ( componentIdDefined )
				{
					bool containsComponentId = ComponentManager.ContainsKey ( CurrentComponentId );
					if ( containsComponentId )
					{
						// A stored component of another type gives null here, and a new
						// EnumYesNoDataComponentDefault is created.
						enumYesNoDataComponent = ComponentManager[CurrentComponentId] as EnumYesNoDataComponentDefault;
					}
				}
			}
			if ( enumYesNoDataComponent == null )
			{
				enumYesNoDataComponent = new EnumYesNoDataComponentDefault ( kernel );
				enumYesNoDataComponent.Initialize ( );
				if ( componentManager != null )
				{
					if ( componentIdDefined && !SkipNewComponents )
					{
						ComponentManager.Add ( CurrentComponentId , enumYesNoDataComponent );
					}
				}
			}
			enumYesNoDataComponent.RootXmlReaderProvider.NodeName = EnumYesNoDataComponentDescriptorXmlReaderProvider.NodeName;

			enumYesNoDataComponent.LoadConfiguration ( configurationReader );
		}

		/// <summary>
		/// This follows the same find, create, register and load sequence as LoadBoolDataComponent,
		/// for StringDataComponentDefault.
		/// </summary>
		public virtual void LoadStringDataComponent ( XmlReader configurationReader )
		{
			StringDataComponentDefault stringDataComponent = null;

			bool componentIdDefined = !string.IsNullOrEmpty ( CurrentComponentId );
			if ( ComponentManager != null )
			{
				if ( componentIdDefined )
				{
					bool containsComponentId = ComponentManager.ContainsKey ( CurrentComponentId );
					if ( containsComponentId )
					{
						// A stored component of another type gives null here, and a new
						// StringDataComponentDefault is created.
						stringDataComponent = ComponentManager[CurrentComponentId] as StringDataComponentDefault;
					}
				}
			}
			if ( stringDataComponent == null )
			{
				stringDataComponent = new StringDataComponentDefault ( kernel );
				stringDataComponent.Initialize ( );
				if ( componentManager != null )
				{
					if ( componentIdDefined && !SkipNewComponents )
					{
						ComponentManager.Add ( CurrentComponentId , stringDataComponent );
					}
				}
			}
			stringDataComponent.RootXmlReaderProvider.NodeName = StringDataComponentDescriptorXmlReaderProvider.NodeName;

			stringDataComponent.LoadConfiguration ( configurationReader );
		}

		/// <summary>
		/// This follows the same find, create, register and load sequence as LoadBoolDataComponent,
		/// for ColorStringDataComponentDefault.
		/// </summary>
		public virtual void LoadColorStringDataComponent ( XmlReader configurationReader )
		{
			ColorStringDataComponentDefault colorStringDataComponent = null;

			bool componentIdDefined = !string.IsNullOrEmpty ( CurrentComponentId );
			if ( ComponentManager != null )
			{
				if ( componentIdDefined )
				{
					bool containsComponentId = ComponentManager.ContainsKey ( CurrentComponentId );
					if ( containsComponentId )
					{
						// A stored component of another type gives null here, and a new
						// ColorStringDataComponentDefault is created.
						colorStringDataComponent = ComponentManager[CurrentComponentId] as ColorStringDataComponentDefault;
					}
				}
			}
			if ( colorStringDataComponent == null )
			{
				colorStringDataComponent = new ColorStringDataComponentDefault ( kernel );
				colorStringDataComponent.Initialize ( );
				if ( componentManager != null )
				{
					if ( componentIdDefined && !SkipNewComponents )
					{
						ComponentManager.Add ( CurrentComponentId , colorStringDataComponent );
					}
				}
			}
			colorStringDataComponent.RootXmlReaderProvider.NodeName = ColorStringDataComponentDescriptorXmlReaderProvider.NodeName;

			colorStringDataComponent.LoadConfiguration ( configurationReader );
		}

		/// <summary>
		/// This follows the same find, create, register and load sequence as LoadBoolDataComponent,
		/// for UnsignedShortDataComponentDefault.
		/// </summary>
		public virtual void LoadUnsignedShortDataComponent ( XmlReader configurationReader )
		{
			UnsignedShortDataComponentDefault unsignedShortDataComponent = null;

			bool componentIdDefined = !string.IsNullOrEmpty ( CurrentComponentId );
			if ( ComponentManager != null )
			{
				if ( componentIdDefined )
				{
					bool containsComponentId = ComponentManager.ContainsKey ( CurrentComponentId );
					if ( containsComponentId )
					{
						// A stored component of another type gives null here, and a new
						// UnsignedShortDataComponentDefault is created.
						unsignedShortDataComponent = ComponentManager[CurrentComponentId] as UnsignedShortDataComponentDefault;
					}
				}
			}
			if ( unsignedShortDataComponent == null )
			{
				unsignedShortDataComponent = new UnsignedShortDataComponentDefault ( kernel );
				unsignedShortDataComponent.Initialize ( );
				if ( componentManager != null )
				{
					if ( componentIdDefined && !SkipNewComponents )
					{
						ComponentManager.Add ( CurrentComponentId , unsignedShortDataComponent );
					}
				}
			}
			unsignedShortDataComponent.RootXmlReaderProvider.NodeName = UnsignedShortDataComponentDescriptorXmlReaderProvider.NodeName;

			unsignedShortDataComponent.LoadConfiguration ( configurationReader );
		}

		// Properties
		public CustomNodeReader RootXmlReader
		{
			get
			{
				return rootXmlReader;
			}
		}
		/// <summary>
		/// Like the providers registered in the constructor, this provider can be passed to another
		/// reader's RegisterChildReader to nest this whole tree.
		/// </summary>
		public CustomNodeReader.StaticReaderProviderFromName RootXmlReaderProvider
		{
			get
			{
				return rootXmlReaderProvider;
			}
		}
		public CustomNodeReader ComponentContainerXmlReader
		{
			get
			{
				return componentContainerXmlReader;
			}
		}
		public CustomNodeReader.StaticReaderProviderFromName ComponentContainerXmlReaderProvider
		{
			get
			{
				return componentContainerXmlReaderProvider;
			}
		}
		public CustomNodeReader BoolDataComponentDescriptorXmlReader
		{
			get
			{
				return boolDataComponentDescriptorXmlReader;
			}
		}
		public CustomNodeReader.StaticReaderProviderFromName BoolDataComponentDescriptorXmlReaderProvider
		{
			get
			{
				return boolDataComponentDescriptorXmlReaderProvider;
			}
		}
		public CustomNodeReader EnumYesNoDataComponentDescriptorXmlReader
		{
			get
			{
				return enumYesNoDataComponentDescriptorXmlReader;
			}
		}
		public CustomNodeReader.StaticReaderProviderFromName EnumYesNoDataComponentDescriptorXmlReaderProvider
		{
			get
			{
				return enumYesNoDataComponentDescriptorXmlReaderProvider;
			}
		}
		public CustomNodeReader StringDataComponentDescriptorXmlReader
		{
			get
			{
				return stringDataComponentDescriptorXmlReader;
			}
		}
		public CustomNodeReader.StaticReaderProviderFromName StringDataComponentDescriptorXmlReaderProvider
		{
			get
			{
				return stringDataComponentDescriptorXmlReaderProvider;
			}
		}
		public CustomNodeReader ColorStringDataComponentDescriptorXmlReader
		{
			get
			{
				return colorStringDataComponentDescriptorXmlReader;
			}
		}
		public CustomNodeReader.StaticReaderProviderFromName ColorStringDataComponentDescriptorXmlReaderProvider
		{
			get
			{
				return colorStringDataComponentDescriptorXmlReaderProvider;
			}
		}
		public CustomNodeReader UnsignedShortDataComponentDescriptorXmlReader
		{
			get
			{
				return unsignedShortDataComponentDescriptorXmlReader;
			}
		}
		public CustomNodeReader.StaticReaderProviderFromName UnsignedShortDataComponentDescriptorXmlReaderProvider
		{
			get
			{
				return unsignedShortDataComponentDescriptorXmlReaderProvider;
			}
		}
	}
}
