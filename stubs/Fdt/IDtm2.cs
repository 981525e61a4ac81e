// Stand-in for the FDT interop interface IDtm2 (the DTM implements it; no member is called yet).
namespace Jigfdt.Fdt100
{
    public interface IDtm2
    {
    }
}
