/*
 * Builds the system disconnect frame only when the owning protocol reports that the last open
 * connection is being closed. It turns the reply into a {success, message} pair and tells the
 * protocol it is disconnected. EncodeInNativeFormat stores the CanDisconnect answer in
 * canDisconnect, and DecodeFromNativeFormat reads that stored flag, so both calls must run in that
 * order on the same instance. When no frame was built, decoding reports success without looking at
 * the reply.
 */
using ArchitectureLayer.Architecture;

namespace RENLAVO.SystemProtocol.Requests.Connection
{
    class Disconnection : IOCTransaction
    {
        private const string DISCONNECT_REQUEST_ID = "disconnection";

        private const byte DISCONNECTION_REQ_SUB_CODE = 0x05;

        private const byte DISCONNECTION_RESP_SUB_CODE = 0x06;

        private const int CLOSE_SYSTEM_REQ_FRAME_SIZE = 0x0A;

        private const int CLOSE_SYSTEM_RESP_FRAME_SIZE = 0x09;

        /// <summary>
        /// Set by each EncodeInNativeFormat call and read by the next DecodeFromNativeFormat, so it
        /// links the two halves of one disconnect.
        /// </summary>
        private bool canDisconnect;
        public Disconnection(IKernel kernel, SystemProtocol ownerProtocol) :
            base(DISCONNECT_REQUEST_ID, kernel, ownerProtocol)
        {
        }

        public override byte[] EncodeInNativeFormat(params object[] arguments)
        {
            byte[] request = null;
            // CanDisconnect also decrements the protocol's connection count, so even a false
            // answer releases one connection. With two open it returns false and leaves one.
            canDisconnect = systemProtocol.CanDisconnect();
            if (canDisconnect)
            {
                // The array is one byte shorter than CLOSE_SYSTEM_REQ_FRAME_SIZE, giving 9 bytes.
                // It is addressed to destination 0 with the single disconnect sub code as payload.
                request = new byte[CLOSE_SYSTEM_REQ_FRAME_SIZE - 1];
                ConnectionRequest.FILL_CONNECTION_REQUEST(request, 0, systemProtocol.currentAddress,
                    systemProtocol.GetCurrentTransactionId(), systemProtocol.GetHeaderVersionSize(),
                    new byte[1] { DISCONNECTION_REQ_SUB_CODE });
            }
            return request;
        }

        protected override int GetMinimumLengthResponse()
        {
            return CLOSE_SYSTEM_RESP_FRAME_SIZE;
        }

        protected override byte GetServiceId()
        {
            return ConnectionRequest.SYSTEM_SERVICE_ID;
        }

        protected override object[] DecodeResponse(byte[] response)
        {
            object[] decodedResponse = null;
            // A null reply counts as success but leaves OnDisconnected uncalled.
            if (response == null)
            {
                decodedResponse = new object[] { true, null };
            }
            else
            {
                byte subCode = response[ConnectionRequest.SUB_CODE_INDEX];
                if (subCode == DISCONNECTION_RESP_SUB_CODE)
                {
                    decodedResponse = new object[] { true, null };
                    systemProtocol.OnDisconnected();
                }
                else
                {
                    // Local connection state is torn down even when the device answers with an
                    // unexpected sub code; only the reported result differs.
                    systemProtocol.OnDisconnected();
                    decodedResponse = new object[] { false, "Wrong sub code returned while disconnecting." };
                }
            }
            return decodedResponse;
        }

        public override object[] DecodeFromNativeFormat(byte[] response)
        {
            object[] decodedResponse;

            if (canDisconnect)
            {
                decodedResponse = base.DecodeFromNativeFormat(response);
            }
            else
            {
                // No frame was sent because other connections remain, so there is no reply to
                // decode.
                decodedResponse = new object[] { true, null };
            }
            
            return decodedResponse;
        }
    }
}
