/*
 * Defines a polling transaction that sends an empty payload and reports service id 0 and a minimum
 * reply length of 0. Whatever reply comes back is passed on whole, tagged with an OK result code.
 */
using System;
using ArchitectureLayer.Architecture;
namespace RENLAVO.SystemProtocol.Requests.Connection
{
    /// <summary>
    /// See SUP.002 - 4.2.1
    /// </summary>
    class Polling : IOCTransaction
    {
        private const String SERVICE_ID = "ioc_polling";

        public Polling(IKernel kernel, SystemProtocol ownerProtocol):base(SERVICE_ID, kernel, ownerProtocol)
        {
        }

        public override byte[] EncodeInNativeFormat(params object[] arguments)
        {
            // Polling carries no payload, so the encoded body is an empty array rather than null.
            return new byte[0];
        }

        protected override int GetMinimumLengthResponse()
        {
            // Because the minimum is zero, no reply is too short by this measure, and even an
            // empty one reaches DecodeResponse.
            return 0;
        }

        protected override byte GetServiceId()
        {
            return 0;
        }

        protected override object[] DecodeResponse(byte[] response)
        {
            // Nothing is parsed from the reply; callers get the OK code at index 0 and the
            // untouched response bytes at index 1.
            return new object[]{
                                   (int)ExecutionResult.OK,   //Error code
                                   response
                               };
        }

        protected override object[] CheckFrameConsistency(byte[] response)
        {
            return null;
        }
    }
}
