// Stand-in for the COM interop interface IPersistPropertyBag (UCOMIPersistPropertyBag): how a frame creates, loads and saves a DTM.
namespace Jigfdt.COMInterop
{
    public interface UCOMIPersistPropertyBag : UCOMIPersist
    {
        void InitNew();
        void Load(UCOMIPropertyBag pPropBag, UCOMIErrorLog pErrorLog);
        void Save(UCOMIPropertyBag pPropBag, bool fClearDirty, bool fSaveAllProperties);
    }
}
