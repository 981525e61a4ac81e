/*
 * Carries a service byte, a code byte and an optional payload inside a system service 0x01 frame.
 * Everything the reply holds past its first 10 bytes is returned as the messaging content.
 * Messaging requests built on the shared internalMessageWrapper send their data through this
 * transaction.
 */
using System;
using ArchitectureLayer.Architecture;

namespace RENLAVO.SystemProtocol.Requests.Messaging
{
    class InternalMessaging : IOCTransaction
    {
        private const string REQUEST_ID = "IocInternalMessaging";
        private const byte SYS_SERVICE_ID = 0x01;
        private const byte RES_MINIMUM_LENGTH = 10;

        public InternalMessaging(IKernel kernel, SystemProtocol ownerProtocol) :
            base(REQUEST_ID, kernel, ownerProtocol)
        {
        }

        public override byte[] EncodeInNativeFormat(params object[] arguments)
        {
            // Six arguments are expected, in order: service, code, priority, socket id and
            // extended address as boxed bytes, then a byte array or null.
            byte service = (byte)arguments[0];
            byte code = (byte) arguments[1];
            byte priority = (byte) arguments[2];
            byte socketId = (byte) arguments[3];
            byte extendedAddres = (byte)arguments[4];
            byte[] internalMessage = (byte[]) arguments[5];
            int internalMessageLength = 0;
            byte[] messagingContent;
            // The payload is copied after the two service and code bytes. A null payload gives
            // 2-byte content.
            if (internalMessage != null)
            {
                internalMessageLength = internalMessage.Length;
                messagingContent = new byte[2 + internalMessageLength];
                Array.Copy(internalMessage, 0, messagingContent, 2, internalMessageLength);
            }
            else
            {
                messagingContent = new byte[2];
            }

            messagingContent[0] = service;
            messagingContent[1] = code;
            // The frame is 10 bytes plus the payload. A 4-byte payload gives a 14-byte request
            // holding 6 bytes of messaging content.
            byte[] request = new byte[10 + internalMessageLength];

            byte transactionId = systemProtocol.GetCurrentTransactionId();
            byte headerVersionSize = systemProtocol.GetHeaderVersionSize();
            // FILL_REQUEST is inherited from IOCTransaction and uses the protocol's current
            // address as the source. Each call consumes one transaction id.
            FILL_REQUEST(request, priority, systemProtocol.currentAddress, SYS_SERVICE_ID, extendedAddres, transactionId, headerVersionSize, socketId, messagingContent);

            return request;
        }

        protected override int GetMinimumLengthResponse()
        {
            return RES_MINIMUM_LENGTH;
        }

        protected override byte GetServiceId()
        {
            return SYS_SERVICE_ID;
        }

        protected override object[] DecodeResponse(byte[] response)
        {
            object[] decodedResult;
            // A 13-byte reply yields {true, 3 bytes}. A reply of exactly 10 bytes still succeeds,
            // with an empty array.
            if (response.Length >= RES_MINIMUM_LENGTH)
            {
                int messagingByteSize = response.Length - RES_MINIMUM_LENGTH;
                decodedResult = new object[2];
                decodedResult[0] = true;
                byte[] messagingBytes = new byte[messagingByteSize];
                Array.Copy(response, RES_MINIMUM_LENGTH, messagingBytes, 0, messagingByteSize);
                decodedResult[1] = messagingBytes;
            }
            else
            {
                // A shorter reply yields a one-element array holding only false.
                decodedResult = new object[1];
                decodedResult[0] = false;
            }

            
            return decodedResult;
        }
    }
}
