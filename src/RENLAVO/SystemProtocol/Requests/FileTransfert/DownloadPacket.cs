using System;
using ArchitectureLayer.Architecture;
namespace RENLAVO.SystemProtocol.Requests.FileTransfert
{
    /// <summary>
    /// The Download Packet Request - IOC - SUP.002.4.1.3
    /// </summary>
    internal class DownloadPacket : FileRequest
    {
        //Constants for the transaction
        public const byte FILETRANSFERT_SUBCODE = 0x1;

        //Constants for the decoding
        private const int MINIMUM_RESPONSE_LENGTH = 0xB;//11

        //Constants for encoding
        private const int MINIMUM_ARGUMENTS_LENGTH = 0x5;//5

        //Generic
        public const string REQUEST_ID = "DownloadPacket";

        /// <summary>
        /// Creates a new DownloadPacket request
        /// </summary>
        /// <param name="kernel"></param>
        /// <param name="ownerProtocol"></param>
        public DownloadPacket(IKernel kernel, SystemProtocol ownerProtocol)
            : base(REQUEST_ID, kernel, ownerProtocol, FILETRANSFERT_SUBCODE, MINIMUM_ARGUMENTS_LENGTH, MINIMUM_RESPONSE_LENGTH)
        {
        }

        /// <summary>
        /// Prepares the data of the subtransaction
        /// </summary>
        /// <param name="arguments"></param>
        /// <returns></returns>
        protected override FileRequestData GetEncodedData(object[] arguments)
        {
            //Get all arguments
            //ServiceId
            byte serviceId = (byte)arguments[0x0];
            //The id of the open socket to get (read only, no KEEP_LOCK)
            String actionId = (String)arguments[0x1];
            //Get the socket's associated id
            byte socketId = systemProtocol.socketIdManagement.GetOpenedSocket(actionId);
            //MuxId
            byte MUX_ID = (byte)arguments[0x2];
            //NbSegment
            UInt16 NB_SEGMENT = (UInt16)arguments[0x3];
            // Segment count and index are both encoded through From16ToBytes, in the byte order it
            // uses.
            byte[] NB_SEGMENT_CODED = From16ToBytes(NB_SEGMENT);
            //Index
            UInt16 INDEX = (UInt16)arguments[0x4];
            byte[] INDEX_CODED = From16ToBytes(INDEX);
            //Records
            byte[] records = new byte[0];
            UInt16 nbBytesReceived = 0;
            // Records are optional: with exactly 6 arguments the sixth is sent and its length goes
            // into the byte count; otherwise the count is 0.
            if (arguments.Length == 0x6)
            {
                records = (byte[])arguments[0x5];
                // Record arrays longer than 65535 bytes wrap when cast, and the count sent would
                // no longer match the data.
                nbBytesReceived = (UInt16)records.Length;
            }

            byte[] NB_BYTES = From16ToBytes(nbBytesReceived);
            //Generate data
            FileRequestData dataToBuild = new FileRequestData(serviceId, systemProtocol.currentAddress, socketId, MUX_ID);

            dataToBuild.SetData(NB_SEGMENT_CODED[0x0],
                                NB_SEGMENT_CODED[0x1],
                                INDEX_CODED[0x0],
                                INDEX_CODED[0x1],
                                NB_BYTES[0x0],
                                NB_BYTES[0x1]);
            // The 6 header bytes always go out; record bytes are appended only when there are any.
            if (nbBytesReceived > 0)
            {
                dataToBuild.AddData(records);
            }

            return dataToBuild;

        }

        /// <summary>
        /// Decodes the subresponse of the DownloadPacket request
        /// </summary>
        /// <param name="response">the byte array representing the response</param>
        /// <returns></returns>
        protected override FileResponseData GetDecodedData(byte[] response)
        {
            // The decode itself always succeeds; the device status byte at index 10 only sets the
            // flag carried in Data.
            FileResponseData fileRequestResponseData = new FileResponseData(true);

            //Check OK. See SUP.002 4.1.3
            bool isOk = response[0xA] == 0x0;

            fileRequestResponseData.SetData(isOk);

            return fileRequestResponseData;
        }

    }
}
