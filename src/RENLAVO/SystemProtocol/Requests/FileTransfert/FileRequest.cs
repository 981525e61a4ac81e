/*
 * Base for the file transfer transactions: it builds frames under service 0x04 with a sub-code
 * byte after the common header, and turns replies into { true, data... } or { false, error }.
 * EncodeInNativeFormat takes the addresses, socket, port and payload from the subclass's
 * GetEncodedData. DecodeResponse checks the echoed sub-code and the status byte before handing a
 * successful reply to GetDecodedData. Each subclass supplies its sub-code and minimum reply length
 * through the constructor. Static helpers convert 16-bit values to and from two big-endian bytes
 * and print nested collections.
 */
using System;
using System.Collections;
using ArchitectureLayer.Architecture;

namespace RENLAVO.SystemProtocol.Requests.FileTransfert
{
    abstract internal class FileRequest : IOCTransaction
    {
        protected const byte MASK_CLOSESOCKET_NO = 0x40;
        protected const byte MASK_CLOSESOCKET_YES = 0xBF;
        protected const byte MASK_OPENSOCKET_NO = 0x80;
        protected const byte MASK_OPENSOCKET_YES = 0x7F;

        protected const byte RESPONSE_CODE_FAIL = 0xFD;
        protected const byte RESPONSE_CODE_SUCCESS = 0xFE;

        private const byte SERVICE_ID = 0x04;

        /// <summary>
        /// Length a success reply needs before GetDecodedData may read its payload; set per
        /// subclass, for example 12 for EndDownload.
        /// </summary>
        readonly int minimumResponseLength;
        readonly int minimumArgumentsLength;
        readonly byte subCode;

        protected FileRequest(string id, IKernel kernel, SystemProtocol ownerProtocol, byte subCode, int minimumArgumentsLength, int minimumResponseLength)
            : base(id, kernel, ownerProtocol)
        {
            this.minimumResponseLength = minimumResponseLength;
            this.minimumArgumentsLength = minimumArgumentsLength;
            this.subCode = subCode;
        }

        /// <summary>
        /// Runs after IOCTransaction.CheckFrameConsistency has required at least ten bytes and
        /// service byte 0x84, so bytes 8 and 9 exist. Byte 8 must echo this request's sub-code, and
        /// byte 9 selects the outcome.
        /// </summary>
        protected override object[] DecodeResponse(byte[] response)
        {

            object[] result;
            bool isValid = true;
            object error = null;

            FileResponseData data = null;
            byte subCode = response[8];

            if (subCode != this.subCode)
            {
                isValid = false;
                error = UNEXPECTED_SERVICE_RESPONSE;
            }

            if (isValid)
            {
                byte successCode = response[9];
                switch (successCode)
                {
                    // Success: the subclass decodes only if the reply meets its minimum length,
                    // and a decoded result with Success false turns into a failure carrying its
                    // error object.
                    case RESPONSE_CODE_SUCCESS:
                        //If the response frame does not have the correct minimal size, something of it's not good.
                        if (response.Length < minimumResponseLength)
                        {
                            isValid = false;
                            error = UNEXPECTED_SERVICE_RESPONSE;
                        }
                        else
                        {
                            data = GetDecodedData(response);
                            isValid = data.Success;
                            if(!isValid)
                            {
                                error = data.ErrorObject;
                            }
                        }
                        break;
                    // Failure status: bytes 10 and 11 form a big-endian device error code, which
                    // is returned as the error.
                    case RESPONSE_CODE_FAIL:
                        isValid = false;
                        error = FromByteTo16(response[10], response[11]);
                        break;
                    default:
                        isValid = false;
                        error = UNEXPECTED_SERVICE_RESPONSE;
                        break;
                }
            }

            if (isValid)
            {
                // The result holds true followed by the decoded objects, so a subclass returning
                // no data yields just { true }.
                int dataLength = 1;
                object[] responseObjects = data.Data;
                if (responseObjects != null)
                {
                    dataLength += responseObjects.Length;
                }

                result = new object[dataLength];
                result[0] = true;

                if (responseObjects != null)
                    responseObjects.CopyTo(result, 1);
            }
            else
            {
                result = new object[2];
                result[0] = false;
                result[1] = error;
            }

            return result;
        }

        /// <summary>
        /// Encodes a IOC transaction in the native format
        /// </summary>
        /// <param name="arguments">The parameters necessary to build the IOC transaction in native format</param>
        /// <returns>IOC transation in native format</returns>
        public override byte[] EncodeInNativeFormat(params object[] arguments)
        {
            // Frame layout: eight header bytes written by FILL_REQUEST, the sub-code at index 8,
            // then the payload from index 9.
            FileRequestData iocTransaction = GetEncodedData(arguments);

            byte tid = systemProtocol.GetCurrentTransactionId();
            byte headerVersionSize = systemProtocol.GetHeaderVersionSize();

            byte[] data = iocTransaction.Data;
            int dataLength = 9;
            if(data!= null)
            {
                dataLength += data.Length;
            }

            byte[] buffer = new byte[dataLength];
            FILL_REQUEST(buffer, iocTransaction.DestinationAddress, iocTransaction.SourceAddress,
                SERVICE_ID, iocTransaction.SocketId, tid, headerVersionSize,
                iocTransaction.PortId,
                new byte[] { subCode });

            if (data != null)
                data.CopyTo(buffer, 9);

            // FILL_REQUEST set the size to 9, counting only the sub-code, so the size byte is
            // rewritten with the full length: EndDownload's four payload bytes give 9 + 4 = 13.
            buffer[FRAME_SIZE_INDEX] = (byte)(dataLength);

            return buffer;
        }

        #region Helpers

        /// <summary>
        /// Formats a collection as bracketed items joined by semicolons, recursing into nested
        /// collections. Strings are tested first so they print whole rather than as characters.
        /// Example: { 1, "a", { 2, 3 } } gives [1;a;[2;3]]. Null gives an empty string, and an
        /// empty collection gives [].
        /// </summary>
        public static string PrintArray(IEnumerable arrayToPrint)
        {
            string result = "";

            if(arrayToPrint != null)
            {
                result += "[";
                foreach(object o in arrayToPrint)
                {
                    // Any text beyond the opening bracket means an item was already written, so a
                    // separator goes first.
                    if(result.Length > 1)
                    {
                        result += ";";
                    }

                    if (o is string)
                    {
                        result += (string)o;
                    }
                    else if (typeof(IEnumerable).IsInstanceOfType(o))
                    {
                        result += PrintArray((IEnumerable)o);
                    }
                    else
                    {
                        result += (o==null?"null":o.ToString());
                    }
                }
                result += "]";
            }

            return result;
        }


        #region IOCTransaction implementation

        protected override int GetMinimumLengthResponse()
        {
            // Ten bytes cover the header, the echoed sub-code and the status byte read by
            // DecodeResponse.
            return 10;
        }

        protected override byte GetServiceId()
        {
            return SERVICE_ID;
        }

        #endregion IOCTransaction implementation

        #region Conversion functions

        /// <summary>
        /// Big-endian: byte0 is the high byte, so (0x01, 0x02) gives 258.
        /// </summary>
        protected static ushort FromByteTo16(byte byte0, byte byte1)
        {
            ushort retVal = byte0;
            retVal *= 256;
            retVal += byte1;
            return retVal;
        }

        /// <summary>
        /// Inverse of FromByteTo16: 258 gives { 0x01, 0x02 }.
        /// </summary>
        protected static byte[] From16ToBytes(ushort input)
        {
            byte[] inputBytes = new byte[2];
            inputBytes[0] = (byte)((input & 0xFF00) >> 8);
            inputBytes[1] = (byte)((input & 0x00FF));
            return inputBytes;
        }

        #endregion //Conversion functions

        #endregion //Helpers
        #region Specific Functions

        protected abstract FileResponseData GetDecodedData(byte[] response);

        protected abstract FileRequestData GetEncodedData(object[] arguments);

        #endregion //Specific Functions
    }
}
