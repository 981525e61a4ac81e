/*
 * Runs one UMAS upload request for the owning device through its protocols manager and returns the
 * raw reply. DoExecute resolves the connection id, reads the five request fields from the
 * arguments, fetches connection info for the log message, and refuses to send while the protocols
 * manager reports a timeout. Every early exit returns a single false.
 */
using System;
using ArchitectureLayer.Architecture.Attributes;
using RENLAVO.Servo4Modbus;
using RENLAVO.SysDev.Architecture;
using Servo4Debug;

namespace RENLAVO.Servo4Modbus
{
    [DefaultService(true)]
    public class UmasUploadBegin : Servo4SynchronousService
    {
        public const string SERVO3_MODBUS_UMAS_UPLOAD = "UmasUploadBegin";

        public UmasUploadBegin(DeviceBrick serviceOwner)
            : base(SERVO3_MODBUS_UMAS_UPLOAD, serviceOwner)
        {
            DebugOutput.WriteDebug("UmasUpload " + m_deviceBrick.FullId);
        }

        protected override object[] DoExecute(params object[] arguments)
        {
            object[] structure = { false };
            DebugOutput.WriteDebug("UmasUploadBegin:DoExecute()");

            String connectionId = m_Servo4Modbus.getConnectionId(m_deviceBrick);
            if (!String.IsNullOrEmpty(connectionId))
            {
                byte subFnNumber;
                byte groupNum;
                byte dataNum;
                byte start;
                ushort size;

                if (arguments != null)
                {

                    // Each argument is unboxed to its exact type, so arguments must hold byte,
                    // byte, byte, byte and ushort in that order; a boxed int here throws
                    // InvalidCastException.
                    subFnNumber = (byte)arguments[0];
                    groupNum = (byte)arguments[1];
                    dataNum = (byte)arguments[2];
                    start = (byte)arguments[3];
                    size = (ushort)arguments[4];
                }
                else
                {
                    return structure;
                }


                // retrieve some debug from protocol manager
                object[] connectionInfo;
                try
                {
                    connectionInfo = m_deviceBrick.ProtocolsManager.GetUserConnectionInfoAsObjects();
                }
                catch (Exception e)
                {
                    DebugOutput.WriteException(e);
                    return structure;
                }

                if (m_deviceBrick.ProtocolsManager.IsInTimeout())
                {
                    DebugOutput.WriteDebug("UmasUpload not executed as ProtocolsManager.IsInTimeout");
                    return structure;
                }

                // The connection id and the five request fields are passed together with a leading
                // zero, two fixed bytes and the int 1000, which are the same on every call.
                object[] r_output = m_deviceBrick.ProtocolsManager.ExecuteCommunicationService("UmasUpload",
                    new object[] { connectionId, (ushort)0, (byte)0x53, (byte)0x45, subFnNumber, groupNum, dataNum, start, size, 1000 });

                string msg = String.Format("read : #{0} UMAS-File({1}.{2}.{3}.{4})", connectionInfo[0],subFnNumber,groupNum,dataNum,start);
                // Success needs at least two elements with a byte array second; the whole reply
                // then replaces structure, so callers find the data at index 1. Otherwise the
                // error goes to IdentifyErrors and the single false is returned.
                if (r_output != null && r_output.Length > 1 && (r_output[1] is byte[]))
                {
                    structure = r_output;

                    string str = String.Format(msg + " {0} Bytes", ((byte[])r_output[1]).Length);
                    DebugOutput.WriteDebug(str);
                }
                else
                {
                    string str = msg + " failed: ";
                    m_Servo4Modbus.IdentifyErrors(m_deviceBrick, connectionId, str, String.Empty);

                }
            } // if( !String.IsNullOrEmpty( connectionId ) ) 

            return structure;
        } // DoExecute( ... )
    } // class
} // namespace
