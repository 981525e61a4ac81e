/*
 * Builds and decodes one messaging exchange on service 172, code 3. GetApplicationDatas turns
 * exactly four arguments into a two-byte payload whose second byte is the command code from
 * arguments[3]. GetApplicationObjects accepts only a two-byte reply and maps its result byte
 * either to success or to an error code plus a fixed message. The constructor hands the
 * IOCTransactionWrapper and the two service constants to the MessagingRequest base.
 */
using ArchitectureLayer.Architecture;
using RENLAVO.ProtMgr.Communication;

namespace RENLAVO.SystemProtocol.Requests.Messaging
{
    /// <summary>
    ///     Messaging request use to switch a system in a transfert mode.
    /// </summary>
    internal class CloseSystem : MessagingRequest
    {
        /// <summary>
        /// Identifier passed to the base constructor as the request ID.
        /// </summary>
        public const string REQUEST_ID = "CloseSystem";

        /// <summary>
        ///     Device service identifier for Messaging.
        /// </summary>
        public const int DEVICE_SERVICE_ID = 172;

        /// <summary>
        ///     ImpulseCode for Get Open System Upload.
        /// </summary>
        public const int DEVICE_SERVICE_CODE = 3;

        /// <summary>
        ///     Initialize a Open System Upload request.
        /// </summary>
        /// <param name="kernel">SolveRo kernel.</param>
        /// <param name="owner">Protocol owner of this device.</param>
        /// <param name="messagingWrapper">IOCWrapper used to transmit request.</param>
        public CloseSystem(IKernel kernel, Protocol owner, IOCTransactionWrapper messagingWrapper)
            : base(kernel, REQUEST_ID, owner, messagingWrapper, DEVICE_SERVICE_ID, DEVICE_SERVICE_CODE)
        {
        }

        /// <summary>
        /// The socket comes from the owning protocol's socketIdManagement through OpenSocket with
        /// the flag set to true. The other command-style requests here make the same call, while
        /// the monitoring requests use GetOpenedSocket or GetCloseSocket instead.
        /// </summary>
        protected override byte GetSocketId(string actionId)
        {
            return systemProtocol.socketIdManagement.OpenSocket(actionId, true);
        }

        protected override ApplicationDatas GetApplicationObjects(byte[] messagingBytes)
        {
            //1 argument : messagingresult
            ApplicationDatas objects = new ApplicationDatas
            {
                Success = false,
                ErrorMessage = "Bad result size"
            };
            // Any length other than two leaves Success false with the initial 'Bad result size'
            // message; a null array would throw when Length is read.
            if (messagingBytes.Length == 2)
            {
                byte messagingResult = messagingBytes[(int)ResponseDataIndex.MessagingResult];
                object[] array = new object[]
                {
                    messagingResult
                };
                // On a non-OK result, Success stays false, the raw byte becomes ErrorCode, and the
                // switch below replaces the message.
                if (messagingResult != (byte)ResponseDataIndex.MessagingResult_NumericValue_OK)
                {
                    objects.ErrorCode = messagingResult;
                    string msg = "";
                    // Each known result code gets a fixed text. Any other value falls to default,
                    // which gives the same text as the first case.
                    switch (messagingResult)
                    {
                            //System is correct, need to switch in normal mode.
                        case (byte)ResponseDataIndex.OpenSystemUploadResult_SystemNeedToSetInFactorySetting:
                            msg = "An error as occurred.";
                            break;
                        //System is correct, need to erase all.
                        case (byte)ResponseDataIndex.OpenSystemUploadResult_SystemIsCompatibilityButNeedFormat:
                            msg = "The device is compatible but need a factory setting.";
                            break;
                        //System not correct, need to send again.
                        case (byte)ResponseDataIndex.OpenSystemUploadResult_DeclaredSizeIsWrongDataLost:
                            msg = "The size of the compatibility data is wrong.";
                            break;
                        //System not correct, system incompatible.
                        case (byte)ResponseDataIndex.OpenSystemUploadResult_SystemIsNotCompatible:
                            msg = "The device is not compatible.";
                            break;
                        // System aborted
                        case (byte)ResponseDataIndex.OpenSystemUploadResult_SystemAborted:
                            msg = "The configuration is aborted by the client.";
                            break;
                        default:
                            msg = "An error as occurred.";
                            break;
                    }
                    objects.ErrorMessage = msg;
                }
                else
                {
                    // On an OK result, Objects holds only the result byte, as a one-element array.
                    objects.Success = true;
                    objects.Objects = array;
                }
            }
            return objects;
        }

        /// <summary>
        /// Joins two bytes high byte first, so (0x12, 0x34) gives 0x1234. The shift happens in int
        /// and the sum never exceeds 0xFFFF, so the ushort cast loses nothing.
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
            // Only exactly four arguments are accepted, and the first three are not read here.
            // arguments[3] must hold a boxed byte, because the unboxing cast throws
            // InvalidCastException for any other type, such as a boxed int.
            if (arguments.Length == 4)
            {
                byte commandCode = (byte)arguments[3];
                objects.Success = true;
                // The payload is a leading zero byte followed by the command code, so code 5 gives
                // {0x00, 0x05}.
                objects.Datas = new[]
                {
                    (byte)0x00, commandCode
                };
            }
            return objects;
        }
    }
}
