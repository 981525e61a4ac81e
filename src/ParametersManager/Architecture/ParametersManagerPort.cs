/*
 * Gives holders of this port the services of one ParametersManagerBrick, which is passed in at
 * construction and kept for the port's lifetime. Queries for identity, supported types,
 * operations, descriptors, models and elements go to the brick unchanged, and so do model loading,
 * unloading and saving. ExecuteCommand goes one step further, through the brick's kernel to its
 * services manager. The port also keeps four events: types added, types removed, a model loaded,
 * and release. Each Notify method raises one of them with the port as sender, and DoRelease drops
 * the release subscribers.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using ArchitectureLayer.Architecture;
using ParametersManager.Descriptors.Model;
using ParametersManager.Operations;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Model;

namespace ParametersManager.Architecture
{
  public class ParametersManagerPort : FunctionalPort, IParametersManagerPort
	{
		#region Constructor

    /// <summary>
    /// The brick receives every forwarded call; the owner goes to the FunctionalPort base.
    /// </summary>
    public ParametersManagerPort( ParametersManagerBrick myParametersManagerBrick, IArchitectureElement myPortOwner )
      : base( myPortOwner )
		{
      parametersManagerBrick = myParametersManagerBrick;
		}

		#endregion Constructor

    #region IParametersManagerPort Members

    /// <summary>
    /// The brick's FullId serves as this manager's id.
    /// </summary>
    public string PMId
    {
      get { return parametersManagerBrick.FullId; }
    }

    public IList<String> SupportedTypes
    {
      get { return parametersManagerBrick.SupportedDataTypes; }
    }

    public IAttribute GetAttribute( string fullPath )
    {
      // `as` yields null when the element found is not an IAttribute, so a path naming a model or
      // another element kind returns null rather than throwing.
      return parametersManagerBrick.GetElement( fullPath ) as IAttribute;
    }

    public IAttribute BuildConstantAttribute( string value, string typeId )
    {
      return parametersManagerBrick.BuildConstantAttribute( value, typeId );
    }

    public IOperation GetOperation( OperationSignature operationSignature )
    {
      return parametersManagerBrick.GetOperation( operationSignature );
    }

    public IList<OperationSignature> SupportedOperations
    {
      get { return parametersManagerBrick.GetSupportedOperations(); }
    }

    public IList<IModelDescriptor> GetModelDescriptors()
    {
      return parametersManagerBrick.GetModelDescriptors();
    }

    public IModelDescriptor GetModelDescriptor( string modelId )
    {
      return parametersManagerBrick.GetModelDescriptor( modelId );
    }

    public IList<IModel> GetModels()
    {
      return parametersManagerBrick.GetModels();
    }

    public IModel GetModel( string modelId )
    {
      return parametersManagerBrick.GetModel( modelId );
    }

    public IElement GetElement( string elementFullPath )
    {
      return parametersManagerBrick.GetElement( elementFullPath );
    }

    public void LoadModelsFromFiles( IList<String> modelFilePathsList, IList<String> modelDataBuffersList )
    {
      parametersManagerBrick.LoadModelsFromFiles( modelFilePathsList, modelDataBuffersList );
    }

    /// <summary>
    /// A text that is not XML is a module id followed by the path of the model file, as the
    /// device bricks call it; anything else is a model buffer.
    /// </summary>
    public void LoadModelFromResource( string modelBuffer, string modelDataBuffer = null )
    {
      // Null text, or text whose first non-whitespace character is '<', goes to the brick's
      // two-argument load. Anything else goes to the three-argument load as the first and second
      // arguments, with null third. Example: "  <Model>" trims to start with '<' and is loaded as
      // a buffer. A call with two strings binds to this overload, and one with three binds to the
      // overload below.
      if( modelBuffer != null && !modelBuffer.TrimStart().StartsWith( "<" ) )
      {
        parametersManagerBrick.LoadModelFromResource( modelBuffer, modelDataBuffer, null );
      }
      else
      {
        parametersManagerBrick.LoadModelFromResource( modelBuffer, modelDataBuffer );
      }
    }

    public void LoadModelFromResource( string moduleId, string modelFilePath, string modelDataBuffer )
    {
      parametersManagerBrick.LoadModelFromResource( moduleId, modelFilePath, modelDataBuffer );
    }

    public void UnloadModel( string modelId )
    {
      parametersManagerBrick.UnloadModel( modelId );
    }

    public string SaveModelData( string modelId )
    {
      // The brick's SaveModelDatas produces the returned text.
      return parametersManagerBrick.SaveModelDatas( modelId );
    }

    /// <summary>
    /// Runs the kernel's internal service of that id, with the arguments as they are, for the
    /// callers that hold only this port.
    /// </summary>
    public object[] ExecuteCommand( string commandId, params object[] arguments )
    {
      // The result array of ExecuteInternalService is returned directly. The brick's Kernel and
      // its ServicesManager must be set when this runs.
      return parametersManagerBrick.Kernel.ServicesManager.ExecuteInternalService( commandId, arguments );
    }

    #endregion

    #region IParametersManagerSupportedTypesNotifier Members

    /// <summary>
    /// Backing delegate for TypesAdded; it is null while nobody subscribes.
    /// </summary>
    private SupportedTypesHandler supportedTypesAddedEventHandler;
    public event SupportedTypesHandler TypesAdded
    {
      // Synchronized on an instance accessor locks the port itself, so subscribe and unsubscribe
      // calls on all four events are serialized against each other.
      [MethodImpl( MethodImplOptions.Synchronized )]
      add
      {
        supportedTypesAddedEventHandler += value;
      }
      [MethodImpl( MethodImplOptions.Synchronized )]
      remove
      {
        supportedTypesAddedEventHandler -= value;
      }
    }

    private SupportedTypesHandler supportedTypesRemovedEventHandler;
    public event SupportedTypesHandler TypesRemoved
    {
      [MethodImpl( MethodImplOptions.Synchronized )]
      add
      {
        supportedTypesRemovedEventHandler += value;
      }
      [MethodImpl( MethodImplOptions.Synchronized )]
      remove
      {
        supportedTypesRemovedEventHandler -= value;
      }
    }

    /// <summary>
    /// Does nothing without subscribers; otherwise each handler receives the port and the list as
    /// given.
    /// </summary>
    public void NotifyAddedTypes( IList<String> addedDataTypesList )
    {
      if( supportedTypesAddedEventHandler != null )
      {
        supportedTypesAddedEventHandler( this, addedDataTypesList );
      }
    }

    public void NotifyRemovedTypes( IList<String> removedDataTypesList )
    {
      if( supportedTypesRemovedEventHandler != null )
      {
        supportedTypesRemovedEventHandler( this, removedDataTypesList );
      }
    }

    #endregion IParametersManagerSupportedTypesNotifier Members

    #region IParametersManagerEventsNotifier Members

    protected override void DoRelease()
    {
      // With the release subscribers cleared, a later NotifyReleasing reaches no one. The other
      // three events keep their subscribers.
      parametersManagerReleasingEventHandler = null;
    }

    private ModelLoadedHandler modelLoadedEventHandler;
    public event ModelLoadedHandler ModelLoaded
    {
      [MethodImpl( MethodImplOptions.Synchronized )]
      add
      {
        modelLoadedEventHandler += value;
      }
      [MethodImpl( MethodImplOptions.Synchronized )]
      remove
      {
        modelLoadedEventHandler -= value;
      }
    }

    public void NotifyModelLoaded( IModel model )
		{
      if( modelLoadedEventHandler != null )
			{
        modelLoadedEventHandler( this, model );
			}
    }

    /// <summary>
    /// Handlers receive only the port; nothing is raised when no one has subscribed.
    /// </summary>
    public void NotifyReleasing()
    {
      if( parametersManagerReleasingEventHandler != null )
      {
        parametersManagerReleasingEventHandler( this );
      }
    }

    private ParametersManagerReleasingHandler parametersManagerReleasingEventHandler;
    public event ParametersManagerReleasingHandler ParametersManagerReleasing 
    {
      [MethodImpl( MethodImplOptions.Synchronized )]
      add
      {
        parametersManagerReleasingEventHandler += value;
      }
      [MethodImpl( MethodImplOptions.Synchronized )]
      remove
      {
        parametersManagerReleasingEventHandler -= value;
      }
    }

    #endregion

    /// <summary>
    /// Set once in the constructor; every forwarding member above reads it.
    /// </summary>
    private readonly ParametersManagerBrick parametersManagerBrick;
  }
}
