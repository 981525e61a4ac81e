/*
 * Keeps a table from attribute full paths to lists of callbacks and, on Update, resolves each path
 * and passes the result to every callback for it. The first node of a path names a
 * ParametersManagerBrick held by the kernel's elements provider, and the rest is the attribute's
 * path inside that brick. Subclasses fill and empty the table through the protected register
 * methods. Initialize and Release are empty virtual hooks for subclasses to override.
 */
namespace DeviceView.CommandPanel.Commands.Generic.InterfaceComponent
{
	// Imports
	using System;
	using System.Collections.Generic;
	using ParametersManager.Architecture;
	using ParametersManager.Valorizations;
	using ParametersManager.Valorizations.Attributes;
	using DeviceView.CommandPanel.Panels.Generic;
	using ArchitectureLayer.Architecture;
	using Tools;
	using Tools.Xml;

	// Class
	public class InterfaceComponentBase : IInterfaceComponent , ICommandToolCustomer
	{
		// Delegate
		public delegate void AttributeUpdateEventHandler ( IAttribute attribute );

		// Constants
		private const string _FunctionNameUpdate = "Update";
		private const string _ErrorMsgCanNotRetrieveParametersManagerFromPath = "{0}-{1} : can not retrieve the parameters manager from attribute path \"{2}\".";
		private const string _ErrorMsgCanNotRetrieveAttributeRelativePathFromFullPath = "{0}-{1} : can not retrieve the attribute relative path from full path \"{2}\".";
		private const string _ErrorMsgCanNotRetrieveAttributeFromFullPath = "{0}-{1} : can not retrieve the attribute with full path \"{2}\".";

		// Fields

		// Technical
		private ICommandTool tool;
		private IKernel kernel;

		/// <summary>
		/// Each key is a full path. Each list holds no duplicate handlers, and Unregister removes a
		/// key once its list is empty.
		/// </summary>
		private readonly Dictionary<string , List<AttributeUpdateEventHandler>> updatableAttributeDescriptions = new Dictionary<string , List<AttributeUpdateEventHandler>>();

		// Constructors
		public InterfaceComponentBase ( IKernel kernel )
		{
			this.kernel = kernel;
		}

		// Methods
		public void Update ( )
		{
			IAttribute attribute;
			string attributeFullPath , firstOfParametersManagerInstanceNamePath;
			bool attributeFullPathDefined;
			bool conteinsElement;
			ParametersManagerBrick parametersManagerBrick;
			string attributeRelativePath;
			foreach ( KeyValuePair<string , List<AttributeUpdateEventHandler>> updatableAttributeDescription in updatableAttributeDescriptions )
			{
				attribute = null;
				attributeFullPath = updatableAttributeDescription.Key;
				firstOfParametersManagerInstanceNamePath = ElementPath._GetFirstNode ( attributeFullPath );
				attributeFullPathDefined = !string.IsNullOrEmpty ( firstOfParametersManagerInstanceNamePath );
				if ( attributeFullPathDefined )
				{
					conteinsElement = Kernel.ElementsProvider.ContainsElement ( firstOfParametersManagerInstanceNamePath );
					if ( conteinsElement )
					{
						parametersManagerBrick = Kernel.ElementsProvider.GetElement<ParametersManagerBrick> ( firstOfParametersManagerInstanceNamePath );
						// This null check covers the case where GetElement returns no brick of the
						// requested type.
						if ( parametersManagerBrick != null )
						{
							attributeRelativePath = ElementPath._RemoveFirstNode ( attributeFullPath );
							attributeFullPathDefined = !string.IsNullOrEmpty ( attributeRelativePath );
							if ( attributeFullPathDefined )
							{
								attribute = parametersManagerBrick.GetElement ( attributeRelativePath ) as IAttribute;
							}
						}
					}
				}
				List<AttributeUpdateEventHandler> attributeUpdateHandlers = updatableAttributeDescription.Value;
				// Handlers run in the order they were registered, all receiving the same resolved
				// attribute.
				for ( int i = 0 , n = attributeUpdateHandlers.Count; i < n; i++ )
				{
					attributeUpdateHandlers[i].Invoke ( attribute );
				}
			}
		}

		/// <summary>
		/// An empty path or a null handler is ignored. A handler is stored once per path, but the
		/// same handler may be registered under several paths.
		/// </summary>
		protected void RegisterUpdatableAttribute ( string attributeFullPath , AttributeUpdateEventHandler attributeUpdateHandler )
		{
			bool parametersAreValid = !string.IsNullOrEmpty ( attributeFullPath ) && attributeUpdateHandler != null;
			if ( parametersAreValid )
			{
				List<AttributeUpdateEventHandler> attributeUpdateHandlers = null;
				bool descriptionAlreadyExists = updatableAttributeDescriptions.ContainsKey ( attributeFullPath );
				if ( !descriptionAlreadyExists )
				{
					attributeUpdateHandlers = new List<AttributeUpdateEventHandler>();
					updatableAttributeDescriptions.Add ( attributeFullPath , attributeUpdateHandlers );
				}
				else
				{
					attributeUpdateHandlers = updatableAttributeDescriptions[attributeFullPath];
				}
				bool updateHandlerAlreadyExists = attributeUpdateHandlers.Contains ( attributeUpdateHandler );
				if ( !updateHandlerAlreadyExists )
				{
					attributeUpdateHandlers.Add ( attributeUpdateHandler );
				}
			}
		}

		/// <summary>
		/// A null or unknown handler leaves the list unchanged. If the list is empty afterwards the
		/// path is dropped, so Update stops resolving it.
		/// </summary>
		protected void UnregisterUpdatableAttribute ( string attributeFullPath , AttributeUpdateEventHandler attributeUpdateHandler )
		{
			bool parametersAreValid = !string.IsNullOrEmpty ( attributeFullPath );
			if ( parametersAreValid )
			{
				bool descriptionAlreadyExists = updatableAttributeDescriptions.ContainsKey ( attributeFullPath );
				if ( descriptionAlreadyExists )
				{
					List<AttributeUpdateEventHandler> attributeUpdateHandlers = updatableAttributeDescriptions[attributeFullPath];
					bool updateHandlerAlreadyExists = attributeUpdateHandlers.Contains ( attributeUpdateHandler );
					if ( updateHandlerAlreadyExists )
					{
						attributeUpdateHandlers.Remove ( attributeUpdateHandler );
					}
					if ( attributeUpdateHandlers.Count <= 0 )
					{
						updatableAttributeDescriptions.Remove ( attributeFullPath );
					}
				}
			}
		}

		/// <summary>
		/// This clears every path at once, so the next Update invokes no handlers.
		/// </summary>
		protected void UnregisterUpdatableAttributes ( )
		{
			updatableAttributeDescriptions.Clear ( );
		}

		// Properties
		protected IKernel Kernel { get { return kernel; } }

		public ICommandTool Tool
		{
			get
			{
				return tool;
			}
			set
			{
				tool = value;
			}
		}

		// Initialize
		public virtual void Initialize ( )
		{
		}

		// Externalize
		public virtual void Release ( )
		{
		}
	}
}
