/*
 * Downloads a file from the device in three steps: a begin request, repeated packet requests, and
 * an end request. Each step goes through a wrapper object fetched from the base class, and the
 * three factory overrides below supply new BeginUpload, UploadPacket and EndUpload transactions.
 * Execute takes the start packet index and the declared file size from the begin reply. It copies
 * each packet's bytes into a buffer of that size, then sends the end request with the last index
 * it asked for. Success needs every step to succeed, the byte total to match the declared size,
 * and the end index to match.
 */
using ArchitectureLayer.Architecture;
using System.Threading;

namespace RENLAVO.SystemProtocol.Requests.FileTransfert
{
    /// <summary>
    ///     BeginUpload, UploadPacket, EndUpload sequence.
    /// </summary>
    internal class UploadFile : TransfertFile
    {
        private const string REQUEST_ID = "UploadFile";

        public UploadFile(IKernel kernel, SystemProtocol ownerProtocol, SendPolling pollingLoop)
            : base(REQUEST_ID, ownerProtocol, kernel, pollingLoop)
        {
        }

        /// <summary>
        /// Runs begin, then packets until the device flags the end, then end. It returns {true,
        /// file} or {false, error, partial file}.
        /// </summary>
        public override object[] Execute(params object[] arguments)
        {
            object[] arrayResult;
            bool executed = true;
            // Starts as the base class's UNKNOWN_ERROR and is replaced only when a failed reply
            // carries a second element, so a null or empty reply keeps the generic value.
            object objectError = UNKNOWN_ERROR;

            // Arguments are read by position, and each cast needs the exact boxed type: bytes at
            // 0, 1 and 3 to 6, a string at 2, and a ushort at 7. A different type or fewer than
            // eight entries throws.
            byte destinationAddress = (byte)arguments[0];
            byte sourceAddress = (byte)arguments[1];
            string socketAction = (string)arguments[2];
            byte LoByte = (byte)arguments[3];
            byte HiByte = (byte)arguments[4];
            byte chunkSize = (byte)arguments[5];
            byte feIndex = (byte)arguments[6];

            ushort normalPacketSize = (ushort)arguments[7];

            //Limit packet size to 49 bytes.
            if (normalPacketSize > 49)
            {
                normalPacketSize = 49;
            }

            // The three wrappers are fetched once, and the same packet wrapper serves every loop
            // pass.
            IOCTransactionWrapper beginWrapper = GetBeginTransfertIOCWrapper();
            IOCTransactionWrapper transfertWrapper = GetTransfertPacketIOCWrapper();
            IOCTransactionWrapper endWrapper = GetEndTransfertIOCWrapper();

            // The wrapper takes the socket action before the source address, which is not the
            // order Execute receives them in.
            object[] beginResponse = beginWrapper.Execute(destinationAddress, socketAction, sourceAddress, LoByte, HiByte,
                chunkSize, feIndex, normalPacketSize);
            // packetIndex is later passed unchanged to every packet request and to the end
            // request.
            ushort packetIndex = 0;
            ushort fileSize = 0;

            //packert index 0, file size 0
            if (beginResponse == null)
            {
                executed = false;
            }
            else
            {
                if (beginResponse.Length > 0)
                {
                    executed = (bool)beginResponse[0];
                    if (!executed)
                    {
                        if (beginResponse.Length > 1)
                        {
                            objectError = beginResponse[1];
                        }
                    }
                    else
                    {
                        // A successful begin reply has to carry the start packet index and the
                        // file size. Without them the upload fails.
                        if (beginResponse.Length > 2)
                        {
                            // These casts need the begin transaction to return boxed ushorts at
                            // positions 1 and 2, or they throw.
                            packetIndex = (ushort)beginResponse[1];
                            fileSize = (ushort)beginResponse[2];
                        }
                        else
                        {
                            executed = false;
                        }
                    }
                }
                else
                {
                    executed = false;
                }
            }
            // index and endIndex both start at 0, and the final success check compares them.
            ushort endIndex = 0;
            bool endExecuted = true;
            ushort index = 0;
            // This stays empty unless the begin step succeeds, so a failed begin returns an empty
            // array as the partial file.
            byte[] receivedFile = new byte[0];
            if (executed)
            {
                // The buffer is sized from the size the device declares. Any packet that would
                // overflow it stops the upload.
                receivedFile = new byte[fileSize];
                bool endOfTransfert = true;
                // Packet numbering starts at 1. The index only moves forward when a packet carries
                // data, so an empty packet asks for the same index again.
                ushort nextPacketIndex = 1;
                int destinationFileSize = 0;
                byte[] buffer = new byte[0];
                do
                {
                    // Each packet request sends the start index from the begin reply together with
                    // the packet number wanted.
                    object[] nextResponse = transfertWrapper.Execute(destinationAddress, socketAction, sourceAddress,
                        packetIndex,
                        nextPacketIndex);
                    // Records the last index requested, which is later checked against the index
                    // the end reply returns.
                    index = nextPacketIndex;

                    if (nextResponse == null)
                    {
                        executed = false;
                    }
                    else
                    {
                        if (nextResponse.Length > 0)
                        {
                            executed = (bool)nextResponse[0];
                            if (!executed)
                            {
                                if (nextResponse.Length > 1)
                                {
                                    objectError = nextResponse[1];
                                }
                            }
                            else
                            {
                                if (nextResponse.Length > 2)
                                {
                                    // Position 1 is the device's end flag and position 2 the
                                    // packet bytes. Both casts throw if the transaction returns
                                    // other types.
                                    endOfTransfert = (bool)nextResponse[1];
                                    buffer = (byte[])nextResponse[2];
                                }
                                else
                                {
                                    executed = false;
                                }
                            }
                        }
                        else
                        {
                            executed = false;
                        }
                    }
                    if (executed)
                    {
                        //Copie des donnes dans le buffer
                        int length = buffer.Length;
                        if (length != 0)
                        {
                            // blockSize is the room left in the file buffer. For example, a
                            // 100-byte file with 98 bytes already copied leaves 2, so a 3-byte
                            // packet is refused.
                            int blockSize = receivedFile.Length - destinationFileSize;
                            if (length <= blockSize)
                            {
                                buffer.CopyTo(receivedFile, destinationFileSize);
                            }
                            else
                            {
                                executed = false;
                            }
                            // The packet number and byte count still advance when a copy is
                            // refused, so destinationFileSize can pass fileSize. The loop then
                            // exits because executed is false.
                            nextPacketIndex++;
                            destinationFileSize += buffer.Length;
                        }
                    }
                    // Yields the rest of the time slice to other ready threads between packet
                    // requests.
                    Thread.Sleep(0);
                } while (!endOfTransfert && (executed != false));

                // The total number of bytes received has to equal the declared size. Otherwise the
                // end request is never sent.
                if (destinationFileSize != fileSize)
                {
                    executed = false;
                }

                object[] eotResponse = null;
                if (executed)
                {
                    // The end request sends index, the last packet number requested, and the
                    // device's reply has to echo it for success.
                    eotResponse = endWrapper.Execute(destinationAddress, socketAction, sourceAddress, packetIndex, index);
                }
                // When the end request is skipped, eotResponse stays null, so endExecuted also
                // becomes false.
                if (eotResponse == null)
                {
                    endExecuted = false;
                }
                else
                {
                    if (eotResponse.Length > 0)
                    {
                        endExecuted = (bool)eotResponse[0];
                        if (!endExecuted)
                        {
                            if (eotResponse.Length > 1)
                            {
                                objectError = eotResponse[1];
                            }
                        }
                        else
                        {
                            if (eotResponse.Length > 1)
                            {
                                // This cast needs the end transaction to return a boxed ushort at
                                // position 1.
                                endIndex = (ushort)eotResponse[1];
                            }
                            else
                            {
                                endExecuted = false;
                            }
                        }
                    }
                    else
                    {
                        endExecuted = false;
                    }
                }
            }
            if (executed && endExecuted)
            {
                // Success also requires the device's final packet index to match the last index
                // requested.
                if (endIndex == index)
                {
                    arrayResult = new object[]
                    {
                        true, receivedFile
                    };
                }
                else
                {
                    // On an index mismatch, the bytes received are still returned, with a fixed
                    // message instead of objectError.
                    arrayResult = new object[]
                    {
                        false, "UploadFile : end failed", receivedFile
                    };
                }
            }
            else
            {
                // objectError holds the message from the last step that failed with one. A size
                // overflow or mismatch sets no message, so the earlier value, possibly
                // UNKNOWN_ERROR, is returned.
                arrayResult = new object[]
                {
                        false, objectError, receivedFile
                };
            }
            return arrayResult;
        }

        /// <summary>
        /// Returns a new BeginUpload on each call, bound to this request's kernel and protocol.
        /// </summary>
        protected override IOCTransaction InstantiateBeginTranfertTransaction()
        {
            return new BeginUpload(kernel, systemProtocol);
        }

        /// <summary>
        /// Returns a new UploadPacket for the packet step, built the same way.
        /// </summary>
        protected override IOCTransaction InstantiateTranfertPacketTransaction()
        {
            return new UploadPacket(kernel, systemProtocol);
        }

        /// <summary>
        /// Returns a new EndUpload for the closing step.
        /// </summary>
        protected override IOCTransaction InstantiateEndTranfertTransaction()
        {
            return new EndUpload(kernel, systemProtocol);
        }
    }
}
