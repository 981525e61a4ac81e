/*
 * Fetches monitoring data on messaging service 4, code 3 for the socket that GetOpenedSocket
 * returns. The request is just the socket byte from arguments[3]. The reply is a socket byte, an
 * item count and that many 16-bit values, decoded into {socket, ushort[]}.
 */
using ArchitectureLayer.Architecture;
using RENLAVO.ProtMgr.Communication;

namespace RENLAVO.SystemProtocol.Requests.Messaging.Monitoring
{
    internal class RefreshMonitoring : MessagingRequest
    {
        public const string REQUEST_ID = "RefreshMonitoring";

        /// <summary>
        ///     Device service identifier for Messaging.
        /// </summary>
        public const int DEVICE_SERVICE_ID = 4;

        public const int DEVICE_SERVICE_CODE = 3;

        public RefreshMonitoring(IKernel kernel, Protocol ownerProtocol, IOCTransactionWrapper messagingWrapper)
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
            objects.Success = false;
            // At least two bytes are needed to read the socket and count. Shorter replies leave
            // Success false with Objects unassigned.
            if (messagingBytes.Length > 1)
            {
                byte socket = messagingBytes[0];
                byte itemCount = messagingBytes[1];
                // The length must be exactly two plus two per item, so a count of 2 needs 6 bytes.
                // A mismatch also leaves Success false.
                if (messagingBytes.Length == 2 + 2*itemCount)
                {
                    object[] param = new object[2];
                    ushort[] array = new ushort[itemCount];
                    param[0] = socket;
                    param[1] = array;
                    objects.Success = true;

                    int currentIndex = 0;
                    int nextIndex = 2;
                    while (currentIndex < itemCount)
                    {
                        byte high = messagingBytes[nextIndex];
                        byte low = messagingBytes[nextIndex + 1];
                        // Values are big-endian, so the bytes 0x01, 0x00, 0x00, 0x0A decode to
                        // {256, 10}.
                        ushort item = (ushort)((high << 8) + low);
                        array[currentIndex] = item;
                        currentIndex++;
                        nextIndex += 2;
                    }
                    objects.Objects = param;
                }
            }
            return objects;
        }

        protected override ApplicationDatas GetApplicationDatas(object[] arguments)
        {
            var objects = new ApplicationDatas();
            //On notifie l'id de la socket. On veut des données sur le monitoring.
            byte socket = (byte)arguments[3];
            // arguments[3] must be a boxed byte, and only that single byte is sent.
            objects.Datas = new[]
            {
                socket
            };
            objects.Success = true;
            return objects;
        }
    }
}
