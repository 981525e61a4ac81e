/*
 * Builds the 15-byte read-object telegram for service 0x06 from an object id, two offset bytes, a
 * byte count, an access byte and an action id. Encoding opens a socket for the action id and takes
 * the current transaction id and header version size from the owning protocol before filling the
 * frame. Decoding takes the data length as the frame-size byte minus 8 and copies that many bytes
 * from offset 8, returning [true, data].
 */
using System;
using ArchitectureLayer.Architecture;
namespace RENLAVO.SystemProtocol.Requests.ReadWrite
{
    /// <summary>
    /// See SUP.002 3.7.1
    /// </summary>
    internal class ReadObject : IOCTransaction
    {   //Constants for the encoding
        private const string REQUEST_ID = "IocReadObject";
        private const byte SERVICE_ID = 0x06;

        //Constants for the decoding
        private const int MINIMUM_RESPONSE_LENGHT = 8;

        public ReadObject(IKernel kernel, SystemProtocol ownerProtocol) : base(REQUEST_ID, kernel, ownerProtocol) { }

        /// <summary>
        /// Splits the value big-endian, so 0x01020304 gives 01 02 03 04.
        /// </summary>
        private byte[] From32ToBytes(UInt32 input)
        {
            byte[] returned = new byte[4];

            returned[0] = (byte)((input & 0xFF000000) >> 24);
            returned[1] = (byte)((input & 0xFF0000) >> 16);
            returned[2] = (byte)((input & 0xFF00) >> 8);
            returned[3] = (byte)(input & 0xFF);

            return returned;
        }

        /// <summary>
        /// Returns the Read Object transaction as a byte array which can be sent directly
        /// </summary>
        /// <param name="arguments"></param>
        /// <returns></returns>
        public override byte[] EncodeInNativeFormat(params object[] arguments)
        {
            //Object id
            UInt32 OBJID = (uint)arguments[0];
            // These are unboxing casts, so each argument must already be a boxed byte; an int such
            // as 5 passed here throws InvalidCastException.
            byte OFFSET_MSB = (byte)arguments[1];
            byte OFFSET_LSB = (byte)arguments[2];
            byte NB_BYTE = (byte)arguments[3];
            byte access = (byte)arguments[4];
            //the action's id
            String actionId = (String)arguments[5];

            // Both values are read from the owning protocol on each encode, so the telegram
            // carries whatever transaction id is current at that moment.
            byte transactionId = systemProtocol.GetCurrentTransactionId();
            byte transactionSize = systemProtocol.GetHeaderVersionSize();

            //This table will contain the telegram to read the object
            byte[] readObjectTelegram = new byte[15];

            // Opens the socket for the action id with the true flag, and the returned id goes into
            // the telegram.
            byte send_socket = systemProtocol.socketIdManagement.OpenSocket(actionId, true);

            // The object id follows the two offset bytes, written big-endian; From32ToBytes is
            // called once per byte, and each call builds a fresh 4-byte array.
            FILL_REQUEST(readObjectTelegram,
                            NB_BYTE, //8 + NB OCTECTS
                            systemProtocol.currentAddress,
                            SERVICE_ID,
                            send_socket,
                            transactionId,
                            transactionSize, //Header version size
                            access,
                            0x0,
                            OFFSET_MSB,
                            OFFSET_LSB,
                            From32ToBytes(OBJID)[0],
                            From32ToBytes(OBJID)[1],
                            From32ToBytes(OBJID)[2],
                            From32ToBytes(OBJID)[3]);

            // The 15-byte array is filled in place by FILL_REQUEST and returned as the frame.
            return readObjectTelegram;

        }

        protected override int GetMinimumLengthResponse()
        {
            // Eight is both the shortest reply accepted here and the offset DecodeResponse
            // subtracts from the frame size.
            return MINIMUM_RESPONSE_LENGHT;
        }

        protected override byte GetServiceId()
        {
            return SERVICE_ID;
        }

        protected override object[] DecodeResponse(byte[] response)
        {
            object[] returned = null;

            // A frame-size byte of 12 copies 4 bytes from indices 8 to 11. A size of 8 or less
            // copies nothing and leaves datas null, and a response shorter than the size byte
            // makes Array.Copy throw.
            byte ioSize = response[FRAME_SIZE_INDEX];
            int numberOfDatas = ioSize - MINIMUM_RESPONSE_LENGHT;

            byte[] datas = null;
            if (numberOfDatas > 0)
            {
                datas = new byte[numberOfDatas];
                System.Array.Copy(response, MINIMUM_RESPONSE_LENGHT, datas, 0, numberOfDatas);
            }

            // The first element is always true, even when datas is null.
            returned = new object[] { true, datas };
            return returned;
        }
    }
}
