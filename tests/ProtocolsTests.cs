/*
 * Each test starts a kernel, selects the Modbus serial protocol and connects with the reply queued
 * in Connect. It then calls the port's services and checks both the XML requests this host
 * received and the results. The queue must hold one reply per request, taken in order.
 */
using System.Collections.Generic;
using System.IO;
using ArchitectureLayer.Architecture;
using ProductDatabaseAccess;
using RENLAVO.ProtMgr.Architecture;
using Xunit;

namespace Tests
{
    // Runs the protocols manager of data/CommonModule on protocolstestdata, with the Modbus serial
    // chain in the product database; this host answers "ComRequest" as the DTM's communication
    // side does, with the replies queued by the test.
    public class ProtocolsTests : KernelHost
    {
        /// <summary>
        /// Protocol id of the Modbus serial chain, written into the product database and then
        /// chosen as the working protocol.
        /// </summary>
        private const string ModbusSerial = "59629a40-285f-11db-a98b-0800200c9a66";
        private readonly List<string> requests = new List<string>();
        private readonly Queue<string> replies = new Queue<string>();

        public ProtocolsTests() : base("protocolstestdata")
        {
            KeepBinFile(Path.Combine("data", "ProductDatabase.xml"));
            // The product database gets a single chain holding only that protocol under the Test
            // DTM's key, written before any kernel starts.
            new ProductDataBaseAccess().WritePropertyValue(@"Components\Dtms\Test\Protocols\Chains", "<Chains><Chain><Protocol id=\"" + ModbusSerial + "\"/></Chain></Chains>");
        }

        public override string ExecuteExternalService(string serviceId, string serviceArgs)
        {
            requests.Add(serviceId + " " + serviceArgs);
            // Dequeue throws if the test queued no reply for a request.
            return replies.Dequeue();
        }

        private IProtocolsManagerPort Connect()
        {
            IKernel kernel = (IKernel)StartKernel(true);
            IProtocolsManagerPort port = kernel.ElementsProvider.GetElement<ProtocolsManagerBrick>("ProtocolsTestDomain#CommonModule#ProtocolsManager").protocolsManagerPort;
            Assert.True(port.SetWorkingPhysicalProtocol(ModbusSerial));
            replies.Enqueue("<MBConnectResponse connectionId=\"7\"/>");
            // Station address 1 and timeout 30000 appear in the MBConnectRequest, and the
            // connection id comes back as "7".
            Assert.Equal(new object[] { "7" }, port.Connect((byte)1, 30000));
            return port;
        }

        [Fact]
        public void ReadParameterSendsTheModbusRequestAndGivesTheRegistersAsHex()
        {
            IProtocolsManagerPort port = Connect();
            replies.Enqueue("<MBReadHoldingRegistersResponse connectionId=\"7\" value=\"002A0100\"/>");

            // Connection "7", start 3000, quantity 2 and timeout 12000 become the request's
            // attributes; result[1] is the registers' hex text as the reply gave it.
            object[] result = port.ExecuteCommunicationService("READ_PARAMETER", "7", 3000u, 2u, 12000);

            Assert.Equal(new[] {
                "ComRequest <MBConnectRequest address=\"1\" timeOut=\"30000\" />",
                "ComRequest <MBReadHoldingRegistersRequest connectionId=\"7\" startAddress=\"3000\" quantity=\"2\" timeOut=\"12000\" />" }, requests);
            Assert.Equal("002A0100", result[1]);
        }

        [Fact]
        public void AFailedTransactionLeavesTheErrorThatTheDriveServicesCheck()
        {
            IProtocolsManagerPort port = Connect();
            RENLAVO.Servo4Modbus.Servo4Modbus servo = new RENLAVO.Servo4Modbus.Servo4Modbus();
            replies.Enqueue("<MBErrorResponse modbusExceptionCode=\"2\"/>");
            replies.Enqueue("<ComError errorType=\"timeout\" description=\"no reply\"/>");

            // A Modbus exception reply gives null, CheckLastErrorCode true and exception code 2; a
            // communication error also gives null, but CheckLastErrorCode false, with the error
            // type and description kept on the port.
            Assert.Null(port.ExecuteCommunicationService("READ_PARAMETER", "7", 9999u, 1u, 12000));
            Assert.True(servo.CheckLastErrorCode(port));
            Assert.Equal(2, servo.GetLastModbusErrorCode());

            Assert.Null(port.ExecuteCommunicationService("READ_PARAMETER", "7", 3000u, 1u, 12000));
            Assert.False(servo.CheckLastErrorCode(port));
            Assert.Equal("timeout", port.GetLastErrorCode());
            Assert.Equal("no reply", port.GetLastErrorDescription());
        }
    }
}
