// Stand-in for the FDT interop interface IDtmInformation.
namespace Jigfdt.Fdt100
{
    public interface IDtmInformation
    {
        string GetInformation();
    }
}
