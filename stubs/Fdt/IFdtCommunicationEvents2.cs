// Stand-in for the FDT interop interface IFdtCommunicationEvents2: the answers of a communication channel to its caller.
namespace Jigfdt.Fdt100
{
    public interface IFdtCommunicationEvents2 : IFdtCommunicationEvents
    {
        void OnConnectResponse(string invokeId, string response);
        void OnConnectResponse2(string invokeId, string parentInformation, string response);
        void OnDisconnectResponse(string invokeId, string response);
        void OnTransactionResponse(string invokeId, string response);
    }
}
