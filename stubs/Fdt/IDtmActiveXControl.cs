// Stand-in for the FDT interop interface IDtmActiveXControl: the calls a frame makes on a DTM control.
namespace Jigfdt.Fdt100
{
    public interface IDtmActiveXControl
    {
        bool Init(string invokeId, string functionCall, IDtm dtm);
        bool PrepareToRelease();
    }
}
