// Stand-in for the FDT interop interface IDtmEvents: the notifications a DTM sends its frame.
namespace Jigfdt.Fdt100
{
    public interface IDtmEvents
    {
        void OnErrorMessage(string systemTag, string errorMessage);
        void OnProgress(string systemTag, string title, short percent, bool ongoing);
        void OnParameterChanged(string systemTag, string parameter);
        void OnOnlineStateChanged(string systemTag, bool online);
        void OnFunctionChanged(string systemTag);
        void OnInvokedFunctionFinished(string invokeId, bool success);
        void OnApplicationClosed(string invokeId);
        void OnUploadFinished(string invokeId, bool success);
        void OnDownloadFinished(string invokeId, bool success);
        void OnPreparedToRelease(string systemTag);
        void OnPreparedToReleaseCommunication(string systemTag);
    }
}
