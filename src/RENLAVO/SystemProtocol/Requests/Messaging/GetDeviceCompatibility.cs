/*
 * Messaging request that asks a device for service 172, code 7, sending a single zero byte and
 * reading back a communication mode and an optional serial number. The reply is returned to
 * MessagingRequest.Execute as { commMode, serial }, with serial null when the reply ends right
 * after the mode.
 */
using ArchitectureLayer.Architecture;
using RENLAVO.ProtMgr.Communication;
using System;

namespace RENLAVO.SystemProtocol.Requests.Messaging
{
    class GetDeviceCompatibility : MessagingRequest
    {
        public const string REQUEST_ID = "GetDeviceCompatibility";
        public const int DEVICE_SERVICE_ID = 172;
        public const int DEVICE_SERVICE_CODE = 7;

        public GetDeviceCompatibility(IKernel kernel, Protocol owner, IOCTransactionWrapper messagingWrapper)
            : base(kernel, REQUEST_ID, owner, messagingWrapper, DEVICE_SERVICE_ID, DEVICE_SERVICE_CODE)
        { }

        #region Implement MessagingRequest

        /// <summary>
        /// OpenSocket with closeImmediatly true reserves no slot, so the id carries neither the
        /// 0x80 nor the 0x40 flag bit.
        /// </summary>
        protected override byte GetSocketId(string actionId)
        {
            return systemProtocol.socketIdManagement.OpenSocket(actionId, true);
        }

        protected override ApplicationDatas GetApplicationObjects(byte[] messagingBytes)
        {
            ApplicationDatas result = new ApplicationDatas();
            result.Success = false;
            result.ErrorMessage = "Bad result size";

            byte commMode = 1;

            // Reply layout: byte 1 is the mode, byte 2 is the serial length, and the serial
            // follows from byte 3; byte 0 is not read. A reply of two bytes or fewer fails with
            // the preset message.
            if (messagingBytes.Length > 2)
            {
                commMode = messagingBytes[1];
                if (messagingBytes.Length > 3)
                {
                    int serialLength = messagingBytes[2];
                    // The declared length must fit in what follows: { 0, 1, 4, a, b, c, d } yields
                    // mode 1 and a four-byte serial, while a declared 5 there fails.
                    if (serialLength <= messagingBytes.Length - 3)
                    {
                        byte[] serial = new byte[serialLength];
                        Array.Copy(messagingBytes, 3, serial, 0, serial.Length);
                        result.Success = true;
                        result.Objects = new object[2] { commMode, serial };
                    }
                }
                else
                {
                    result.Success = true;
                    result.Objects = new object[2] { commMode, null };
                }
            }
            return result;
        }

        public static ushort _GetWord(byte firstByte, byte secondByte)
        {
            return (ushort)(firstByte << 8 | secondByte);
        }

        protected override ApplicationDatas GetApplicationDatas(object[] arguments)
        {
            ApplicationDatas result = new ApplicationDatas();
            result.Success = false;
            result.ErrorMessage = "Not enough arguments";

            // Only exactly three arguments, the ones MessagingRequest.Execute reads, are accepted;
            // any other count is rejected before the messaging wrapper runs.
            if (arguments.Length == 3)
            {
                result.Success = true;
                result.Datas = new byte[1] { 0 };
            }

            return result;
        }

        #endregion Implement MessagingRequest
    }
}
