// Stand-in for the FDT interop interface IDtmOnlineParameter (the DTM implements it; the frame calls its upload and download).
namespace Jigfdt.Fdt100
{
    public interface IDtmOnlineParameter
    {
        bool UploadRequest(string invokeId, string parameterPath);
        bool DownloadRequest(string invokeId, string parameterPath);
    }
}
