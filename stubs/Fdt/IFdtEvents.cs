// Stand-in for the FDT interop interface IFdtEvents (the DTM implements it; no member is called yet).
namespace Jigfdt.Fdt100
{
    public interface IFdtEvents
    {
    }
}
