// Stand-in for the FDT interop interface IDtmInformation2 (the DTM implements it; no member is called yet).
namespace Jigfdt.Fdt100
{
    public interface IDtmInformation2
    {
    }
}
