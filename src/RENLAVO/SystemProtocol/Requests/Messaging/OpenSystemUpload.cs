/*
 * Sends the open-upload request over messaging service 172, code 2, and decodes the reply. The
 * request needs exactly three arguments and sends one zero byte. The reply is checked in stages:
 * the result byte first, then, for an OK result with a list present, a count byte and exactly that
 * many five-byte records. Each record is split into two ID bytes and a three-byte compatibility
 * array.
 */
using ArchitectureLayer.Architecture;
using RENLAVO.ProtMgr.Communication;

namespace RENLAVO.SystemProtocol.Requests.Messaging
{
    /// <summary>
    ///     Messaging request use to switch a system in a transfert mode.
    /// </summary>
    internal class OpenSystemUpload : MessagingRequest
    {
        public const string REQUEST_ID = "OpenSystemUpload";

        /// <summary>
        ///     Device service identifier for Messaging.
        /// </summary>
        public const int DEVICE_SERVICE_ID = 172;

        /// <summary>
        ///     ImpulseCode for Get Open System Upload.
        /// </summary>
        public const int DEVICE_SERVICE_CODE = 2;

        /// <summary>
        ///     Initialize a Open System Upload request.
        /// </summary>
        /// <param name="kernel">SolveRo kernel.</param>
        /// <param name="owner">Protocol owner of this device.</param>
        /// <param name="messagingWrapper">IOCWrapper used to transmit request.</param>
        public OpenSystemUpload(IKernel kernel, Protocol owner, IOCTransactionWrapper messagingWrapper)
            : base(kernel, REQUEST_ID, owner, messagingWrapper, DEVICE_SERVICE_ID, DEVICE_SERVICE_CODE)
        {
        }

        /// <summary>
        /// The socket is opened through OpenSocket with the flag set to true, as in GetFileList and
        /// GetSystemEnumeration.
        /// </summary>
        protected override byte GetSocketId(string actionId)
        {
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
            //MessagingSocket, MessagingResult(=0) [, MessagingSocketListSize, 
            //[{ServiceId, ImpulseCode, CompatibilityData[3]},]]

            //error response
            //MessagingSocket,
            //MessagingResult(!=0)
            if (messagingBytes.Length > 1)
            {
                // Byte 1 holds the messaging result.
                byte messagingResult = messagingBytes[(int)ResponseDataIndex.MessagingResult];

                // Unlike GetSystemEnumeration, a two-byte reply reaches this check, so a non-OK
                // two-byte reply still reports its ErrorCode.
                if (messagingResult == (byte)ResponseDataIndex.MessagingResult_NumericValue_OK)
                {
                    // An OK reply with no count byte leaves Success false and the 'Bad result
                    // size' message.
                    if (messagingBytes.Length > 2)
                    {
                        byte socketCount = messagingBytes[(int)ResponseDataIndex.MessagingSocketListSize];
                        // The expected length is three header bytes plus five per record, so a
                        // count of 1 needs 8 bytes.
                        if (messagingBytes.Length == 3 + socketCount*5)
                        {
                            object[] objs = new object[socketCount + 1];
                            objs[0] = messagingResult;
                            int currentIndex = 0;
                            // nextIndex starts at ResponseDataIndex.NextData and advances by five
                            // per record, so it points at each record's first ID byte.
                            int nextIndex = (int)ResponseDataIndex.NextData;
                            for (; currentIndex < socketCount; currentIndex++)
                            {
                                byte[] compatibilityData = new byte[3];
                                for (int nextDataIndex = 0; nextDataIndex < 3; nextDataIndex++)
                                {
                                    compatibilityData[nextDataIndex] = messagingBytes[
                                        nextIndex + 2 + nextDataIndex];
                                }
                                // Each record is {byte, byte, byte[3]}, and slot 0 of objs holds
                                // the result byte.
                                object[] nextObject =
                                {
                                    messagingBytes[nextIndex], messagingBytes[nextIndex + 1], compatibilityData
                                };
                                objs[currentIndex + 1] = nextObject;
                                nextIndex += 5;
                            }
                            objects.Objects = objs;
                            objects.Success = true;
                        }
                    }
                }
                else
                {
                    // ErrorCode carries the raw result, while ErrorMessage keeps the initial size
                    // text.
                    objects.ErrorCode = messagingResult;
                }
            }
            return objects;
        }

        public static ushort _GetWord(byte firstByte, byte secondByte)
        {
            // Joins two bytes high byte first, so (0x00, 0xFF) gives 255.
            return (ushort)((firstByte << 8) + secondByte);
        }

        protected override ApplicationDatas GetApplicationDatas(object[] arguments)
        {
            ApplicationDatas objects = new ApplicationDatas
            {
                Success = false,
                ErrorMessage = "Not enough arguments"
            };
            // None of the three arguments is read; the payload is the single byte normalMode,
            // always 0.
            if (arguments.Length == 3)
            {
                byte normalMode = 0;
                objects.Success = true;
                objects.Datas = new[]
                {
                    normalMode
                };
            }
            return objects;
        }
    }
}
