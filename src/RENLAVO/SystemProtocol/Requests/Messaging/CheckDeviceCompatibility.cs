/*
 * Encodes and decodes the device-compatibility messaging request, service 0xAC with code 0x05,
 * which needs no socket. GetApplicationDatas wraps an identification byte array as a zero byte,
 * its length and then the bytes. GetApplicationObjects reads a return code and optional
 * length-prefixed client data from the reply, and reports short or inconsistent replies through
 * Success and the size message.
 */
using System;
using ArchitectureLayer.Architecture;
namespace RENLAVO.SystemProtocol.Requests.Messaging
{
    /// <summary>
    /// See SUP.002 - 4.4.9
    /// </summary>
    internal class CheckDeviceCompatibility : MessagingRequest
    {
        public const String REQUEST_ID = "CheckDeviceCompatibility";
        public const int DEVICE_SERVICE_ID = 0xAC;
        public const int DEVICE_SERVICE_CODE = 0x05;

        public CheckDeviceCompatibility(IKernel kernel, RENLAVO.ProtMgr.Communication.Protocol owner, IOCTransactionWrapper messagingWrapper)
            :
            base(kernel, REQUEST_ID, owner, messagingWrapper,
            DEVICE_SERVICE_ID, DEVICE_SERVICE_CODE)
        {
        }

        /// <summary>
        /// Returning 0 means no socket is opened or looked up for this action id.
        /// </summary>
        protected override byte GetSocketId(string actionId)
        {
            //No socket needed
            return 0;
        }

        protected override ApplicationDatas GetApplicationObjects(byte[] messagingBytes)
        {
            ApplicationDatas returned = new ApplicationDatas() { Success = false, ErrorMessage = "Bad result size" };

            // At least three bytes are needed. Exactly three gives the return code with no client
            // data; more means byte 2 is a size for the data that starts at index 3.
            if (messagingBytes.Length > 2)
            {
                //Get return code
                byte returnCode = messagingBytes[(int)ResponseDataIndex.MessagingResult];
                //Get the client data size
                if (messagingBytes.Length > 3)
                {
                    byte clientDataSize = messagingBytes[2];
                    // Trailing bytes beyond the size are ignored, while too few fail. For example,
                    // a length of 5 with size 2 copies bytes 3 and 4, but a length of 5 with size
                    // 3 keeps Success false.
                    if (messagingBytes.Length - 0x3 >= clientDataSize)
                    {
                        byte[] receivedData = new byte[clientDataSize];
                        Array.Copy(messagingBytes, 0x3, receivedData, 0, receivedData.Length);

                        returned.Success = true;
                        returned.Objects = new object[] { returnCode, receivedData };
                    }
                }
                else
                {
                    // With exactly three bytes there is no client data, so the second object is
                    // null while the call still succeeds.
                    returned.Success = true;
                    returned.Objects = new object[] { returnCode, null };
                }
            }

            return returned;
        }

        /// <summary>
        /// Joins two bytes big-endian, so 0x12 and 0x34 give 0x1234.
        /// </summary>
        public static UInt16 _GetWord(byte firstByte, byte secondByte)
        {
            return (UInt16)((firstByte << 8) | secondByte);
        }

        protected override ApplicationDatas GetApplicationDatas(params object[] arguments)
        {
            ApplicationDatas returned = new ApplicationDatas() { Success = false, ErrorMessage = "Not enough arguments" };

            // Exactly four arguments are required, and only the fourth, a byte array, is used; any
            // other count returns the "Not enough arguments" failure.
            if (arguments.Length == 4)
            {
                byte[] blipIdentificationStringArray = (byte[])arguments[3];

                //Make the frame data
                byte identificationStringSize = (byte)blipIdentificationStringArray.Length;  
                // The frame is 0x00, the length and the bytes, so a 3-byte array gives a 5-byte
                // frame. Over 255 bytes the length byte wraps, and the copy into the shorter
                // buffer then throws.
                byte[] returnedDatas = new byte[2 + identificationStringSize];
                returnedDatas[0] = 0x0;
                returnedDatas[1] = identificationStringSize;
                Array.Copy(blipIdentificationStringArray, 0x0, returnedDatas, 2, blipIdentificationStringArray.Length);

                returned.Success = true;
                returned.Datas = returnedDatas;
            }

            return returned;
        }

        /// <summary>
        /// Keeps the low 8 bits, so 0x1234 gives 0x34.
        /// </summary>
        public static byte GetLeastSignificantByte(UInt16 code)
        {
            return (byte)(code & 0xFF);
        }
        /// <summary>
        /// Shifts out the low byte, so 0x1234 gives 0x12.
        /// </summary>
        public static byte GetMostSignificantByte(UInt16 code)
        {
            byte MSB = (byte)(code >> 8);
            MSB = (byte)(MSB & 0xFF);
            return MSB;
        }
    }
}
