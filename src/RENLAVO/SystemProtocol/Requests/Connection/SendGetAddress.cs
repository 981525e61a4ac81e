/*
 * Builds the connect frame that asks the device for an address and decodes the reply byte at index
 * 8 as the result. The frame carries a fixed 10-byte connection table. Every decode attempt, even
 * one on an empty reply, sets requestSent. RequestSent reads and clears that flag, so a caller
 * checking it sees each attempt once.
 */
using ArchitectureLayer.Architecture;

namespace RENLAVO.SystemProtocol.Requests.Connection
{
    class SendGetAddress : IOCTransaction
    {
        public const string SERVICE_ID = "IocConnect";

        /// <summary>
        /// Raised by DecodeFromNativeFormat and cleared by RequestSent.
        /// </summary>
        private bool requestSent;

        public SendGetAddress(SystemProtocol owner, IKernel kernel) :
            base(SERVICE_ID, kernel, owner)
        {
            requestSent = false;
        }

        /// <summary>
        /// Returns the flag and resets it, so a second call without a new decode returns false.
        /// </summary>
        public bool RequestSent()
        {
            bool save = requestSent;
            requestSent = false;
            return save;
        }

        public override byte[] EncodeInNativeFormat(params object[] arguments)
        {
            // The 20-byte buffer is handed to FILL_CONNECTION_REQUEST along with the 10-byte table
            // below.
            byte[] request = new byte[0x14];
            byte transactionId = systemProtocol.GetCurrentTransactionId();
            byte headerVersionSize = systemProtocol.GetHeaderVersionSize();
            byte[] ConnectionTableContent = new byte[]
                                                {
                                                    0x01, //Number of connections = 1
                                                        0x43,
                                                    0x21, 0x00, 
                                                        0x04, //Maximum send time 4ms
                                                    0x01,
                                                        0x4E, //Timeout = 20000ms
                                                    0x20, 0x00,
                                                        0x40 //Maximum non-prior message size, default = 64 bytes
                                                };
            // The frame is sent to destination 0 from source 0xFF, not from
            // systemProtocol.currentAddress.
            ConnectionRequest.FILL_CONNECTION_REQUEST(request, 0, 0xFF, transactionId, headerVersionSize,
                                                      ConnectionTableContent);
            return request;
        }

        protected override int GetMinimumLengthResponse()
        {
            return 0xA;
        }

        protected override byte GetServiceId()
        {
            return ConnectionRequest.SYSTEM_SERVICE_ID;
        }

        protected override object[] DecodeResponse(byte[] response)
        {
            object[] decodedResult;
            // Byte 8 is read without a length check here; GetMinimumLengthResponse reports 10
            // bytes for this request.
            decodedResult = new object[]
                                {
                                    true,  response[8],
                                };

            return decodedResult;
        }

        public override object[] DecodeFromNativeFormat(byte[] response)
        {
            requestSent = true;
            object[] decodedResult;
            // A null or zero-length reply skips base decoding and yields an empty array, not a
            // {false, ...} pair.
            if (response != null && response.Length != 0)
            {
                decodedResult = base.DecodeFromNativeFormat(response);
            }
            else
            {
                decodedResult = new object[0];
            }
            
            return decodedResult;
        }
    }
}
