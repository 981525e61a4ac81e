/*
 * Configures monitoring on messaging service 4, code 2 for the socket that GetOpenedSocket returns
 * for the action. The request packs an item count and a list of 16-bit values into bytes. The
 * reply is accepted only as a single socket byte, which is returned as the sole object.
 */
using ArchitectureLayer.Architecture;
using RENLAVO.ProtMgr.Communication;

namespace RENLAVO.SystemProtocol.Requests.Messaging.Monitoring
{
    internal class ConfigureMonitoring : MessagingRequest
    {
        public const string REQUEST_ID = "ConfigureMonitoring";

        /// <summary>
        ///     Device service identifier for Messaging.
        /// </summary>
        public const int DEVICE_SERVICE_ID = 4;

        public const int DEVICE_SERVICE_CODE = 2;

        public ConfigureMonitoring(IKernel kernel, Protocol ownerProtocol, IOCTransactionWrapper messagingWrapper)
            : base(kernel, REQUEST_ID, ownerProtocol, messagingWrapper, DEVICE_SERVICE_ID, DEVICE_SERVICE_CODE)
        {
        }

        protected override byte GetSocketId(string actionId)
        {
            return systemProtocol.socketIdManagement.GetOpenedSocket(actionId);
        }

        protected override ApplicationDatas GetApplicationObjects(byte[] messagingBytes)
        {
            ApplicationDatas objects = new ApplicationDatas();
            // Null, or any length other than one, gives Success false and an empty Objects array.
            if ((messagingBytes != null) && (messagingBytes.Length == 1))
            {
                objects.Success = true;
                byte socket = messagingBytes[0];
                objects.Objects = new object[]
                {
                    socket
                };
            }
            else
            {
                objects.Success = false;
                objects.Objects = new object[0];
            }
            return objects;
        }

        protected override ApplicationDatas GetApplicationDatas(object[] arguments)
        {
            // arguments[3] must be a boxed byte and arguments[4] a ushort[]; both casts throw
            // otherwise.
            byte itemCount = (byte)arguments[3];
            ApplicationDatas objects = new ApplicationDatas();
            ushort[] originalData = (ushort[])arguments[4];
            // The list length is cast to byte, so lists longer than 255 wrap. For example, 300
            // entries become 44, and only the first 44 are sent.
            byte dataItemSize = (byte)originalData.Length;
            // The layout is itemCount, list length, then each value high byte first. Count 3 with
            // {0x0010, 0x0203} gives {3, 2, 0x00, 0x10, 0x02, 0x03}.
            byte[] args = new byte[2 + dataItemSize*2];
            args[0] = itemCount;
            args[1] = dataItemSize;
            int currentOrigial = 0;
            int destinationDataIndex = 2;
            while (currentOrigial < dataItemSize)
            {
                ushort value = originalData[currentOrigial];
                args[destinationDataIndex] = (byte)((value & 0xFF00) >> 8);
                args[destinationDataIndex + 1] = (byte)(value & 0x00FF);
                currentOrigial++;
                destinationDataIndex += 2;
            }
            objects.Datas = args;
            objects.Success = true;
            return objects;
        }
    }
}
