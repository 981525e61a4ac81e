/*
 * Three states a socket can be in: open, closed or neither.
 */
namespace RENLAVO.SystemProtocol.Requests.FileTransfert
{
    enum SocketState
    {
        Open,
        Close,
        None
    }
}
