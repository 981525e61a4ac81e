// Stand-in for the FDT interop interface IDtmActiveXInformation: which control shows a function.
namespace Jigfdt.Fdt100
{
    public interface IDtmActiveXInformation
    {
        string GetActiveXProgId(string functionCall);
    }
}
