// Stand-in for the FDT interop interface IFdtCommunication: the channel of a communication DTM.
namespace Jigfdt.Fdt100
{
    public interface IFdtCommunication
    {
        string GetSupportedProtocols();
        bool ConnectRequest(IFdtCommunicationEvents callback, string invokeId, string protocolId, string connectRequest);
        bool DisconnectRequest(string invokeId, string disconnectRequest);
        bool TransactionRequest(string invokeId, string transactionRequest);
        void Abort(string communicationReference);
    }
}
