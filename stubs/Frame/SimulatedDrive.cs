// Stand-in for the drive behind the frame's communication channel: a register map (Modbus holding registers, CANopen objects) that answers the channel's transactions.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using Jigfdt.Fdt100;

namespace Frame
{
    public class SimulatedDrive : IFdtCommunication
    {
        private const string FdtTypes = "x-schema:FDTDataTypesSchema.xml";

        public static readonly Dictionary<string, string> BusCategories = new Dictionary<string, string>
        {
            { "modbusserial", "59629a40-285f-11db-a98b-0800200c9a66" },
            { "modbustcp", "59629a41-285f-11db-a98b-0800200c9a66" },
            { "canopen", "5acf9421-8950-4d76-845d-0dba019a4944" },
        };

        private readonly string busCategory;
        private readonly Action<string> log;
        private readonly Dictionary<int, ushort> registers = new Dictionary<int, ushort>();
        private readonly Dictionary<string, string> objects = new Dictionary<string, string>();
        /// <summary>The identification objects of the drive (Modbus read device identification), by object id.</summary>
        public readonly Dictionary<int, string> Identification = new Dictionary<int, string>
        {
            { 0x00, "Zallanex" }, { 0x01, "LXM28AU01M3X" }, { 0x02, "P010001V001200" }, { 0x04, "Servo drive" }, { 0x05, "LXM28A" },
            { 0x81, "SN0001" }, { 0x82, "1234" }, { 0x83, "Motor1234" },
        };
        /// <summary>Holding registers whose writes the drive refuses with a Modbus exception (illegal data value).</summary>
        public readonly HashSet<int> Refused = new HashSet<int>();
        /// <summary>Set when the link to the drive is lost: the channel refuses every transaction.</summary>
        public volatile bool Lost;
        /// <summary>The caller of each connection: several DTMs may be connected at once.</summary>
        private readonly Dictionary<string, IFdtCommunicationEvents2> callers = new Dictionary<string, IFdtCommunicationEvents2>();
        /// <summary>Modbus addresses of the scope parameters P10-11 (command) … P10-24 (trigger address), two registers each, high word first.</summary>
        public const int ScopeCommand = 2682, ScopeChannelCount = 2684, ScopeTimeBase = 2688, ScopeStatus = 2690, ScopeBufferSize = 2692,
            ScopeTriggerType = 2694, ScopeTriggerDelay = 2696, ScopeTriggerValue = 2698, ScopeChannels = 2700, ScopeTrigger = 2708;
        private readonly DateTime powerOn = DateTime.Now;
        private byte[] capture = new byte[0];
        private int connections;

        public SimulatedDrive(string bus, Action<string> log)
        {
            busCategory = BusCategories[bus];
            this.log = log;
            // The safe torque off input is not active.
            registers[SafetyInputs + 1] = 1;
            SetLong(Display, 0x00505E6E);
        }

        /// <summary>The safety function's inputs P4-25: its bit 0 at 0 is the safe torque off.</summary>
        public const int SafetyInputs = 1074;
        /// <summary>The code that the drive's diagnostic register records when it refuses a written value.</summary>
        public const ushort RefusedValueError = 0x1B02;
        private ushort diagnostic;

        /// <summary>A holding register of the drive.</summary>
        public ushort this[int address]
        {
            get { lock (registers) { return registers.TryGetValue(address, out ushort value) ? value : (ushort)0; } }
            set { lock (registers) { registers[address] = value; } }
        }

        public string GetSupportedProtocols()
        {
            return new XElement("FDT", new XElement("Protocols",
                new XElement("BusCategory", new XAttribute("busCategory", busCategory)))).ToString(SaveOptions.DisableFormatting);
        }

        public bool ConnectRequest(IFdtCommunicationEvents callback, string invokeId, string protocolId, string connectRequest)
        {
            string reference = "drive" + Interlocked.Increment(ref connections);
            lock (callers) callers[reference] = (IFdtCommunicationEvents2)callback;
            return Answer(invokeId, new XElement("ConnectResponse", new XAttribute("communicationReference", reference)), Caller(reference).OnConnectResponse);
        }

        public bool DisconnectRequest(string invokeId, string disconnectRequest)
        {
            XElement request = Request(disconnectRequest);
            return Answer(invokeId, new XElement("DisconnectResponse", request.Attribute("communicationReference")), Caller((string)request.Attribute("communicationReference")).OnDisconnectResponse);
        }

        private IFdtCommunicationEvents2 Caller(string reference)
        {
            lock (callers) return callers[reference];
        }

        public bool TransactionRequest(string invokeId, string transactionRequest)
        {
            if (Lost)
            {
                log("drive: no answer");
                return false;
            }
            XElement request = Request(transactionRequest);
            XElement response = Execute(request);
            if (response == null)
            {
                log("drive: unknown transaction " + request.Name.LocalName);
                return false;
            }
            return Answer(invokeId, response, Caller((string)request.Attribute("communicationReference")).OnTransactionResponse);
        }

        public void Abort(string communicationReference)
        {
            log("drive: abort " + communicationReference);
        }

        private static XElement Request(string xml)
        {
            return XElement.Parse(xml).Elements().First();
        }

        private XElement Execute(XElement request)
        {
            XAttribute reference = request.Attribute("communicationReference");
            XAttribute output = request.Attribute("outputAddress");
            if (output != null && Refused.Contains((int)output))
            {
                // The drive refuses the value: Modbus exception 3, illegal data value.
                diagnostic = RefusedValueError;
                return new XElement("ModbusExceptionRsp", reference, new XAttribute("modbusExceptionCode", "3"));
            }
            switch (request.Name.LocalName)
            {
                case "ReadHoldingRegistersReq":
                    int start = (int)request.Attribute("startAddress");
                    string values;
                    lock (registers)
                    {
                        AdvanceAutotune();
                        StoreToEeprom();
                        values = string.Concat(Enumerable.Range(start, (int)request.Attribute("quantity"))
                            .Select(a => (registers.TryGetValue(a, out ushort v) ? v : 0).ToString("X4")));
                    }
                    return new XElement("ReadHoldingRegistersRsp", reference, new XAttribute("registerValues", values));
                case "WriteSingleRegisterReq":
                    Store((int)request.Attribute("outputAddress"), (string)request.Attribute("singleRegister"));
                    return new XElement("WriteSingleRegisterRsp", reference);
                case "WriteMultipleRegistersReq":
                    Store((int)request.Attribute("outputAddress"), (string)request.Attribute("registerValues"));
                    return new XElement("WriteMultipleRegistersRsp", reference);
                case "ReadDeviceIdentificationReq":
                    return new XElement("ReadDeviceIdentificationRsp", reference, request.Attribute("readDeviceIdCode"),
                        new XAttribute("conformityLevel", "3"), new XAttribute("moreFollows", "0"), new XAttribute("nextObjectId", "0"),
                        new XAttribute("numberOfObjects", Identification.Count),
                        Identification.Select(o => new XElement("IdentificationObject", new XAttribute("objectId", o.Key), new XAttribute("objectValue", o.Value))));
                case "DiagnosticsReq":
                    // The drive's diagnostic register records the code of its last refusal, 0 when none.
                    return new XElement("DiagnosticsRsp", reference, request.Attribute("diagnosticsSubFct"), new XAttribute("diagnosticsData", diagnostic.ToString("X4")));
                case "PrivateModbusReq":
                    // Answers a UMAS upload ('S', 'E') of the scope's capture buffer, file 0x64/0x64.
                    if (((string)request.Attribute("privateRequest")).IndexOf("53456464", StringComparison.Ordinal) != 4)
                    {
                        return null;
                    }
                    lock (registers)
                    {
                        return new XElement("PrivateModbusRsp", reference, new XAttribute("privateResponse", string.Concat(capture.Select(b => b.ToString("X2")))));
                    }
                case "SDOUploadRequest":
                    string data;
                    lock (objects)
                    {
                        objects.TryGetValue(ObjectKey(request), out data);
                    }
                    return new XElement("SDOUploadResponse", reference,
                        new XElement(XName.Get("CommunicationData", FdtTypes), new XAttribute("byteArray", data ?? "00")));
                case "SDODownloadRequest":
                    lock (objects)
                    {
                        objects[ObjectKey(request)] = (string)request.Element(XName.Get("CommunicationData", FdtTypes)).Attribute("byteArray");
                    }
                    return new XElement("SDODownloadResponse", reference);
            }
            return null;
        }

        private void Store(int address, string values)
        {
            log("drive: write " + address + ": " + string.Join(", ", Enumerable.Range(0, values.Length / 4).Select(i => Convert.ToUInt16(values.Substring(4 * i, 4), 16))));
            lock (registers)
            {
                // Register values are hexadecimal, 4 digits a register.
                int first = address;
                for (int index = 0; index + 4 <= values.Length; index += 4)
                {
                    if (address == RescaleCommand + 1)
                    {
                        Rescale(Convert.ToUInt16(values.Substring(index, 4), 16));
                    }
                    registers[address++] = Convert.ToUInt16(values.Substring(index, 4), 16);
                }
                if (first <= ScopeCommand + 1 && ScopeCommand < address)
                {
                    RunScope();
                }
                if (first <= AutotuneMode + 1 && AutotuneMode < address)
                {
                    Autotune();
                }
                if (first <= ClearFault + 1 && ClearFault < address)
                {
                    registers[LastFault] = registers[LastFault + 1] = 0;
                }
                if (first <= ExclusiveAccess + 1 && ExclusiveAccess < address)
                {
                    // Granted to the Modbus channel (3) with the access reserved (bit 0), or released.
                    registers[AccessInfo + 1] = (ushort)(this[ExclusiveAccess + 1] == 1 ? 0x0301 : 0);
                }
                if (first <= SaveToEeprom + 1 && SaveToEeprom < address)
                {
                    eepromCommand = DateTime.Now;
                }
                if (first <= ParameterSetCopy + 1 && ParameterSetCopy < address && Long(ParameterSetCopy) != 0)
                {
                    int from = Long(ParameterSetCopy) == 1 ? PositionGain : PositionGain2;
                    SetLong(from == PositionGain ? PositionGain2 : PositionGain, Long(from));
                }
                if (first <= CalculateController + 1 && CalculateController < address && Long(CalculateController) == 1)
                {
                    SetLong(PositionGain, CalculatedGain);
                    SetLong(PositionGain2, CalculatedGain);
                }
                if (first <= UserReset + 1 && UserReset < address && Long(UserReset) == 0xFFFF)
                {
                    SetLong(PositionGain, FactoryGain);
                    SetLong(PositionGain2, FactoryGain);
                }
                if (first <= PositionRegisterStart + 1 && PositionRegisterStart < address)
                {
                    SetLong(PositionRegisterStatus, Long(PositionRegisterStatus) & ~1u | (Long(PositionRegisterStart) != 0 ? 1u : 0u));
                }
            }
        }

        /// <summary>The last fault's code (two registers, the code in the low word; DriveStatus is the pair below), which a write of the clear fault command P4-10 clears.</summary>
        public const int LastFault = 258, ClearFault = 600;

        /// <summary>The drive's display P10-01 (digits 1 to 4, a segment pattern a byte, bit 0 segment a), which shows " rdY" at power-on.</summary>
        public const int Display = 2662;

        /// <summary>The access information P10-31 (channel in the high byte, reservation in bit 0) and the exclusive access request P10-32 (1 get, 0 release).</summary>
        public const int AccessInfo = 802, ExclusiveAccess = 804;

        /// <summary>
        /// The save to EEPROM command P10-08, which the drive clears once it stored the parameters (200 ms after it was
        /// written); the copy of a controller parameter set (1: set 1 to set 2, 2: set 2 to set 1), the calculation of the
        /// controller parameters (1) and the reset of the user parameters (0xFFFF), which act on the position loop gains
        /// of both sets (P2-00 and set 2's); a position register channel's start, whose state is the bit 0 of the
        /// registers' status.
        /// </summary>
        public const int SaveToEeprom = 602, ParameterSetCopy = 1202, PositionGain2 = 1204, CalculateController = 1206, UserReset = 1208,
            PositionRegisterStatus = 1212, PositionRegisterStart = 1214;
        /// <summary>The position loop gain that the drive calculates, and its factory value.</summary>
        private const uint CalculatedGain = 40, FactoryGain = 35;
        private DateTime? eepromCommand;

        private void StoreToEeprom()
        {
            if (eepromCommand.HasValue && (DateTime.Now - eepromCommand.Value).TotalMilliseconds >= 200)
            {
                SetLong(SaveToEeprom, 0);
                eepromCommand = null;
            }
        }

        /// <summary>The rescale command (two registers, the command in the low word), its status and its error, each a 32-bit parameter.</summary>
        public const int RescaleCommand = 1650, RescaleInfo = 1652, RescaleErrorInfo = 1654;
        /// <summary>The scaling factors, numerator and denominator of position, velocity and acceleration.</summary>
        public static readonly int[] ScalingFactors = { 1600, 1602, 1604, 1606, 1608, 1610 };

        /// <summary>
        /// Command 1 prepares a rescale (status 4, initialised); command 2 rescales with the scaling
        /// factors written meanwhile: status 2 (ended), or 3 (ended with error) with the address of
        /// the first zero factor in the error's low word (its high word 0xFFFF: no motion sequence).
        /// </summary>
        private void Rescale(ushort command)
        {
            int status = command == 1 ? 4 : command == 2 && registers.TryGetValue(RescaleInfo + 1, out ushort current) && current == 4 ? 2 : 3;
            int wrong = command == 2 ? ScalingFactors.FirstOrDefault(a => (registers.TryGetValue(a, out ushort high) ? high : 0) == 0 && (registers.TryGetValue(a + 1, out ushort low) ? low : 0) == 0) : 0;
            if (status == 2 && wrong != 0)
            {
                status = 3;
            }
            registers[RescaleInfo] = 0;
            registers[RescaleInfo + 1] = (ushort)status;
            registers[RescaleErrorInfo] = wrong != 0 ? (ushort)0xFFFF : (ushort)0;
            registers[RescaleErrorInfo + 1] = (ushort)wrong;
        }

        /// <summary>
        /// The autotune mode P2-32 (1 easy, 2, 3, 52, 53 comfort, 5, 6, 55, 56 machine cycle, 0 cancel), its progress P9-34,
        /// the post tune status P9-30, the tuned position loop gain P2-00, the comfort tuning's cycles P9-20 and stiffness
        /// P9-23, and the machine cycle tuning's effort P2-31.
        /// </summary>
        public const int AutotuneMode = 960, AutotuneProgress = 962, PostTuneStatus = 966, PositionGain = 968,
            ComfortCycles = 980, ComfortStiffness = 982, MachineCycleEffort = 984;
        private DateTime autotuneStart;
        private int autotuneSteps = -1, autotuneStepCount, autotuneGainStep;

        /// <summary>
        /// A tuning mode starts its tuning: every 100 ms the drive takes a step that raises the position
        /// loop gain and the progress; at 100 % the post tune status is 2 (finished) and the mode 0 again.
        /// The easy tuning takes ten steps of 5, the comfort tuning one step of its stiffness a cycle, the
        /// machine cycle tuning ten steps of its effort. Mode 0 cancels a running tuning (status 0).
        /// </summary>
        private void Autotune()
        {
            uint mode = Long(AutotuneMode);
            bool comfort = new uint[] { 2, 3, 52, 53 }.Contains(mode), machineCycle = new uint[] { 5, 6, 55, 56 }.Contains(mode);
            autotuneSteps = mode == 1 || comfort || machineCycle ? 0 : -1;
            autotuneStepCount = comfort ? (int)Math.Max(1, Long(ComfortCycles)) : 10;
            autotuneGainStep = (int)(comfort ? Long(ComfortStiffness) : machineCycle ? Long(MachineCycleEffort) : 5);
            autotuneStart = DateTime.Now;
            registers[AutotuneProgress + 1] = 0;
            registers[PostTuneStatus + 1] = (ushort)(autotuneSteps + 1);
        }

        // The steps of the running tuning that the time elapsed since its start has brought.
        private void AdvanceAutotune()
        {
            for (; autotuneSteps >= 0 && autotuneSteps < (DateTime.Now - autotuneStart).TotalMilliseconds / 100; )
            {
                autotuneSteps++;
                registers[PositionGain + 1] = (ushort)((registers.TryGetValue(PositionGain + 1, out ushort gain) ? gain : 0) + autotuneGainStep);
                registers[AutotuneProgress + 1] = (ushort)(100 * autotuneSteps / autotuneStepCount);
                if (autotuneSteps == autotuneStepCount)
                {
                    registers[PostTuneStatus + 1] = 2;
                    registers[AutotuneMode + 1] = 0;
                    autotuneSteps = -1;
                }
            }
        }

        private uint Long(int address)
        {
            return (uint)(this[address] << 16 | this[address + 1]);
        }

        private void SetLong(int address, uint value)
        {
            registers[address] = (ushort)(value >> 16);
            registers[address + 1] = (ushort)value;
        }

        // The scope: command 0 stops it (status 0, STOPPED); a trigger mode (1 single, 2 auto) samples
        // the configured channels' registers into the capture buffer at once and leaves it READY
        // (status 3). The buffer: version, channel and point counts, four channel addresses, trigger
        // address, time base, trigger value, trigger type, delay, trigger position, mode, power-on
        // time, then the samples interleaved by point, all big-endian.
        private void RunScope()
        {
            uint command = Long(ScopeCommand);
            List<byte> buffer = new List<byte>();
            Action<long, int> put = (value, size) => buffer.AddRange(Enumerable.Range(0, size).Select(i => (byte)(value >> (8 * (size - 1 - i)))));
            if (command != 0)
            {
                int channels = (int)Math.Min(Long(ScopeChannelCount), 4);
                int points = (int)Long(ScopeBufferSize);
                put(1, 4);
                put(channels, 2);
                put(points, 2);
                for (int i = 0; i < 4; i++)
                {
                    put(Long(ScopeChannels + 2 * i), 4);
                }
                foreach (int address in new[] { ScopeTrigger, ScopeTimeBase, ScopeTriggerValue })
                {
                    put(Long(address), 4);
                }
                put(Long(ScopeTriggerType), 2);
                put(Long(ScopeTriggerDelay), 2);
                put(Long(ScopeTriggerDelay), 2);
                put(command, 2);
                put((long)(DateTime.Now - powerOn).TotalSeconds, 4);
                for (int point = 0; point < points; point++)
                {
                    for (int channel = 0; channel < channels; channel++)
                    {
                        put(this[(int)Long(ScopeChannels + 2 * channel)], 4);
                    }
                }
                capture = buffer.ToArray();
            }
            this[ScopeStatus] = 0;
            this[ScopeStatus + 1] = (ushort)(command == 0 ? 0 : 3);
        }

        private static string ObjectKey(XElement request)
        {
            return (string)request.Attribute("index") + "." + ((string)request.Attribute("subIndex") ?? "0");
        }

        private bool Answer(string invokeId, XElement response, Action<string, string> callback)
        {
            string xml = new XElement("FDT", new XAttribute(XNamespace.Xmlns + "fdt", FdtTypes), response).ToString(SaveOptions.DisableFormatting);
            log("drive: " + response.Name.LocalName);
            ThreadPool.QueueUserWorkItem(_ => callback(invokeId, xml));
            return true;
        }
    }
}
