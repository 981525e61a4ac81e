// Stand-in for the FDT interop interface IDtm: the life-cycle calls a frame makes on a DTM.
namespace Jigfdt.Fdt100
{
    public interface IDtm
    {
        bool Environment(string systemTag, IFdtContainer container);
        bool InitNew(string deviceType);
        bool SetLanguage(int languageId);
        bool Config(string userInfo);
        string GetFunctions(string operationState);
        bool InvokeFunctionRequest(string invokeId, string functionCall);
        bool SetCommunication(IFdtCommunication communication);
        bool PrepareToReleaseCommunication();
        bool ReleaseCommunication();
        bool PrepareToRelease();
        bool PrepareToDelete();
    }
}
