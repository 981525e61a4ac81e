using System;
using ArchitectureLayer.Architecture;
namespace RENLAVO.SystemProtocol.Requests.FileTransfert
{
    /// <summary>
    /// The End Upload Request - IOC - SUP.002.4.1.3
    /// </summary>
    internal class EndUpload : FileRequest
    {
        //Constants for the transaction
        public const byte FILETRANSFERT_SUBCODE = 0x5;

        //Constants for the decoding
        private const int MINIMUM_RESPONSE_LENGTH = 0xC;//12

        //Constants for encoding
        private const int MINIMUM_ARGUMENTS_LENGTH = 0x5;//5

        //Generic
        public const string REQUEST_ID = "EndUpload";

        /// <summary>
        /// Creates a new End Upload request
        /// </summary>
        /// <param name="kernel"></param>
        /// <param name="ownerProtocol"></param>
        public EndUpload(IKernel kernel, SystemProtocol ownerProtocol)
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
            //The id of the Close socket to get (read only, no KEEP_LOCK)
            String actionId = (String)arguments[0x1];
            //Get the socket's associated id
            byte socketId = systemProtocol.socketIdManagement.GetCloseSocket(actionId);
            //MuxId
            byte MUX_ID = (byte)arguments[0x2];
            //CRC16
            UInt16 CRC16 = (UInt16)arguments[0x3];
            byte[] CRC16BYTES = From16ToBytes(CRC16);
            //Index
            UInt16 INDEX = (UInt16)arguments[0x4];
            byte[] INDEX_CODED = From16ToBytes(INDEX);

            //Generate data
            FileRequestData dataToBuild = new FileRequestData(serviceId, systemProtocol.currentAddress, socketId, MUX_ID);

            // Data is the CRC in two bytes, then the index in two bytes.
            dataToBuild.SetData(CRC16BYTES[0x0],
                                CRC16BYTES[0x1],
                                INDEX_CODED[0x0],
                                INDEX_CODED[0x1]);

            return dataToBuild;

        }

        /// <summary>
        /// Decodes the subresponse of the End Upload request
        /// </summary>
        /// <param name="response">the byte array representing the response</param>
        /// <returns></returns>
        protected override FileResponseData GetDecodedData(byte[] response)
        {
            FileResponseData fileRequestResponseData = new FileResponseData(true);

            // Bytes 10 and 11 of the reply hold the CRC computed by the device, returned as is,
            // without comparison here.
            UInt16 calculatedCrc16 = FromByteTo16(response[0xA], response[0xB]);

            fileRequestResponseData.SetData(calculatedCrc16);

            return fileRequestResponseData;
        }
    }
}
