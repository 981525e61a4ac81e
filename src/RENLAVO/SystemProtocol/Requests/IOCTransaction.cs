using ArchitectureLayer.Architecture;
using System;
using System.Collections.Generic;

namespace RENLAVO.SystemProtocol.Requests
{
    /// <summary>
    /// Base for single-frame transactions. Every frame starts with an 8-byte header: destination,
    /// source, service id, socket id, transaction id, header version, total size, port id.
    /// </summary>
    abstract internal class IOCTransaction : RENLAVO.ProtMgr.Communication.SimpleRequestForLogical
    {
        protected SystemProtocol systemProtocol;

        protected IOCTransaction(string id, IKernel kernel, SystemProtocol ownerProtocol)
            : base(id, kernel, ownerProtocol)
        {
            systemProtocol = ownerProtocol;
        }

        public const int COMMON_SIZE = 8;
        public const int SERVICE_ID_INDEX = 2;
        /// <summary>
        /// A response echoes the request service id with the top bit set, e.g. service 0x04 comes
        /// back as 0x84.
        /// </summary>
        public const int RA_BITS_MASK = 0x80;
        public const int FRAME_SIZE_INDEX = 6;

        /// <summary>
        /// Code held in item 0 of a decoded reply; Polling answers OK with the raw reply.
        /// </summary>
        public enum ExecutionResult
        {
            OK = 0,
            NO_RESPONSE = 1
        }

        public const string WRONG_SIZE_ERROR = "Error: connection response is not of the correct size.";
        public const string UNEXPECTED_SERVICE_RESPONSE = "Error: unexpected response.";

        /// <summary>
        /// Checks the consistency of the frame (i.e. checks whether the length is correct and if the service byte is normal)
        /// </summary>
        /// <param name="response">The response from the device</param>
        /// <returns>Returns null if the frame is consistent, otherwise an array holding FALSE and the error message.</returns>
        protected virtual object[] CheckFrameConsistency(byte[] response)
        {
            object[] result = null;

            int minimumLengthResponse = GetMinimumLengthResponse();
            byte systemServiceId = GetServiceId();

            // The length is checked first so that reading the service byte at index 2 cannot run
            // past the array.
            if (response.Length < minimumLengthResponse)
            {
                result = new object[2];
                result[0] = false;
                result[1] = WRONG_SIZE_ERROR;
            }

            else if (response[SERVICE_ID_INDEX] != (systemServiceId | RA_BITS_MASK))
            {
                result = new object[2];
                result[0] = false;
                result[1] = UNEXPECTED_SERVICE_RESPONSE;
            }

            return result;
        }

        /// <summary>
        /// Initialize data into a byte array in order to be send
        /// </summary>
        /// <param name="requestToFill">The array to initialize</param>
        /// <param name="destinationAdd">Destination address</param>
        /// <param name="sourceAdd">Source address</param>
        /// <param name="systemServiceId">the system service Id</param>
        /// <param name="socketId">the socket Id</param>
        /// <param name="transactionId">the transaction Id</param>
        /// <param name="headerVersion">the header size</param>
        /// <param name="portId">the port id</param>
        /// <param name="data">the data to send</param>
        public static void FILL_REQUEST(byte[] requestToFill, byte destinationAdd, byte sourceAdd,
            byte systemServiceId, byte socketId, byte transactionId, byte headerVersion,
            byte portId,
            params byte[] data)
        {
            int sizeTotal = COMMON_SIZE;
            if (data != null)
            {
                sizeTotal += data.Length;
            }

            requestToFill[0] = destinationAdd;
            requestToFill[1] = sourceAdd;
            requestToFill[SERVICE_ID_INDEX] = systemServiceId;
            requestToFill[3] = socketId;
            requestToFill[4] = transactionId;
            requestToFill[5] = headerVersion;
            requestToFill[FRAME_SIZE_INDEX] = (byte)sizeTotal;
            requestToFill[7] = portId;

            if (data != null)
            {
                data.CopyTo(requestToFill, COMMON_SIZE);
            }
        }


        #region Specific functions

        /// <summary>
        /// Gets the minimum length of the response frame from the device
        /// </summary>
        /// <returns>Returns the minimum length of the response frame from the device</returns>
        protected abstract int GetMinimumLengthResponse();

        /// <summary>
        /// Gets the service Id expected in the response from the device
        /// </summary>
        /// <returns>Return the service Id expected in the response from the device</returns>
        protected abstract byte GetServiceId();

        /// <summary>
        /// Parses the response from the device in order to retrieve decoded objects in replacement of the native buffers if necessary
        /// </summary>
        /// <param name="response">the response from the device</param>
        /// <returns>an array of decoded objects</returns>
        protected abstract object[] DecodeResponse(byte[] response);

        #endregion

        #region Mandatory Request implements

        /// <summary>
        /// Checks and decodes the response from the device
        /// </summary>
        /// <param name="response">the response from the device</param>
        /// <returns>An array of decoded objects, or an empty array if there is no response</returns>
        public override object[] DecodeFromNativeFormat(byte[] response)
        {
            // A null or empty response gives an empty array rather than a false/error pair, so
            // callers must check the length before reading item 0.
            object[] result = new object[0];
            if (response != null && response.Length != 0)
            {
                result = CheckFrameConsistency(response);
                if (result == null)
                {
                    result = DecodeResponse(response);
                }
            }

            return result;
        }

        /// <summary>
        /// Executes the IOC transaction while holding the lock on the owner protocol
        /// </summary>
        /// <param name="arguments">The arguments to execute the request</param>
        /// <returns>the result of the IOC transction</returns>
        public sealed override object[] Execute(params object[] arguments)
        {
            object[] result = null;
            lock (requestOwner)
            {
                result = base.Execute(arguments);
            }
            return result;
        }

        #endregion //Mandatory Request implements
    }
}
