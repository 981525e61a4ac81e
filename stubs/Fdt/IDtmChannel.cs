// Stand-in for the FDT interop interface IDtmChannel (the DTM implements it; no member is called yet).
namespace Jigfdt.Fdt100
{
    public interface IDtmChannel
    {
    }
}
