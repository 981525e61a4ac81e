// Stand-in for the FDT interop interface IFdtDialog: the frame shows a message dialog.
namespace Jigfdt.Fdt100
{
    public interface IFdtDialog
    {
        string UserDialog(string systemTag, string userMessage);
    }
}
