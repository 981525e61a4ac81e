/*
 * IOC transaction under service 0x07 that writes a run of 16-bit registers starting at a 32-bit
 * reference, and returns the count the device reports as written. The request opens a one-shot
 * socket for the action and lays out the payload after the common header.
 */
using ArchitectureLayer.Architecture;
using System;

namespace RENLAVO.SystemProtocol.Requests.ReadWrite
{
    internal class WriteObject : IOCTransaction
    {
        const string REQUEST_ID = "IocWriteObject";
        const byte SERVICE_ID = 0x07;

        public WriteObject(IKernel kernel, SystemProtocol ownerProtocol)
            : base(REQUEST_ID, kernel, ownerProtocol)
        {
        }

        /// <summary>
        /// Big-endian split: 0x01020304 gives { 1, 2, 3, 4 }.
        /// </summary>
        private byte[] From32ToBytes(uint input)
        {
            byte[] inputBytes = new byte[4];
            inputBytes[0] = (byte)((input & 0xFF000000) >> 24);
            inputBytes[1] = (byte)((input & 0x00FF0000) >> 16);
            inputBytes[2] = (byte)((input & 0x0000FF00) >> 8);
            inputBytes[3] = (byte)((input & 0x000000FF));
            return inputBytes;
        }

        public override byte[] EncodeInNativeFormat(params object[] arguments)
        {
            // Expects six arguments in the order read below.
            uint dataReference = (uint)arguments[0];
            byte numberOfRegistersToWrite = (byte)arguments[1];
            byte[] dataBufferToWrite = (byte[])arguments[2];
            byte destinationAddress = (byte)arguments[3];
            byte portId = (byte)arguments[4];
            string action = (string)arguments[5];

            byte transactionId = systemProtocol.GetCurrentTransactionId();
            byte headerVersionSize = systemProtocol.GetHeaderVersionSize();

            int dataBufferToWriteSize = 0;
            if (dataBufferToWrite != null)
            {
                dataBufferToWriteSize = dataBufferToWrite.Length;
            }

            byte[] res = new byte[15 + dataBufferToWriteSize];
            
            byte[] dataReferenceBuffer = From32ToBytes(dataReference);

            // The payload is 0x00, the register count, 0x00, the four reference bytes, then two
            // bytes per register. For 2 registers it is 11 bytes, and the frame is 19.
            byte[] buffer = new byte[7 + (numberOfRegistersToWrite * 2)];
            buffer[0] = (byte)(0x00);
            buffer[1] = (byte)(numberOfRegistersToWrite);
            buffer[2] = (byte)(0x00);
            buffer[3] = dataReferenceBuffer[0];
            buffer[4] = dataReferenceBuffer[1];
            buffer[5] = dataReferenceBuffer[2];
            buffer[6] = dataReferenceBuffer[3];
            // dataBufferToWrite must hold at least two bytes per register: a shorter array throws
            // ArgumentException, and a null one throws ArgumentNullException.
            Array.Copy(dataBufferToWrite, 0, buffer, 7, numberOfRegistersToWrite * 2);

            byte socketId = systemProtocol.socketIdManagement.OpenSocket(action, true);


            FILL_REQUEST(res, 
                destinationAddress, systemProtocol.currentAddress,
                SERVICE_ID,
                socketId,
                transactionId,
                headerVersionSize,
                portId,
                buffer);
            return res;
        }

        protected override int GetMinimumLengthResponse()
        {
            return 10;
        }

        protected override byte GetServiceId()
        {
            return SERVICE_ID;
        }

        protected override object[] DecodeResponse(byte[] response)
        {
            object[] result = null;

            // The reply's bytes 8 and 9, present because the minimum length is ten, give the
            // written register count big-endian.
            ushort numberOfRegisterWritten = (ushort)((response[8] << 8) | response[9]);
            result = new object[2];
            result[0] = true;
            result[1] = numberOfRegisterWritten;

            return result;
        }
    }
}
