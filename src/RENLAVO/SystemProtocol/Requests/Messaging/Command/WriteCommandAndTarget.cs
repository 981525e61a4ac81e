/*
 * Packs three 16-bit values for messaging service 5, code 1 into a six-byte payload, under the ID
 * held in REQUEST_ID. Reply decoding is inherited from UpdateCommand, and the socket is opened
 * with OpenSocket like the other command requests.
 */
using ArchitectureLayer.Architecture;
using RENLAVO.ProtMgr.Communication;

namespace RENLAVO.SystemProtocol.Requests.Messaging.Command
{
    internal class WriteCommandAndTarget : UpdateCommand
    {
        private const string REQUEST_ID = "WriteCommandAndStatus";
        public const int DEVICE_SERVICE_ID = 5;
        public const int DEVICE_SERVICE_CODE = 1;

        public WriteCommandAndTarget(IKernel kernel, Protocol ownerProtocol, IOCTransactionWrapper messagingWrapper)
            : base(kernel, REQUEST_ID, ownerProtocol, messagingWrapper, DEVICE_SERVICE_ID, DEVICE_SERVICE_CODE)
        {
        }

        protected override byte GetSocketId(string actionId)
        {
            return systemProtocol.socketIdManagement.OpenSocket(actionId, true);
        }

        protected override ApplicationDatas GetApplicationDatas(object[] arguments)
        {
            // arguments[3], [4] and [5] must each be boxed ushorts, or the unboxing casts throw.
            ushort status = (ushort)arguments[3];
            ushort currValue = (ushort)arguments[4];
            ushort target = (ushort)arguments[5];
            ApplicationDatas objects = new ApplicationDatas();
            byte[] args = new byte[6];
            // Datas refers to the same array that is filled below, so assigning it before the
            // bytes are written is enough.
            objects.Datas = args;
            objects.Success = true;

            //Endianness conversion
            args[0] = (byte)((status & 0xFF00) >> 8);
            // For example, status 1, current 200 and target 300 give {0x00, 0x01, 0x00, 0xC8,
            // 0x01, 0x2C}.
            args[1] = (byte)(status & 0x00FF);
            args[2] = (byte)((currValue & 0xFF00) >> 8);
            args[3] = (byte)(currValue & 0x00FF);
            args[4] = (byte)((target & 0xFF00) >> 8);
            args[5] = (byte)(target & 0x00FF);

            return objects;
        }
    }
}
