// Stand-in for the FDT interop interface IDtmImportExport (the DTM implements it; no member is called yet).
namespace Jigfdt.Fdt100
{
    public interface IDtmImportExport
    {
    }
}
