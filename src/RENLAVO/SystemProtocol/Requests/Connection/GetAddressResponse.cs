using ArchitectureLayer.Architecture;

namespace RENLAVO.SystemProtocol.Requests.Connection
{
    /// <summary>
    /// Reads the device's reply to the get-address request and records the address it assigns.
    /// </summary>
    internal class GetAddressResponse : IOCTransaction
    {
        /// <summary>
        ///     Identifier of the request.
        /// </summary>
        private const string GET_RESPONSE = "GET_ADDRESS_RESPONSE";

        /// <summary>
        ///     Error message displayed when the sub-code of the response does not match.
        /// </summary>
        private const string UNEXPECTED_SUB_CODE =
            "Error: connection response does not have the expected sub code.";

        /// <summary>
        ///     Initialize a GetAddressResponse instance.
        /// </summary>
        /// <param name="kernel">SolveRo argument.</param>
        /// <param name="ownerProtocol">Protocol owner of the device.</param>
        public GetAddressResponse(IKernel kernel, SystemProtocol ownerProtocol)
            : base(GET_RESPONSE, kernel, ownerProtocol)
        {
        }

        /// <summary>
        ///     Returns the minimum length of the response.
        /// </summary>
        /// <returns>Minimum length of the response.</returns>
        protected override int GetMinimumLengthResponse()
        {
            // The base class presumably treats shorter frames as incomplete.
            return 13;
        }

        /// <summary>
        ///     Get the service identifier.
        /// </summary>
        /// <returns>service identifier.</returns>
        protected override byte GetServiceId()
        {
            return ConnectionRequest.SYSTEM_SERVICE_ID;
        }

        protected override object[] DecodeResponse(byte[] response)
        {
            return new object[0];
        }

        public override byte[] EncodeInNativeFormat(params object[] arguments)
        {
            return new byte[0];
        }

        public override object[] DecodeFromNativeFormat(byte[] response)
        {
            object[] result = null;

            // A null or too-short response returns null, which callers treat as "no reply yet".
            if ((response != null) && (response.Length > 8))
            {
                // Sub-code 0x02 at byte 8 marks a valid address reply. Any other value gives a
                // failure pair.
                if (response[ConnectionRequest.SUB_CODE_INDEX] != 0x02)
                {
                    result = new object[]
                    {
                        false, UNEXPECTED_SUB_CODE
                    };
                }
                else
                {
                    // Byte 9 is read without checking that the length is more than 9, and it
                    // becomes the protocol's current address.
                    systemProtocol.currentAddress = response[9];
                    result = new object[]
                    {
                        true, response[9]
                    };
                }
            }
            return result;
        }
    }
}
