using RENLAVO.SysDev.Architecture;

namespace RENLAVO.Servo4Modbus
{
    /// <summary>
    /// Run by the connect function before the connected mode: opens the Modbus connection that the
    /// drive's services of the connected mode share (its id is kept in the connection database).
    /// </summary>
    public class BeforeConnectedMode : Servo4SynchronousService
    {
        public const string BEFORE_CONNECTED_MODE_ID = "BeforeConnectedMode";

        public BeforeConnectedMode(DeviceBrick serviceOwner) :
            base(BEFORE_CONNECTED_MODE_ID, serviceOwner)
        {
        }

        protected override object[] ExecuteService(object[] arguments)
        {
            return new object[] { !string.IsNullOrEmpty(m_Servo4Modbus.Connect(m_deviceBrick)) };
        }
    }
}
