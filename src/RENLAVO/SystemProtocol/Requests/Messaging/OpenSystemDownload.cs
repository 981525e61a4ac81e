/*
 * Encodes and decodes the open-system-download messaging request, service 0xAC with code 0x01,
 * whose payload is a list of 5-byte entries: two version bytes followed by a 3-byte serial.
 * GetApplicationDatas packs entries from the arguments after a zero byte and a count.
 * GetApplicationObjects checks the return code, then unpacks the same layout into an array of the
 * return code followed by one entry per serial. A socket is opened for the action id before
 * sending.
 */
using System;
using System.Collections.Generic;
using ArchitectureLayer.Architecture;
namespace RENLAVO.SystemProtocol.Requests.Messaging
{
    /// <summary>
    /// See SUP.002 - 4.4.9
    /// </summary>
    class OpenSystemDownload : MessagingRequest
    {
        public const String REQUEST_ID = "OpenSystemDownload";
        public const int DEVICE_SERVICE_ID = 0xAC;
        public const int DEVICE_SERVICE_CODE = 0x01;

        public OpenSystemDownload(IKernel kernel, RENLAVO.ProtMgr.Communication.Protocol owner, IOCTransactionWrapper messagingWrapper)
            :
            base(kernel, REQUEST_ID, owner, messagingWrapper,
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

            // Replies of one byte or less, OK replies of two bytes or less, and OK replies whose
            // length does not match the count all keep Success false with the size message.
            if (messagingBytes.Length > 1)
            {
                byte returnCode = messagingBytes[(int)ResponseDataIndex.MessagingResult];
                if (returnCode == (byte)ResponseDataIndex.MessagingResult_NumericValue_OK)
                {
                    //work
                    if (messagingBytes.Length > 2)
                    {
                        byte lastByte = messagingBytes[2];
                        // The length must be exactly 3 + 5 * count, so a count of 2 needs 13 bytes
                        // and a count of 0 needs 3 bytes, yielding only the return code.
                        if (messagingBytes.Length == lastByte * 5 + 3)
                        {
                            //Can work
                            object[] resultObjects = new object[1 + lastByte];
                            resultObjects[0] = returnCode;   //Code return
                            for (int i = 0; i < lastByte; ++i)
                            {
                                // Entry i starts at 3 + 5i, with the two version bytes at +0 and
                                // +1 and the serial at +2 to +4; for example, entry 1 spans bytes
                                // 8 to 12.
                                int currentIndex = i * 5 + 3;
                                object[] resultArray = new object[3];
                                byte[] serial = new byte[3];
                                resultArray[0] = messagingBytes[currentIndex];    //Firmware major version
                                resultArray[1] = messagingBytes[currentIndex + 1];//Firmware minor version
                                for (int j = 0; j < 3; ++j)
                                {
                                    serial[j] = messagingBytes[currentIndex + j + 2];    //The SBL serial number
                                }
                                resultArray[2] = serial;
                                resultObjects[i + 1] = resultArray;
                            }
                            returned.Objects = resultObjects;
                            returned.Success = true;
                        }
                    }
                }
                else
                {
                    // A non-OK code is kept in ErrorCode, while Success stays false and
                    // ErrorMessage still holds the size text.
                    returned.ErrorCode = returnCode;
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

            // More than three arguments are needed. The entry count is element 1 of the last
            // argument, and the entries are read from arguments[3] onward, each as an object
            // array.
            if (arguments.Length > 3)
            {
                object[] serials = (object[])arguments[arguments.Length - 1];
                byte numberOfSerials = (byte)serials[1];
                UInt16 wordLenght = (UInt16)(numberOfSerials * 5);
                // The frame is two header bytes plus 5 per entry, so 2 entries give 12 bytes.
                byte[] returnedDatas = new byte[2 + wordLenght];

                returnedDatas[0] = 0; //Client data lenght
                returnedDatas[1] = numberOfSerials; //Number of serials
                int index = 2;
                //Make the frame data
                bool frameIsOk = true;
                // Each entry must be an object array of exactly 3 items whose third item is a
                // 3-byte array. The first bad entry stops the loop, and the whole request then
                // fails with no Datas.
                for (int i = 0; i < numberOfSerials; ++i)
                {
                    object[] serialArray = (object[])arguments[i + 3];
                    if (serialArray.Length != 3)
                    {
                        frameIsOk = false;
                        break;
                    }
                    byte[] serialString = (byte[])serialArray[2];
                    if (serialString.Length != 3)
                    {
                        frameIsOk = false;
                        break;
                    }
                    // Writes the two version bytes and then the serial, and moves on 5 bytes per
                    // entry.
                    returnedDatas[index] = (byte)serialArray[0];
                    returnedDatas[index + 1] = (byte)serialArray[1];
                    serialString.CopyTo(returnedDatas, index + 2);
                    index += 5;
                }
                if (frameIsOk)
                {
                    returned.Success = true;
                    returned.Datas = returnedDatas;
                }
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
