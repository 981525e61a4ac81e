/*
 * Fills a caller-supplied buffer with a connection request by handing IOCTransaction.FILL_REQUEST
 * the fixed system service id 0x3F, along with the fixed values 0xC0 and 0x0 in two of its header
 * slots.
 */
using System;
using ArchitectureLayer.Architecture;

namespace RENLAVO.SystemProtocol.Requests.Connection
{
    /// <summary>
    /// See SUP.002 - 4.2.1
    /// </summary>
    static class ConnectionRequest
    {
        public const Int32 SUB_CODE_INDEX = 0x8;
        public const byte ADDRESS_SERVER_ADD = 0x00;
        public const byte SYSTEM_SERVICE_ID = 0x3F;


        public static void FILL_CONNECTION_REQUEST(byte[] requestToFill, byte destinationAdd, byte sourceAdd, byte transactionId, byte headerVersion, params byte[] data)
        {
            // The caller owns requestToFill and must size it for the header plus data; the method
            // only supplies the fixed values and passes the rest through unchanged.
            IOCTransaction.FILL_REQUEST(requestToFill, destinationAdd, sourceAdd, SYSTEM_SERVICE_ID, 0xC0, transactionId, headerVersion,0x0, data);
        }
    }
}
