using RENLAVO.SysDev.Architecture;

namespace RENLAVO.Servo4Modbus
{
    /// <summary>
    /// Run by the connect function once the connected mode has ended: closes the shared Modbus
    /// connection that BeforeConnectedMode opened.
    /// </summary>
    public class AfterConnectedMode : Servo4SynchronousService
    {
        public const string AFTER_CONNECTED_MODE_ID = "AfterConnectedMode";

        public AfterConnectedMode(DeviceBrick serviceOwner) :
            base(AFTER_CONNECTED_MODE_ID, serviceOwner)
        {
        }

        protected override object[] ExecuteService(object[] arguments)
        {
            return new object[] { m_Servo4Modbus.Disconnect(m_deviceBrick) };
        }
    }
}
