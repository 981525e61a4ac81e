// Stand-in for the FDT interop interface IDtmDocumentation (the DTM implements it; the frame asks it for the device's documentation).
namespace Jigfdt.Fdt100
{
    public interface IDtmDocumentation
    {
        string GetDocumentation(string functionCall);
    }
}
