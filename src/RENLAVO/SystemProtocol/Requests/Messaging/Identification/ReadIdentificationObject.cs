/*
 * Reads one identification object over messaging service 0xBF, sub code 0xAC, on a socket opened
 * with the true flag. The request data is two bytes taken from the call arguments. The reply is
 * accepted only when its declared length matches the bytes received exactly.
 */
using RENLAVO.ProtMgr.Communication;
using ArchitectureLayer.Architecture;

namespace RENLAVO.SystemProtocol.Requests.Messaging.Identification
{
    class ReadIdentificationObject : MessagingRequest
    {
        private const string REQUEST_ID = "ReadIdentificationObject";
        private const byte DEVICE_SERVICE_ID = 0xBF;
        private const byte DEVICE_SUB_CODE = 0xAC;

        public ReadIdentificationObject(IKernel kernel, Protocol ownerProtocol, IOCTransactionWrapper messagingWrapper) :
            base(kernel, REQUEST_ID, ownerProtocol, messagingWrapper, DEVICE_SERVICE_ID, DEVICE_SUB_CODE)
        {
        }

        protected override byte GetSocketId(string actionId)
        {
            return systemProtocol.socketIdManagement.OpenSocket(actionId, true);
        }

        protected override ApplicationDatas GetApplicationObjects(byte[] messagingBytes)
        {
            ApplicationDatas appData = new ApplicationDatas();
            appData.Success = false;
            // A reply must hold at least the id byte and the length byte; null or shorter input
            // stays unsuccessful.
            if (messagingBytes != null && messagingBytes.Length > 1)
            {
                byte idObject = messagingBytes[0];
                byte lengthToRead = messagingBytes[1];
                byte[] bytes = new byte[lengthToRead];
                // The declared length plus the two header bytes must equal the reply length. For
                // example, [5, 3, a, b, c] has 3 + 2 = 5, which yields id 5 and bytes a, b, c. A
                // mismatch fails, and the array allocated above is discarded.
                if (lengthToRead + 2 == messagingBytes.Length)
                {
                    appData.Success = true;
                    System.Array.Copy(messagingBytes, 2, bytes, 0, lengthToRead); 
                    appData.Objects = new object[] { idObject, bytes};
                }
            }
            return appData;
        }

        protected override ApplicationDatas GetApplicationDatas(object[] arguments)
        {
             ApplicationDatas appData = new ApplicationDatas();
            appData.Success = true;
            // Only arguments 3 and 4 are used, and they must be boxed bytes. The request sends
            // length first, then id, while the reply carries id first, then length.
            byte lengthToRead = (byte)arguments[3];
            byte idObject = (byte)arguments[4];
            byte[] messaging = new byte[] { lengthToRead, idObject };
            appData.Datas = messaging;
            return appData;
        }
    }
}
