// Stand-in for the FDT interop interface IFdtActiveX: the frame opens and closes DTM controls.
namespace Jigfdt.Fdt100
{
    public interface IFdtActiveX
    {
        bool OpenActiveXControlRequest(string systemTag, string functionCall);
        bool CloseActiveXControlRequest(string invokeId);
    }
}
