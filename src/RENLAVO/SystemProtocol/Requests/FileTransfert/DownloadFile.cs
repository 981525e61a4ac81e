/*
 * Sends a byte array to a device as a numbered series of packets of at most 49 bytes, framed by a
 * begin step and an end step. Execute runs the three steps in order through wrappers that the base
 * class caches. The begin step yields a handle, each packet step carries that handle and a packet
 * number, and the end step carries the number of the last packet sent. A packet reply whose second
 * item is false makes the loop resend the same chunk under the same number. The request succeeds
 * only when the end reply echoes that last packet number; otherwise the result is false with an
 * error object.
 */
using ArchitectureLayer.Architecture;
using System;

namespace RENLAVO.SystemProtocol.Requests.FileTransfert
{
    class DownloadFile : TransfertFile
    {
        const string REQUEST_ID = "DownloadFile";

        public DownloadFile(IKernel kernel, SystemProtocol ownerProtocol, SendPolling pollingLoop)
            : base(REQUEST_ID, ownerProtocol, kernel, pollingLoop)
        {
        }

        /// <summary>
        /// Expects nine arguments in the order read below. A missing item throws
        /// IndexOutOfRangeException, and a wrongly typed one throws InvalidCastException on
        /// unboxing. Returns { true } or { false, error }.
        /// </summary>
        public override object[] Execute(params object[] arguments)
        {
            object[] result;
            bool success = true;
            object error = UNKNOWN_ERROR;
            bool end = false;

            byte targetDestinationAddress = (byte)arguments[0];
            byte targetSourceAddress = (byte)arguments[1];
            string targetSocketAction = (string)arguments[2];
            byte targetPortId = (byte)arguments[3];
            byte dataBlockOffsetMsb = (byte)arguments[4];
            byte dataBlockOffsetLsb = (byte)arguments[5];
            byte dataBlockDataRegionId = (byte)arguments[6];
            ushort dataBlockBufferMaxSize = (ushort)arguments[7];
            // Packets carry at most 49 payload bytes: a larger requested size is lowered to 49,
            // and a smaller one is kept.
            if (dataBlockBufferMaxSize > 49)
            {
                dataBlockBufferMaxSize = 49;
            }

            byte[] dataToDownload = (byte[])arguments[8];

            //Initialization
            IOCTransactionWrapper transactionWrapper = GetBeginTransfertIOCWrapper();
            // All three wrappers are created once per instance by TransfertFile and reused on
            // later calls.
            IOCTransactionWrapper transferWrapper = GetTransfertPacketIOCWrapper();
            IOCTransactionWrapper endTransactionWrapper = GetEndTransfertIOCWrapper();

            //INIT//
            object[] iocResult = null;
            // The begin reply is read as { success, handle } or { false, error }. A null, empty or
            // one-item success reply counts as failure and leaves error at UNKNOWN_ERROR.
            iocResult = transactionWrapper.Execute(new object[]
	        {
	            targetDestinationAddress,
	            targetSocketAction,
	            targetSourceAddress,
	            targetPortId,
	            dataBlockOffsetMsb,
	            dataBlockOffsetLsb,
	            dataBlockDataRegionId
	        });
            // Handle returned by the begin step; every packet step and the end step send it back.
            ushort sockedHandleLsb = 0;
            if (iocResult == null)
            {
                success = false;
            }
            else if (iocResult.Length > 0)
            {
                success = (bool)iocResult[0];
                if (!success)
                {
                    if (iocResult.Length > 1)
                    {
                        error = iocResult[1];
                    }
                }
                else if (iocResult.Length > 1)
                {
                    sockedHandleLsb = (ushort)iocResult[1];
                }
                else
                {
                    success = false;
                }
            }
            else
            {
                success = false;
            }

            // Number of the packet most recently sent, passed to the end step and compared with
            // its reply.
            ushort endPacket = 0;
            //BEGINING OF TRANSFER//
            bool finalResult = true;
            ushort index = 0;
            if (success)
            {
                
                // Starting with ended true makes the first pass fetch the first chunk; afterwards
                // a new chunk is taken only once the previous one was acknowledged.
                bool ended = true;
                ushort currentPacketNb=1;
                int transferIndex =0;
                byte[] buffer = null;
                // The loop exits when the last chunk has been acknowledged or a packet step fails.
                // Example with 100 bytes: packets 1 and 2 carry 49 bytes each, packet 3 carries 2
                // with the last flag, and endPacket ends at 3.
                do
                {
                    if(ended)
                    {
                        // transferIndex is the offset of the next unsent byte; end becomes true
                        // once the remaining data no longer fills a whole packet.
                        DownloadPacketData packetData = GetSubBuffer(dataToDownload, transferIndex, dataBlockBufferMaxSize);
                        buffer = packetData.Buffer;
                        end = packetData.LastPacketReached;
                    }
                    //END OF INITIALISATION//
                    object[] iocResult2 = transferWrapper.Execute(new object[]
	                {
	                    targetDestinationAddress,
	                    targetSocketAction,
	                    targetSourceAddress,
	                    sockedHandleLsb,
	                    currentPacketNb,
	                    buffer
	                });
                    endPacket = currentPacketNb;
                   
                    if (iocResult2 == null)
                    {
                        success = false;
                    }
                    else if (iocResult2.Length > 0)
                    {
                        success = (bool)iocResult2[0];
                        if (!success)
                        {
                            if (iocResult2.Length > 1)
                            {
                                error = iocResult2[1];
                            }
                        }
                        else if (iocResult2.Length > 1)
                        {
                            // A false second item means the packet was not taken: the index and
                            // number stay put, so the next pass resends the same buffer.
                            ended = (bool)iocResult2[1];
                            if(ended)
                            {
                                transferIndex+= (buffer.Length);
                                currentPacketNb++;
                            }
                        }
                        else
                        {
                            success = false;
                        }
                    }
                    else
                    {
                        success = false;
                    }
                }
                while (!(end && ended) && success!=false);
                
                object[] iocResult3 = null;
                if (success)
                {
                    // The end step runs only when every packet succeeded. If it is skipped,
                    // iocResult3 stays null and finalResult becomes false, so the result carries
                    // the packet error.
                    iocResult3 = endTransactionWrapper.Execute(new object[]
	                {
	                    targetDestinationAddress,
	                    targetSocketAction,
	                    targetSourceAddress,
	                    sockedHandleLsb,
	                    endPacket
	                });
                }

                if (iocResult3 == null)
                {
                    finalResult = false;
                }
                else if (iocResult3.Length > 0)
                {
                    finalResult = (bool)iocResult3[0];
                    if (!finalResult)
                    {
                        if (iocResult3.Length > 1)
                        {
                            error = iocResult3[1];
                        }
                    }
                    else if (iocResult3.Length > 1)
                    {
                        // On success, the end reply's second item is the packet index the device
                        // reports, a ushort decoded by EndDownload.
                        index = (ushort)iocResult3[1];
                    }
                    else
                    {
                        finalResult = false;
                    }
                }
                else
                {
                    finalResult = false;
                }

            }
            //END OF TRANSFER//

            if (success && finalResult != false)
            {
                // The transfer counts as complete only when the device's reported index equals the
                // number of the last packet sent.
                if (index == endPacket)
                {
                    result = new object[] { true };
                }
                else
                {
                    result = new object[] { false, "DownloadFile : end failed" };
                }
            }
            else
            {
                result = new object[] { false, error };
            }


            return result;
        }

        /// <summary>
        /// Copies up to maxBufferSize bytes starting at sourceIndex. A remainder strictly smaller
        /// than the maximum is taken whole and flagged as last, so data whose length is an exact
        /// multiple ends with a zero-length last chunk: 98 bytes with a maximum of 49 gives 49, 49,
        /// then 0. An empty array gives one empty last chunk.
        /// </summary>
        private static DownloadPacketData GetSubBuffer(byte[] dataToDownload, int sourceIndex, int maxBufferSize)
        {
            bool lastPacketReached = false;
            int bufferSize = maxBufferSize;
            if ((dataToDownload.Length - sourceIndex) < maxBufferSize)
            {
                bufferSize = dataToDownload.Length - sourceIndex;
                lastPacketReached = true;
            }

            byte[] retVal = new byte[bufferSize];
            Array.Copy(dataToDownload, sourceIndex, retVal, 0, bufferSize);

            return new DownloadPacketData(lastPacketReached, retVal);
        }

        #region Implement TransfertFile

        /// <summary>
        /// The three factories supply the begin, packet and end transactions that the cached
        /// wrappers run.
        /// </summary>
        protected override IOCTransaction InstantiateBeginTranfertTransaction()
        {
            return new BeginDownload(kernel, systemProtocol);
        }

        protected override IOCTransaction InstantiateTranfertPacketTransaction()
        {
            return new DownloadPacket(kernel, systemProtocol);
        }

        protected override IOCTransaction InstantiateEndTranfertTransaction()
        {
            return new EndDownload(kernel, systemProtocol);
        }

        #endregion Implement TransfertFile
    }
}
