// Stand-in for the FDT interop interface IFdtActiveX2: the frame opens a DTM control as a dialog.
namespace Jigfdt.Fdt100
{
    public interface IFdtActiveX2
    {
        bool OpenDialogActiveXControlRequest(string systemTag, string functionCall);
    }
}
