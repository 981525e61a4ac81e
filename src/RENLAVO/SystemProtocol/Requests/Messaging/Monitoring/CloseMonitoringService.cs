/*
 * Closes a monitoring session on messaging service 4, code 4. The socket comes from GetCloseSocket
 * for the action, the request carries no payload bytes, and the reply content is ignored.
 */
using ArchitectureLayer.Architecture;
using RENLAVO.ProtMgr.Communication;

namespace RENLAVO.SystemProtocol.Requests.Messaging.Monitoring
{
    internal class CloseMonitoringService : MessagingRequest
    {
        public const string REQUEST_ID = "CloseMonitoring";

        /// <summary>
        ///     Device service identifier for Messaging.
        /// </summary>
        public const int DEVICE_SERVICE_ID = 4;

        public const int DEVICE_SERVICE_CODE = 4;

        public CloseMonitoringService(IKernel kernel, Protocol ownerProtocol, IOCTransactionWrapper messagingWrapper)
            : base(kernel, REQUEST_ID, ownerProtocol, messagingWrapper, DEVICE_SERVICE_ID, DEVICE_SERVICE_CODE)
        {
        }

        protected override byte GetSocketId(string actionId)
        {
            return systemProtocol.socketIdManagement.GetCloseSocket(actionId);
        }

        protected override ApplicationDatas GetApplicationObjects(byte[] messagingBytes)
        {
            // Every reply, whatever its length, yields Success with an empty Objects array; the
            // bytes are never read.
            ApplicationDatas objects = new ApplicationDatas();
            objects.Success = true;
            objects.Objects = new object[0];
            return objects;
        }

        protected override ApplicationDatas GetApplicationDatas(object[] arguments)
        {
            // The payload is empty regardless of the arguments, so no argument count is checked.
            ApplicationDatas objects = new ApplicationDatas();
            objects.Datas = new byte[0];
            objects.Success = true;
            return objects;
        }
    }
}
