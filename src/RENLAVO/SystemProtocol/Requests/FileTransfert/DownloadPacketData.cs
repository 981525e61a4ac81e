/*
 * Immutable pair holding one chunk cut from the data to send and whether that chunk is the last
 * one, as produced by DownloadFile.GetSubBuffer.
 */
namespace RENLAVO.SystemProtocol.Requests.FileTransfert
{
    internal class DownloadPacketData
    {
        readonly byte[] buffer;
        readonly bool lastPacketReached;


        public DownloadPacketData(bool lastPacketReached, byte[] buffer)
        {
            this.lastPacketReached = lastPacketReached;
            this.buffer = buffer;
        }

        public bool LastPacketReached { get { return lastPacketReached; } }
        public byte[] Buffer{ get { return buffer; } }
    }
}
