/*
 * Builds the payload for messaging service 5, code 2 from one 16-bit value. Reply decoding and
 * socket choice are inherited from UpdateCommand, since neither is overridden here.
 */
using ArchitectureLayer.Architecture;
using RENLAVO.ProtMgr.Communication;

namespace RENLAVO.SystemProtocol.Requests.Messaging.Command
{
    internal class UpdateStatusAndVelocity : UpdateCommand
    {
        public const string REQUEST_ID = "UpdateStatusAndVelocity";

        /// <summary>
        ///     Device service identifier for Messaging.
        /// </summary>
        public const int DEVICE_SERVICE_ID = 5;

        public const int DEVICE_SERVICE_CODE = 2;

        public UpdateStatusAndVelocity(IKernel kernel, Protocol ownerProtocol, IOCTransactionWrapper messagingWrapper)
            : base(kernel, REQUEST_ID, ownerProtocol, messagingWrapper, DEVICE_SERVICE_ID, DEVICE_SERVICE_CODE)
        {
        }

        protected override ApplicationDatas GetApplicationDatas(object[] arguments)
        {
            // arguments[3] must be a boxed ushort. It is sent high byte first, so 0x0102 becomes
            // {0x01, 0x02}.
            ushort value = (ushort)arguments[3];
            ApplicationDatas objects = new ApplicationDatas();
            byte[] realArgs =
            {
                (byte)((value & 0xFF00) >> 8), (byte)(value & 0x00FF)
            };
            objects.Datas = realArgs;
            objects.Success = true;
            return objects;
        }
    }
}
