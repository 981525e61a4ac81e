/*
 * Opens monitoring with device service 4, code 1. The socket is opened with the false flag and no
 * data bytes are sent. Any reply counts as success with no decoded objects, and its bytes are
 * ignored.
 */
using ArchitectureLayer.Architecture;
using RENLAVO.ProtMgr.Communication;
using System;

namespace RENLAVO.SystemProtocol.Requests.Messaging.Monitoring
{
    class OpenMonitoringService : MessagingRequest
    {
        public const string REQUEST_ID = "OpenMonitoring";

        public const int DEVICE_SERVICE_ID = 4;

        public const int DEVICE_SERVICE_CODE = 1;

        public OpenMonitoringService(IKernel kernel, Protocol ownerProtocol, IOCTransactionWrapper messagingWrapper) :
            base(kernel, REQUEST_ID, ownerProtocol, messagingWrapper, DEVICE_SERVICE_ID, DEVICE_SERVICE_CODE)
        {
        }

        protected override byte GetSocketId(string actionId)
        {
            return  systemProtocol.socketIdManagement.OpenSocket(actionId, false);
        }

        /// <summary>
        /// The reply bytes are never inspected, so success does not depend on their content.
        /// </summary>
        protected override ApplicationDatas GetApplicationObjects(byte[] messagingBytes)
        {
            ApplicationDatas appData = new ApplicationDatas();
            appData.Success = true;
            appData.Objects = new object[0];
            return appData;
        }

        protected override ApplicationDatas GetApplicationDatas(Object[] arguments)
        {
            ApplicationDatas appData = new ApplicationDatas();
            // An empty, non-null data array is sent.
            appData.Datas = new byte[0];
            appData.Success = true;
            return appData;
        }
    }
}
