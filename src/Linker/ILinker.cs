/*
 * Contract for linking object ids to attributes by data path, pushing values back into the model,
 * and removing links or unloading the linker.
 */
using ParametersManager.Valorizations.Attributes;
namespace Linker
{
    public interface ILinker
    {                    
        void RegisterLink(object objectId, string globalDataPath);
        void UnRegisterLink(object objectToUnLink);
        void UnRegisterAllLinks();
        void ChangeModelData<T>(object objectToLink, T NewValue);
        IAttribute GetLinkedAttribute(object linkedObject);
        void RefreshParameterManagerPortMap();
        void Unload();
    }
}
