using System.Threading;
using ArchitectureLayer.Architecture;
using RENLAVO.ProtMgr.Communication;

namespace RENLAVO.SystemProtocol.Requests.Connection
{
    /// <summary>
    ///     This request represents the way used by the booster to connect. It wrapper permit to convert the connection request
    ///     to an
    ///     IOCTransaction, so the operation is transparent to IOCManagement.
    /// </summary>
    internal class IOCConnectionWrapper : Request
    {
        /// <summary>
        ///     Request identifier.
        /// </summary>
        private const string CONNECT_REQ = "ConnectRequest";

        /// <summary>
        ///     Connection time out in millis.
        /// </summary>
        public const int CONNECTION_TIMEOUT = 20000;

        /// <summary>
        ///     Reference to the owner system protocol.
        /// </summary>
        private SystemProtocol systemProtol;

        /// <summary>
        ///     Initialize a Booster connect channel for Id 0.
        /// </summary>
        /// <param name="owner">Owner of the request.</param>
        /// <param name="kernel">SolveRo kernel.</param>
        public IOCConnectionWrapper(SystemProtocol owner, IKernel kernel)
            : base(CONNECT_REQ, owner, kernel)
        {
            systemProtol = owner;
        }

        /// <summary>
        ///     Try to connect to the IOC.
        ///     Execute : devicenumber, socket_number, portNumber, packetSize.
        /// </summary>
        /// <param name="arguments">SolveRo argument.</param>
        /// <returns>commandCode, deviceNumber, [(byte)livingTracksStatus(2bytes), (byte)Interface, (byte)livingVersion].</returns>
        public override object[] Execute(params object[] arguments)
        {
            // When a connection already exists, the code skips the handshake and reports the
            // current address.
            bool canConnect = systemProtol.CanConnect();
            bool transmitted = false;
            object[] result = null;
            byte systemAddress;
            if (canConnect)
            {
                int maxIt = 0;
                // Drains stale replies first, so an old frame is not taken as the address reply.
                FlushPendingResponse();
                //Send the request.
                SendGetAddress getAddress = new SendGetAddress(systemProtol, kernel);
                GetAddressResponse getResponse = new GetAddressResponse(kernel, systemProtol);
                bool addressFound = false;
                int retry = 0;
                // Tries at most 4 times. The loop stops once the address is found or the request
                // could not be sent.
                do
                {
                    retry += 1;
                    maxIt = 0;
                    result = getAddress.Execute(arguments);
                    transmitted = getAddress.RequestSent();
                    if (transmitted)
                    {
                        // Polls for the reply up to 50 times with 10 ms sleeps, so about 0.5 s per
                        // attempt.
                        while ((result == null || result.Length == 0) && maxIt < 50)
                        {
                            Thread.Sleep(10);
                            result = getResponse.Execute(null);
                            maxIt++;
                        }
                        // Running out of polls counts as a failed connection. The loop still
                        // retries while the send succeeds.
                        if (maxIt == 50)
                        {
                            result = new object[]
                            {
                                false, "Error: Connection time out."
                            };
                            systemProtol.OnConnectionFailed();
                        }
                        else
                        {
                            if ((result != null) && (result.Length == 2) && ((bool)result[0]))
                            {
                                systemAddress = (byte)result[1];
                                systemProtol.OnConnected(0, systemAddress, CONNECTION_TIMEOUT);
                                addressFound = true;
                            }
                            else
                            {
                                // Pauses 500 ms before the next attempt after a rejected or
                                // malformed reply.
                                Thread.Sleep(500);
                                result = new object[]
                                {
                                    false, "Error: Connection time out."
                                };
                                systemProtol.OnConnectionFailed();
                            }
                        }
                    }
                    else
                    {
                        // If the request could not be sent, the second value is 0 instead of a
                        // message, and the loop then ends.
                        result = new object[]
                        {
                            false, 0
                        };
                        systemProtol.OnConnectionFailed();
                    }
                    if (addressFound || retry > 3)
                    {
                        break;
                    }
                } while (transmitted);
            }
            else
            {
                systemAddress = systemProtol.GetCurrentSystemAddress();
                result = new object[]
                {
                    true, systemAddress
                };
            }
            //result[1] donne l'adresse IOC.
            return result;
        }

        /// <summary>
        ///     Encode the request.
        /// </summary>
        /// <param name="arguments">SolveRo arguments.</param>
        /// <returns>Byte native format.</returns>
        public override byte[] EncodeInNativeFormat(params object[] arguments)
        {
            throw new System.NotSupportedException();
        }

        /// <summary>
        ///     Decode the response.
        /// </summary>
        /// <param name="response">Response of the device.</param>
        /// <returns>SolveRo native format.</returns>
        public override object[] DecodeFromNativeFormat(byte[] response)
        {
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// Polls at least twice, then keeps polling as long as each poll still returns something.
        /// </summary>
        private void FlushPendingResponse()
        {
            Polling polling = new Polling(kernel, systemProtol);
            object[] result = null;
            for (int attempt = 0; attempt < 2 || (result != null && result.Length != 0); attempt++)
            {
                result = polling.Execute();
            }
        }
    }
}
