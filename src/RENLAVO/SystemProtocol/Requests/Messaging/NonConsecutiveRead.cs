/*
 * Encodes a list of 16-bit object ids for the non-consecutive read service, 0x9 with code 0x01,
 * and decodes the reply into one (bool, word) pair per id. A socket is opened for the action id
 * with the true flag before sending. The reply holds a count byte, a 32-bit field whose low bits
 * give one bit per entry, and one big-endian word per entry.
 */
using System;
using ArchitectureLayer.Architecture;
namespace RENLAVO.SystemProtocol.Requests.Messaging
{
    /// <summary>
    /// See SUP.002 - 4.3.2
    /// </summary>
    internal class  NonConsecutiveRead : MessagingRequest
    {
        public const String REQUEST_ID = "NonConsecutiveRead";
        public const int DEVICE_SERVICE_ID = 0x9;
        public const int DEVICE_SERVICE_CODE = 0x01;

        public NonConsecutiveRead(IKernel kernel, RENLAVO.ProtMgr.Communication.Protocol ownerProtocol, IOCTransactionWrapper messagingWrapper)
            :
            base(kernel, REQUEST_ID, ownerProtocol, messagingWrapper,
            DEVICE_SERVICE_ID, DEVICE_SERVICE_CODE)
        {
        }

        protected override byte GetSocketId(string actionId)
        {
            // Opens the socket for this action id, passing true, and uses its id in the frame.
            return systemProtocol.socketIdManagement.OpenSocket(actionId, true);
        }

        protected override ApplicationDatas GetApplicationObjects(byte[] messagingBytes)
        {
            ApplicationDatas returned = new ApplicationDatas() { Success = false, ErrorMessage = "Bad result size" };

            // An empty reply keeps the "Bad result size" failure.
            if (messagingBytes.Length > 0)
            {
                //Get Nb of bits
                byte nbBits = messagingBytes[0];
                //Check the frame size
                if (messagingBytes.Length == (nbBits * 2 + 5))
                {
                    // The expected layout is the count byte, four bit bytes and two bytes per
                    // entry, so 3 entries need 3*2+5 = 11 bytes and any other length fails. A
                    // count of 0 needs exactly 5 bytes and yields an empty array.
                    object[] returnedObjects = new object[nbBits];

                    // The four bytes join big-endian, then the shift by 32 - nbBits lifts the used
                    // low bits to the top. With nbBits 3 the shift is 29, so bit 2 of the field
                    // becomes bit 31 and belongs to entry 0.
                    UInt32 result = (UInt32)(messagingBytes[1] << 24 | messagingBytes[2] << 16 | messagingBytes[3] << 8 | messagingBytes[4]);
                    //Align the first bit on the most significant bit
                    result <<= (32 - nbBits);
                    int byteIndex = 5;
                    int currentDataIndex = 0;

                    while (byteIndex < messagingBytes.Length)
                    {
                        object[] curentObject = new object[2];
                        // The top bit becomes the entry's bool, and the following shift brings the
                        // next entry's bit up to the top.
                        curentObject[0] = !((result & 0x80000000) == 0);
                        result <<= 1;
                        // Each entry's word is read big-endian from the current pair of bytes.
                        curentObject[1] = (ushort)((messagingBytes[byteIndex] << 8) | messagingBytes[byteIndex + 1]);

                        returnedObjects[currentDataIndex] = curentObject;

                        byteIndex += 2; //inc the index by 2 bytes = 1 word
                        currentDataIndex++;
                    }

                    returned.Success = true;
                    returned.Objects = returnedObjects;
                }
            }

            return returned;
        }

        protected override ApplicationDatas GetApplicationDatas(params object[] arguments)
        {
            ApplicationDatas returned = new ApplicationDatas();
            //No byte checking as per SUP.002 4.3.2.1.2: When 0 is requested, an error is returned
            ushort[] objectArray = (ushort[])arguments[3];

            // The frame is one count byte plus two bytes per id, so ids 0x0102 and 0x0A0B give 02
            // 01 02 0A 0B. The count is cast to a byte, so more than 255 ids wrap it.
            byte[] returnedDatas = new byte[(objectArray.Length * 2) + 1];

            //front
            returnedDatas[0] = (byte)objectArray.Length;

            uint index = 1;
            foreach (ushort currentObject in objectArray)
            {
                // Each id is written high byte first, matching how the reply words are read back.
                byte MSB = (byte)((currentObject & 0xFF00) >> 8);
                byte LSB = (byte)(currentObject & 0xFF);

                returnedDatas[index++] = MSB;
                returnedDatas[index++] = LSB;
            }

            returned.Datas = returnedDatas;
            returned.Success = true;

            return returned;
        }
    }
}
