/*
 * Encodes a lock or unlock command for messaging service 5, code 3, and decodes the reply as one
 * 16-bit value. The socket is opened through socketIdManagement, as in the other command requests.
 */
using ArchitectureLayer.Architecture;
using RENLAVO.ProtMgr.Communication;

namespace RENLAVO.SystemProtocol.Requests.Messaging.Command
{
    internal class LockUnlock : MessagingRequest
    {
        public const string REQUEST_ID = "LockUnlock";

        /// <summary>
        ///     Device service identifier for Messaging.
        /// </summary>
        public const int DEVICE_SERVICE_ID = 5;

        public const int DEVICE_SERVICE_CODE = 3;

        public LockUnlock(IKernel kernel, Protocol ownerProtocol, IOCTransactionWrapper messagingWrapper)
            : base(kernel, REQUEST_ID, ownerProtocol, messagingWrapper, DEVICE_SERVICE_ID, DEVICE_SERVICE_CODE)
        {
        }

        protected override byte GetSocketId(string actionId)
        {
            return systemProtocol.socketIdManagement.OpenSocket(actionId, true);
        }

        protected override ApplicationDatas GetApplicationObjects(byte[] messagingBytes)
        {
            ApplicationDatas objects = new ApplicationDatas();
            object[] result = new object[1];
            // Reads the first two bytes high byte first. Fewer than two bytes throws
            // IndexOutOfRangeException, extra bytes are ignored, and Success is set without
            // checking the value.
            result[0] = (ushort)((messagingBytes[0] << 8) + (messagingBytes[1]));
            objects.Objects = result;
            objects.Success = true;
            return objects;
        }

        protected override ApplicationDatas GetApplicationDatas(object[] arguments)
        {
            ApplicationDatas objects = new ApplicationDatas();
            bool status = (bool)arguments[3];
            byte[] args = new byte[3];
            ushort value = (ushort)arguments[4];
            // The flag is inverted: true sends 0 and false sends 1.
            if (status)
            {
                args[0] = 0;
            }
            else
            {
                args[0] = 1;
            }
            // The value is written big-endian, so status false with 500 (0x01F4) gives {1, 0x01,
            // 0xF4}. arguments[3] must be a boxed bool and arguments[4] a boxed ushort, or the
            // casts throw.
            args[1] = (byte)((value & 0xFF00) >> 8);
            args[2] = (byte)(value & 0x00FF);
            objects.Datas = args;
            objects.Success = true;
            return objects;
        }
    }
}
