/*
 * Encodes and decodes the end step of a download: the request carries the transfer handle and the
 * last packet number, and the reply carries the index the device reports.
 */
using ArchitectureLayer.Architecture;

namespace RENLAVO.SystemProtocol.Requests.FileTransfert
{
    class EndDownload : FileRequest
    {
        public const byte FILETRANSFERT_SUBCODE = 0x02;

        private const int MINIMUM_RESPONSE_LENGTH = 12;
        private const int MINIMUM_ARGUMENTS_LENGTH = 5;

        public const string REQUEST_ID = "EndDownload";

        public EndDownload(IKernel kernel, SystemProtocol ownerProtocol)
            : base(REQUEST_ID, kernel, ownerProtocol, FILETRANSFERT_SUBCODE, MINIMUM_ARGUMENTS_LENGTH, MINIMUM_RESPONSE_LENGTH)
        {
        }

        protected override FileRequestData GetEncodedData(object[] arguments)
        {
            byte destinationAddress = (byte)arguments[0];
            string socketIdAction = (string)arguments[1];
            // Takes the socket slot bound to the action and frees it, so the transfer's socket is
            // released with this frame.
            byte socketId = systemProtocol.socketIdManagement.GetCloseSocket(socketIdAction);
            byte portId = (byte)arguments[2];
            ushort handle = (ushort)arguments[3];
            byte[] fileHandle = From16ToBytes(handle);
            ushort endIndex = (ushort)arguments[4];
            byte[] endFileBytes = From16ToBytes(endIndex);

            FileRequestData data = new FileRequestData(destinationAddress, systemProtocol.currentAddress, socketId, portId);
            // The payload is four bytes, with both values big-endian: handle 0x0102 and end index
            // 3 give 01 02 00 03.
            data.SetData(new byte[] { fileHandle[0], fileHandle[1], endFileBytes[0], endFileBytes[1] });

            return data;
        }

        protected override FileResponseData GetDecodedData(byte[] response)
        {
            FileResponseData data = new FileResponseData(true);

            // FileRequest calls this only for replies of at least twelve bytes, so bytes 10 and 11
            // are present.
            ushort endIndex = FromByteTo16(response[10], response[11]);

            data.SetData(endIndex);
            return data;
        }
    }
}
