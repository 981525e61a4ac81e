using System;
using ArchitectureLayer.Architecture;
namespace RENLAVO.SystemProtocol.Requests.FileTransfert
{
    /// <summary>
    /// The Begin Upload Request - IOC - SUP.002.4.1.3
    /// </summary>
    internal class BeginUpload : FileRequest
    {
        //Constants for the transaction
        public const byte FILETRANSFERT_SUBCODE = 0x3;

        //Constants for the decoding
        private const int MINIMUM_RESPONSE_LENGTH = 0xE;//14

        //Constants for encoding
        private const int MINIMUM_ARGUMENTS_LENGTH = 0x8;//8

        //Generic
        public const string REQUEST_ID = "BeginUpload";

        /// <summary>
        /// Creates a new BeginUpload request
        /// </summary>
        /// <param name="kernel"></param>
        /// <param name="ownerProtocol"></param>
        public BeginUpload(IKernel kernel, SystemProtocol ownerProtocol)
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
            //The id of the socket to open
            String actionId = (String)arguments[0x1];
            //Get the socket's associated id
            byte socketId = systemProtocol.socketIdManagement.OpenSocket(actionId, false);
            //MuxId
            byte MUX_ID = (byte)arguments[0x2];
            //Index
            byte INDEXL = (byte)arguments[0x3];
            // The index is taken as two separate bytes and sent low byte first, as given, without
            // From16ToBytes.
            byte INDEXH = (byte)arguments[0x4];
            //Group
            byte FILE_GROUP_N = (byte)arguments[0x5];

            //Type
            byte FILE_TYPE_N = (byte)arguments[0x6];

            //Bytes
            byte[] FILE_TOTAL_SIZE_CODED = From16ToBytes((UInt16)arguments[0x7]);

            //Generate data
            FileRequestData dataToBuild = new FileRequestData(serviceId, systemProtocol.currentAddress, socketId, MUX_ID);

            dataToBuild.SetData(INDEXL,               //Index 16
                                INDEXH,               //Index 16
                                FILE_GROUP_N,          //Group
                                FILE_TYPE_N,          //Type
                                FILE_TOTAL_SIZE_CODED[0x0], //Size
                                FILE_TOTAL_SIZE_CODED[0x1]);//Size

            return dataToBuild;
        }

        /// <summary>
        /// Decodes the subresponse of the BeginUpload request
        /// </summary>
        /// <param name="response">the byte array representing the response</param>
        /// <returns></returns>
        protected override FileResponseData GetDecodedData(byte[] response)
        {
            FileResponseData fileRequestResponseData = new FileResponseData(true);

            // Bytes 10 to 13 of the reply give the device's maximum window size and block size, in
            // that order.
            UInt16 MAX_WINDOW_SIZE = FromByteTo16(response[0xA], response[0xB]);
            UInt16 MAX_BLOCK_SIZE = FromByteTo16(response[0xc], response[0xD]);

            fileRequestResponseData.SetData(MAX_WINDOW_SIZE, MAX_BLOCK_SIZE);

            return fileRequestResponseData;
        }
    }
}
