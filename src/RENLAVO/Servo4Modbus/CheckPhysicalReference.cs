/*
 * Checks that the model reference reported by the connected drive fits the architecture named in
 * the kernel's domain id. It connects through the shared Modbus helper, reads the model name, and
 * matches it against architecture-specific substrings. On a mismatch it raises a blocking error,
 * then disconnects. The result is a one-element array holding the match flag.
 */
using RENLAVO.SysDev.Architecture;

namespace RENLAVO.Servo4Modbus
{
    [ArchitectureLayer.Architecture.Attributes.DefaultServiceAttribute(true)]
    public class CheckPhysicalReference : Servo4SynchronousService
    {
        public const string Servo4ModbusCheckPysicalReferenceId = "CheckPhysicalReference";

        public CheckPhysicalReference(DeviceBrick serviceOwner) :
            base(Servo4ModbusCheckPysicalReferenceId, serviceOwner)
        {
        }

        protected override object[] ExecuteService(object[] arguments)
        {
            var matches = false;

            // check physical match
            var result = m_Servo4Modbus.Connect(m_deviceBrick);
            // An empty or null connection result means no connection: the match stays false, no
            // error is raised and no disconnect is attempted.
            if (!string.IsNullOrEmpty(result))
            {
                var architecture = kernel.DomainId;
                var referenceName = m_Servo4Modbus.GetModelName();

                // A domain containing "Lexium28E" also contains "Lexium28", so the first clause
                // excludes it to keep plain Lexium28 domains to LXM28A references. A "Lexium28E-S"
                // domain also contains "Lexium28E", so it accepts both LXM28E and LXM28S
                // references.
                matches = !string.IsNullOrEmpty(referenceName) &&
                          (architecture.Contains("Lexium28") && !architecture.Contains("Lexium28E") && referenceName.Contains("LXM28A") ||
                           architecture.Contains("Lexium28E") && referenceName.Contains("LXM28E") ||
                           architecture.Contains("Lexium26") && referenceName.Contains("LXM26") ||
                           architecture.Contains("Lexium28E-S") && referenceName.Contains("LXM28S") ||   
                           architecture.Contains("Lexium28E") && referenceName.Contains("LXM28S"));
                if (!matches)
                {
                    var error = string.Format("Reference [{0}] is not supported.", referenceName);
                    kernel.ServicesManager.NotifyError(ArchitectureLayer.Services.ErrorLevel.BLOCKINGERROR, error);
                }

                // The disconnect runs only inside the connected branch, after the model name has
                // been read.
                m_Servo4Modbus.Disconnect(m_deviceBrick);
            }

            return new object[]{matches};
        }
    }
}
