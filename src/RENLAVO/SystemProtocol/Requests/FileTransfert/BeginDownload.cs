/*
 * Describes the first step of a file download. Seven arguments become a FileRequestData that
 * carries the priority, the protocol's current address, a newly opened socket id, a major version
 * and four data bytes. The 16-bit value in reply bytes 10 and 11 is returned as the single decoded
 * object.
 */
using System;
using ArchitectureLayer.Architecture;

namespace RENLAVO.SystemProtocol.Requests.FileTransfert
{
    class BeginDownload : FileRequest
    {
        public const byte FILETRANSFERT_SUBCODE = 0x00;
        private const int MINIMUM_RESPONSE_LENGTH = 12;
        private const int MINIMUM_ARGUMENTS_LENGTH = 7;

        public const string REQUEST_ID = "BeginDownload";

        public BeginDownload(IKernel kernel, SystemProtocol ownerProtocol) :
            base(REQUEST_ID, kernel, ownerProtocol, FILETRANSFERT_SUBCODE,
                 MINIMUM_ARGUMENTS_LENGTH, MINIMUM_RESPONSE_LENGTH)
        {
        }

        protected override FileRequestData GetEncodedData(params Object[] arguments)
        {
            byte priority = (byte) arguments[0];
            string actionId = (string) arguments[1];
            // A socket is opened for actionId with the false flag during encoding, before the
            // request is sent. Encoding the same action twice calls OpenSocket twice.
            byte socketId = systemProtocol.socketIdManagement.OpenSocket(actionId, false);
            byte fileMajorVersion = (byte) arguments[2];

            // Arguments 3 to 6 must be boxed bytes; they are sent in this order as the four data
            // bytes.
            byte first = (byte) arguments[3];
            byte second = (byte) arguments[4];
            byte third = (byte) arguments[5];
            byte fourth = (byte) arguments[6];

            FileRequestData fileRequestData = new FileRequestData(priority, systemProtocol.currentAddress, socketId, fileMajorVersion);
            fileRequestData.SetData(new[] { first, second, third, fourth });

            return fileRequestData;
        }


        protected override FileResponseData GetDecodedData(byte[] response)
        {
            FileResponseData fileResponseData = new FileResponseData(true);
            // Reads bytes 10 and 11, which needs the 12-byte minimum passed to the base
            // constructor.
            ushort socketFileSize = FromByteTo16(response[10], response[11]);
            fileResponseData.SetData(new object[] {socketFileSize});
            return fileResponseData;
        }
    }
}
