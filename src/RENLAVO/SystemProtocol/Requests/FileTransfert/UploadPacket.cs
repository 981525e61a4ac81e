using System;
using ArchitectureLayer.Architecture;
namespace RENLAVO.SystemProtocol.Requests.FileTransfert
{
    /// <summary>
    /// The Upload Request - IOC - SUP.002.4.1.3
    /// </summary>
    internal class UploadPacket : FileRequest
    {
        //Constants for the transaction
        public const byte FILETRANSFERT_SUBCODE = 0x4;

        //Constants for the decoding
        private const int MINIMUM_RESPONSE_LENGTH = 0xE;//14

        //Constants for encoding
        private const int MINIMUM_ARGUMENTS_LENGTH = 0x5;//5

        //Generic
        public const string REQUEST_ID = "UploadPacket";

        /// <summary>
        /// Creates a new UploadPacket request
        /// </summary>
        /// <param name="kernel"></param>
        /// <param name="ownerProtocol"></param>
        public UploadPacket(IKernel kernel, SystemProtocol ownerProtocol)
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
            //NbBytes
            UInt16 NB_BYTES = (UInt16)arguments[0x3];
            byte[] NB_BYTES_CODED = From16ToBytes(NB_BYTES);
            //Index
            UInt16 INDEX = (UInt16)arguments[0x4];
            byte[] INDEX_CODED = From16ToBytes(INDEX);
            //Generate data
            FileRequestData dataToBuild = new FileRequestData(serviceId, systemProtocol.currentAddress, socketId, MUX_ID);

            dataToBuild.SetData(NB_BYTES_CODED[0x0],
                                NB_BYTES_CODED[0x1],
                                INDEX_CODED[0x0],
                                INDEX_CODED[0x1]);

            return dataToBuild;
        }

        /// <summary>
        /// Decodes the subresponse of the UploadPacket request
        /// </summary>
        /// <param name="response">the byte array representing the response</param>
        /// <returns></returns>
        protected override FileResponseData GetDecodedData(byte[] response)
        {
            // The reply is 14 header bytes plus a payload whose length sits in bytes 12 and 13.
            FileResponseData fileRequestResponseData;

            UInt16 NB_BYTES = FromByteTo16(response[0xC], response[0xD]);
            // For example, a length of 100 needs a reply of exactly 114 bytes; any other size is
            // reported as an unexpected response.
            int awaitedResponseSize = MINIMUM_RESPONSE_LENGTH + NB_BYTES;
            if (response.Length != awaitedResponseSize)
            {//Wrong response size
                fileRequestResponseData = new FileResponseData(false);
                fileRequestResponseData.SetData(UNEXPECTED_SERVICE_RESPONSE);
            }
            else
            {//Check Ready for transfert
                UInt16 READY_FOR_TRANSFERT = FromByteTo16(response[0xa], response[0xb]);
                // Any non-zero value in bytes 10 and 11 means the device is ready for transfer.
                bool canTransfert = READY_FOR_TRANSFERT != 0;

                fileRequestResponseData = new FileResponseData(true);

                //Response datas
                byte[] responseDatas = new byte[NB_BYTES];

                // The payload starts right after the 14-byte header.
                int j = MINIMUM_RESPONSE_LENGTH;
                for (int i = 0; i < NB_BYTES; i++)
                {
                    responseDatas[i] = response[j];
                    ++j;
                }
                fileRequestResponseData.SetData(canTransfert, responseDatas);
            }

            return fileRequestResponseData;
        }

    }
}
