/*
 * IOC transaction under system service 0x01 that carries a device service id, a service code and
 * an application buffer in one frame. It returns the reply bytes after the ten-byte header as the
 * application answer. The socket id in the frame depends on the open and close flags: open
 * allocates a slot through SocketIdsManagement, close alone releases the action's slot, and
 * neither reuses the slot the action already holds.
 */
using ArchitectureLayer.Architecture;
using RENLAVO.ProtMgr.Communication;
using System;

namespace RENLAVO.SystemProtocol.Requests.Messaging
{
    internal class Messaging : IOCTransaction
    {
        const string REQUEST_ID = "IocMessaging";
        const byte SYS_SERVICE_ID = 0x01;
        const byte RES_MINIMUM_LENGTH = 10;

        public Messaging(IKernel kernel, SystemProtocol ownerProtocol)
            : base(REQUEST_ID, kernel, ownerProtocol)
        {
        }

        /// <summary>
        /// Expects eight arguments in the order read below; applicationBuffer may be null, in which
        /// case only the service id and code are sent.
        /// </summary>
        public override byte[] EncodeInNativeFormat(params object[] arguments)
        {
            byte deviceServiceId = (byte)arguments[0];
            byte deviceServiceCode = (byte)arguments[1];

            byte destinationAddress = (byte)arguments[2];
            byte portId = (byte)arguments[3];
            string currentAction = (string)arguments[4];
            bool open = (bool)arguments[5];
            bool close = (bool)arguments[6];
            byte[] applicationBuffer = (byte[])arguments[7];

            int applicationBufferLength = 0;
            byte[] iocFrameData;

            if (applicationBuffer != null)
            {
                applicationBufferLength = applicationBuffer.Length;
                iocFrameData = new byte[2 + applicationBufferLength];

                Array.Copy(applicationBuffer, 0, iocFrameData, 2, applicationBufferLength);
            }
            else
            {
                iocFrameData = new byte[2];
            }

            iocFrameData[0] = deviceServiceId;
            iocFrameData[1] = deviceServiceCode;
            // The frame is eight header bytes, the two service bytes and the buffer: a three-byte
            // buffer gives thirteen bytes, and FILL_REQUEST writes 13 as the size.
            byte[] res = new byte[RES_MINIMUM_LENGTH + applicationBufferLength];

            byte transactionId = systemProtocol.GetCurrentTransactionId();
            byte headerVersionSize = systemProtocol.GetHeaderVersionSize();
            SocketIdsManagement sim = systemProtocol.socketIdManagement;
            byte pSocketId;
            // With open set, close decides whether the slot is reserved for later frames or
            // released at once.
            if (open)
            {
                pSocketId = sim.OpenSocket(currentAction, close);
            }
            else if (close)
            {
                pSocketId = sim.GetCloseSocket(currentAction);
            }
            else
            {
                pSocketId = sim.GetOpenedSocket(currentAction);
            }

            FILL_REQUEST(res, destinationAddress, systemProtocol.currentAddress, SYS_SERVICE_ID,
                pSocketId, transactionId, headerVersionSize,
                portId,
                iocFrameData);
            return res;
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
            object[] result;
            // Through DecodeFromNativeFormat, the consistency check already requires ten bytes and
            // service byte 0x81, so the payload is every byte after index 9, possibly none.
            if (response.Length >= RES_MINIMUM_LENGTH)
            {
                int applicationBufferLength = response.Length - RES_MINIMUM_LENGTH;
                result = new object[2];
                result[0] = true;
                byte[] target = new byte[applicationBufferLength];
                Array.Copy(response, RES_MINIMUM_LENGTH, target, 0, applicationBufferLength);
                result[1] = target;
            }
            else
            {
                result = new object[1];
                result[0] = false;
            }
            return result;
        }
    }
}
