using System.Collections.Generic;
using ArchitectureLayer.Architecture;
using ParametersManager.Descriptors.Model;
using ParametersManager.Operations;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Model;

namespace ParametersManager.Architecture
{
    //Functional port of the parameters manager
    public interface IParametersManagerPort : IFunctionalPort
    {
        //Identifier of the parameters manager, first node of the paths of its elements
        string PMId { get; }

        //Identifiers of the data types known by the parameters manager
        IList<string> SupportedTypes { get; }

        //Get an attribute knowing its full path (null if none)
        IAttribute GetAttribute(string fullPath);

        //Get an element knowing its full path (null if none)
        IElement GetElement(string elementFullPath);

        //Build a constant attribute of a type from a value
        IAttribute BuildConstantAttribute(string value, string typeId);

        //Get the operation matching a signature
        IOperation GetOperation(OperationSignature operationSignature);

        //Signatures of the operations known by the parameters manager
        IList<OperationSignature> SupportedOperations { get; }

        //Get all the model descriptors
        IList<IModelDescriptor> GetModelDescriptors();

        //Get a model descriptor knowing its identifier
        IModelDescriptor GetModelDescriptor(string modelId);

        //Get all the valorized models
        IList<IModel> GetModels();

        //Get a valorized model knowing its identifier
        IModel GetModel(string modelId);

        //Load and valorize models from files, then their saved data
        void LoadModelsFromFiles(IList<string> modelFilePathsList, IList<string> modelDataBuffersList);

        //Load and valorize a model from a buffer (or, when the text is not XML, from a module id and a model file path), then its saved data
        void LoadModelFromResource(string modelBuffer, string modelDataBuffer = null);

        //Load and valorize a model file owned by a module, then its saved data
        void LoadModelFromResource(string moduleId, string modelFilePath, string modelDataBuffer);

        //Unload a model
        void UnloadModel(string modelId);

        //Save the values of a model
        string SaveModelData(string modelId);

        //Execute a command (an internal service of the kernel) and return its results
        object[] ExecuteCommand(string commandId, params object[] arguments);

        //Raised when data types are added
        event SupportedTypesHandler TypesAdded;

        //Raised when data types are removed
        event SupportedTypesHandler TypesRemoved;

        //Raised when a model has been loaded
        event ModelLoadedHandler ModelLoaded;

        //Raised when the parameters manager is being released
        event ParametersManagerReleasingHandler ParametersManagerReleasing;
    }
}
