/*
 * Messaging request for service 0xBF, sub-code 0xD5 that sends one page id and returns the list of
 * object ids the device reports for it.
 */
using ArchitectureLayer.Architecture;
using RENLAVO.ProtMgr.Communication;

namespace RENLAVO.SystemProtocol.Requests.Messaging.Identification
{
    class GetIdenticationObjectIds : MessagingRequest
    {
        const byte DEVICE_SERVICE_ID = 0xBF;
        const byte DEVICE_SUB_CODE = 0xD5;
        const string REQUEST_ID = "GetIdenticationObjectIds";

        public GetIdenticationObjectIds(IKernel kernel, Protocol ownerProtocol, IOCTransactionWrapper messagingWrapper)
            : base(kernel, REQUEST_ID, ownerProtocol, messagingWrapper, DEVICE_SERVICE_ID, DEVICE_SUB_CODE)
        { }

        #region Implement MessagingRequest

        protected override byte GetSocketId(string actionId)
        {
            return systemProtocol.socketIdManagement.OpenSocket(actionId, true);
        }

        /// <summary>
        /// The reply must be a count byte followed by exactly that many ids: { 3, a, b, c } yields
        /// three boxed bytes. Any other length, and an empty or null reply, fails without setting
        /// an error message.
        /// </summary>
        protected override ApplicationDatas GetApplicationObjects(byte[] messagingBytes)
        {
            ApplicationDatas result = new ApplicationDatas();
            result.Success = false;

            if (messagingBytes != null && messagingBytes.Length != 0)
            {
                byte nbrByRequest = messagingBytes[0];
                if (nbrByRequest + 1 == messagingBytes.Length)
                {
                    result.Success = true;
                    object[] oids = new object[nbrByRequest];
                    System.Array.Copy(messagingBytes, 1, oids, 0, nbrByRequest);
                    result.Objects = oids;
                }
            }
            return result;
        }

        protected override ApplicationDatas GetApplicationDatas(object[] arguments)
        {
            ApplicationDatas result = new ApplicationDatas();
            result.Success = true;

            // The page id is the fourth argument, after the three that MessagingRequest.Execute
            // reads; fewer than four arguments throw IndexOutOfRangeException.
            byte pageId = (byte)arguments[3];
            byte[] o = new byte[1] { pageId };
            result.Datas = o;

            return result;
        }

        #endregion Implement MessagingRequest
    }
}
