/*
 * Requests the file information of a system over messaging service 172, code 4, and decodes the
 * reply into file-table fields. The request carries a single zero byte and needs exactly three
 * arguments. The reply must be exactly six bytes long. Only an OK result yields data; any other
 * result is passed back as ErrorCode.
 */
using ArchitectureLayer.Architecture;
using RENLAVO.ProtMgr.Communication;

namespace RENLAVO.SystemProtocol.Requests.Messaging
{
    /// <summary>
    ///     Messaging request use to obatin the file informations of a system.
    /// </summary>
    internal class GetFileList : MessagingRequest
    {
        public const string REQUEST_ID = "GetFileList";

        /// <summary>
        ///     Device service identifier for Messaging.
        /// </summary>
        public const int DEVICE_SERVICE_ID = 172;

        /// <summary>
        ///     ImpulseCode for Get File List.
        /// </summary>
        public const int DEVICE_SERVICE_CODE = 4;

        /// <summary>
        ///     Initialize a GetFileList request.
        /// </summary>
        /// <param name="kernel">SolveRo kernel.</param>
        /// <param name="owner">Protocol owner of this device.</param>
        /// <param name="messagingWrapper">IOCWrapper used to transmit request.</param>
        public GetFileList(IKernel kernel, Protocol owner, IOCTransactionWrapper messagingWrapper)
            : base(kernel, REQUEST_ID, owner, messagingWrapper, DEVICE_SERVICE_ID, DEVICE_SERVICE_CODE)
        {
        }

        protected override byte GetSocketId(string actionId)
        {
            // Opens a socket for the action, like the other service-172 requests.
            return systemProtocol.socketIdManagement.OpenSocket(actionId, true);
        }

        protected override ApplicationDatas GetApplicationObjects(byte[] messagingBytes)
        {
            ApplicationDatas objects = new ApplicationDatas
            {
                Success = false,
                ErrorMessage = "Bad result size"
            };
            //response
            // MessagingSocket, MessagingResult(=0), FileTableAddressLSB, FileTableAddressMSB, FileTableSize
            if (messagingBytes.Length == 6)
            {
                // Field positions come from ResponseDataIndex rather than literal offsets, so the
                // decoding follows that enum.
                byte messagingResult = messagingBytes[(int)ResponseDataIndex.MessagingResult];

                if (messagingResult == (byte)ResponseDataIndex.MessagingResult_NumericValue_OK)
                {
                    //resultat
                    byte transfertAddressMSB, transfertAddressLSB, fileSize, checksum;
                    transfertAddressLSB = messagingBytes[(int)ResponseDataIndex.LSBDataFileAddressIndex];
                    transfertAddressMSB = messagingBytes[(int)ResponseDataIndex.MSBDataFileAddressIndex];
                    fileSize = messagingBytes[(int)ResponseDataIndex.FileSizeIndex];
                    checksum = messagingBytes[(int)ResponseDataIndex.FileChecksumIndex];

                    // Objects are ordered result, address LSB, address MSB, size, checksum. The
                    // two address bytes are returned separately and not combined into a word.
                    object[] objs =
                    {
                        messagingResult, transfertAddressLSB, transfertAddressMSB, fileSize, checksum
                    };

                    objects.Objects = objs;
                    objects.Success = true;
                }
                else
                {
                    // A correctly sized but non-OK reply sets ErrorCode while ErrorMessage keeps
                    // its 'Bad result size' text, so only the code tells these cases apart.
                    objects.ErrorCode = messagingResult;
                }
            }
            return objects;
        }

        /// <summary>
        /// Joins two bytes big-endian, so (0x01, 0x00) gives 256.
        /// </summary>
        public static ushort _GetWord(byte firstByte, byte secondByte)
        {
            return (ushort)((firstByte << 8) + secondByte);
        }

        protected override ApplicationDatas GetApplicationDatas(object[] arguments)
        {
            ApplicationDatas objects = new ApplicationDatas
            {
                Success = false,
                ErrorMessage = "Not enough arguments"
            };
            // None of the three arguments is read. The one-byte payload is zero because new arrays
            // start zeroed.
            if (arguments.Length == 3)
            {
                objects.Success = true;
                objects.Datas = new byte[1];
            }
            return objects;
        }
    }
}
