// Stand-in for the FDT interop interface IDtmOnlineParameter (the DTM implements it; the frame calls its upload).
namespace Jigfdt.Fdt100
{
    public interface IDtmOnlineParameter
    {
        bool UploadRequest(string invokeId, string parameterPath);
    }
}
