/*
 * Encodes a 9-byte heartbeat frame with sub code 3 under service 0x3F from addresses, a
 * transaction id and a header size supplied by the caller. The reply is only held to a 9-byte
 * minimum and decodes to an empty array.
 */
using System;
using ArchitectureLayer.Architecture;
using RENLAVO.ProtMgr.Communication;

namespace RENLAVO.SystemProtocol.Requests.Connection
{
    class HeartBeat : IOCTransaction
    {
        private const string SERVICE_ID = "ioc_heartbeat";
        private const byte SYSTEM_SERVICE_ID = 0x3F;
        private const byte HEART_BEAT_SUB_CODE = 3;

        public HeartBeat(IKernel kernel, SystemProtocol ownerProtocol) :
            base(SERVICE_ID, kernel, ownerProtocol)
        {
        }

        public override byte[] EncodeInNativeFormat(params object[] arguments)
        {
            byte[] request = new byte[9];
            // The arguments must be four boxed bytes in this order: destination, source,
            // transaction id, header size. A boxed int or any other type throws
            // InvalidCastException when unboxed.
            byte dstAdd = (byte) arguments[0];
            byte sourceAdd = (byte) arguments[1];
            byte TransactionId = (byte) arguments[2];
            byte headerVersionSize = (byte) arguments[3];

            ConnectionRequest.FILL_CONNECTION_REQUEST(request, dstAdd, sourceAdd, TransactionId,
                                                      headerVersionSize, new byte[] {HEART_BEAT_SUB_CODE});

            return request;
        }

        protected override int GetMinimumLengthResponse()
        {
            return 9;
        }


        protected override byte GetServiceId()
        {
            return SYSTEM_SERVICE_ID;
        }

        protected override Object[] DecodeResponse(byte[] response)
        {
            // The reply content is ignored; a non-null empty array is returned for any accepted
            // reply.
            return new object[]{};
        }
    }
}
