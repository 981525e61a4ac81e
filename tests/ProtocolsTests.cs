/*
 * Drives the protocols manager through a kernel started on protocolstestdata, with the product
 * database listing a single Modbus serial chain. The manager's outgoing requests arrive in
 * ExecuteExternalService, which logs them and answers with the next reply the test queued, so each
 * test must enqueue its replies in the order its requests go out. Connect selects the chain, opens
 * connection 7 and returns the port; the last two tests build a system protocol request and a
 * socket table directly.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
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
        /// Protocol id used both in the chain written to the product database and in
        /// SetWorkingPhysicalProtocol; the two must match.
        /// </summary>
        private const string ModbusSerial = "59629a40-285f-11db-a98b-0800200c9a66";
        private readonly List<string> requests = new List<string>();
        /// <summary>
        /// One reply per request, in order; Dequeue throws InvalidOperationException if a request
        /// arrives with nothing queued.
        /// </summary>
        private readonly Queue<string> replies = new Queue<string>();

        public ProtocolsTests() : base("protocolstestdata")
        {
            KeepBinFile(Path.Combine("data", "ProductDatabase.xml"));
            // Writes the chain list into the Test DTM's product database entry in the constructor,
            // before any test starts a kernel.
            new ProductDataBaseAccess().WritePropertyValue(@"Components\Dtms\Test\Protocols\Chains", "<Chains><Chain><Protocol id=\"" + ModbusSerial + "\"/></Chain></Chains>");
        }

        public override string ExecuteExternalService(string serviceId, string serviceArgs)
        {
            // Logs each request as service id and arguments, the form the read test compares
            // against.
            requests.Add(serviceId + " " + serviceArgs);
            return replies.Dequeue();
        }

        private IProtocolsManagerPort Connect()
        {
            IKernel kernel = (IKernel)StartKernel(true);
            IProtocolsManagerPort port = kernel.ElementsProvider.GetElement<ProtocolsManagerBrick>("ProtocolsTestDomain#CommonModule#ProtocolsManager").protocolsManagerPort;
            Assert.True(port.SetWorkingPhysicalProtocol(ModbusSerial));
            // The connect reply must be queued before Connect, which sends MBConnectRequest with
            // address 1 and timeout 30000 and yields connection id 7.
            replies.Enqueue("<MBConnectResponse connectionId=\"7\"/>");
            Assert.Equal(new object[] { "7" }, port.Connect((byte)1, 30000));
            return port;
        }

        [Fact]
        public void ReadParameterSendsTheModbusRequestAndGivesTheRegistersAsHex()
        {
            IProtocolsManagerPort port = Connect();
            replies.Enqueue("<MBReadHoldingRegistersResponse connectionId=\"7\" value=\"002A0100\"/>");

            // Arguments: connection 7, start address 3000, quantity 2 and timeout 12000, matching
            // the logged request; two registers come back as 8 hex digits, 002A0100, passed
            // through as result[1].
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
            // Two replies for two reads: a Modbus exception with code 2 makes CheckLastErrorCode
            // return true and keep code 2, while a communication timeout makes it return false and
            // leaves timeout and its description as the port's last error.
            replies.Enqueue("<MBErrorResponse modbusExceptionCode=\"2\"/>");
            replies.Enqueue("<ComError errorType=\"timeout\" description=\"no reply\"/>");

            Assert.Null(port.ExecuteCommunicationService("READ_PARAMETER", "7", 9999u, 1u, 12000));
            Assert.True(servo.CheckLastErrorCode(port));
            Assert.Equal(2, servo.GetLastModbusErrorCode());

            Assert.Null(port.ExecuteCommunicationService("READ_PARAMETER", "7", 3000u, 1u, 12000));
            Assert.False(servo.CheckLastErrorCode(port));
            Assert.Equal("timeout", port.GetLastErrorCode());
            Assert.Equal("no reply", port.GetLastErrorDescription());
        }

        // The system protocol's OpenSystemDownload reply: an OK code with 1 entry needs 8 bytes, so 5 bytes are no success.
        [Fact]
        public void AnOpenSystemDownloadReplyOfTheWrongLengthIsNoSuccess()
        {
            IKernel kernel = (IKernel)StartKernel(true);
            RENLAVO.SystemProtocol.SystemProtocol system = new RENLAVO.SystemProtocol.SystemProtocol(kernel, kernel.ElementsProvider.GetElement<ProtocolsManagerBrick>("ProtocolsTestDomain#CommonModule#ProtocolsManager"));
            System.Type type = system.GetType().Assembly.GetType("RENLAVO.SystemProtocol.Requests.Messaging.OpenSystemDownload");
            object request = System.Activator.CreateInstance(type, kernel, system, null);
            // Feeds five reply bytes straight to the request's private GetApplicationObjects; the
            // Success property of the result must be false.
            object reply = type.GetMethod("GetApplicationObjects", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(request, new object[] { new byte[] { 0, 0, 1, 1, 2 } });
            Assert.False((bool)reply.GetType().GetProperty("Success").GetValue(reply));
        }

        // Five sockets held open, the first used again lately: a sixth action takes a slot idle past the 5 s timeout (slot 1, kept open: 0x41).
        [Fact]
        public void AFullSocketTableReusesASlotIdlePastTheTimeout()
        {
            RENLAVO.SystemProtocol.SocketIdsManagement sockets = new RENLAVO.SystemProtocol.SocketIdsManagement();
            foreach (string action in new[] { "a", "b", "c", "d", "e" })
            {
                sockets.OpenSocket(action, false);
            }
            // 5100 ms passes the 5 s timeout for all five sockets; reopening a right after makes
            // it the only recently used one.
            System.Threading.Thread.Sleep(5100);
            sockets.OpenSocket("a", false);
            Assert.Equal(0x41, sockets.OpenSocket("f", false));
        }
    }
}
