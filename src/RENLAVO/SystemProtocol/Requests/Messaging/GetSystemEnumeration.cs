/*
 * Enumerates a system over messaging service 172, code 6. The request is a single zero byte built
 * from exactly three arguments. On an OK result, the reply must carry a count byte followed by
 * exactly that many five-byte records, each split into service ID, impulse code and a three-byte
 * compatibility array. Any other result returns only the ErrorCode.
 */
using ArchitectureLayer.Architecture;
using RENLAVO.ProtMgr.Communication;

namespace RENLAVO.SystemProtocol.Requests.Messaging
{
    /// <summary>
    ///     Messaging request use to enumerate a system.
    /// </summary>
    internal class GetSystemEnumeration : MessagingRequest
    {
        /// <summary>
        ///     Request identifier.
        /// </summary>
        public const string REQUEST_ID = "GetSystemEnumeration";

        /// <summary>
        ///     Device service identifier for Messaging.
        /// </summary>
        public const int DEVICE_SERVICE_ID = 172;

        /// <summary>
        ///     ImpulseCode for Get System Enumeration.
        /// </summary>
        public const int DEVICE_SERVICE_CODE = 6;

        /// <summary>
        ///     Initialize a Get System request.
        /// </summary>
        /// <param name="kernel">SolveRo kernel.</param>
        /// <param name="owner">Protocol owner of this device.</param>
        /// <param name="messagingWrapper">IOCWrapper used to transmit request.</param>
        public GetSystemEnumeration(IKernel kernel, Protocol owner, IOCTransactionWrapper messagingWrapper)
            : base(kernel, REQUEST_ID, owner, messagingWrapper, DEVICE_SERVICE_ID, DEVICE_SERVICE_CODE)
        {
        }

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
            if (messagingBytes.Length > 2)
            {
                // Byte 1 holds the messaging result. Only the OK value goes on to be decoded.
                byte messagingResult = messagingBytes[(int)ResponseDataIndex.MessagingResult];

                // The outer check needs more than two bytes, so a two-byte error reply never
                // reaches this test. It ends with Success false, 'Bad result size' and no
                // ErrorCode.
                if (messagingResult == (byte)ResponseDataIndex.MessagingResult_NumericValue_OK)
                {
                    byte socketCount = messagingBytes[(int)ResponseDataIndex.MessagingSocketListSize];
                    // The total length must be three header bytes plus five per record, so a count
                    // of 2 requires 13 bytes. Any mismatch leaves Success false with the size
                    // message. Because the count is a byte, the largest expected length is 1278,
                    // well within int.
                    if (messagingBytes.Length == socketCount*5 + 3)
                    {
                        // Slot 0 holds the result byte, and slots 1 to count hold the decoded
                        // records.
                        object[] objs = new object[socketCount + 1];
                        objs[0] = messagingResult;
                        int nextIndex = (int)ResponseDataIndex.NextData;
                        for (int index = 0; index < socketCount; index++)
                        {
                            // Record i starts five bytes after record i-1, counting from
                            // ResponseDataIndex.NextData. Its first two bytes are the IDs, and the
                            // next three are copied into compatibilityData.
                            int currentIndex = index*5 + nextIndex;
                            byte[] compatibilityData = new byte[3];
                            for (int nextDataIndex = 0; nextDataIndex < 3; nextDataIndex++)
                            {
                                compatibilityData[nextDataIndex] = messagingBytes[currentIndex + 2 + nextDataIndex];
                            }
                            // Each record becomes an object[] of {byte, byte, byte[3]}, so callers
                            // unbox the first two entries and cast the third.
                            object[] nextObject = new object[]
                            {
                                messagingBytes[currentIndex], messagingBytes[currentIndex + 1],
                                compatibilityData
                            };
                            objs[index + 1] = nextObject;
                        }
                        objects.Objects = objs;
                        objects.Success = true;
                    }
                }
                else
                {
                    // On a non-OK result, ErrorCode takes the raw byte and ErrorMessage keeps the
                    // size text.
                    objects.ErrorCode = messagingResult;
                }
            }
            return objects;
        }

        /// <summary>
        /// Combines two bytes high byte first, so (0xAB, 0xCD) gives 0xABCD.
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
            // Exactly three arguments are required and none is read; the payload is one zero byte.
            if (arguments.Length == 3)
            {
                objects.Success = true;
                objects.Datas = new byte[1];
            }
            return objects;
        }
    }
}
