/*
 * Names the XML formats used by the communication services: connect, disconnect, transaction,
 * abort, upload, download and protocol-release requests and responses. Each member's value is its
 * position, counting from 0.
 */
namespace TechnologicalKernel.Communication
{
    /// <summary>
    ///   Identifiers of the communication xml formats.
    /// </summary>
    internal enum CommunicationFormatId
    {
        GetSupportedDevicesArgs,
        SupportedDevices,
        SetSupportedProtocolsArgs,
        ConnectResponse,
        ConnectRequest,
        DisconnectRequest,
        DisconnectResponse,
        TransactionRequest,
        TransactionResponse,
        PrepareToReleaseCurrentProtocolArgs,
        ReleaseCurrentProtocolArgs,
        AbortRequest,
        OnAbortedConnection,
        UploadRequest,
        DownloadRequest,
        ConnectionInfo,
        CompareOnline
    }
}
