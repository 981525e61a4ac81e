/*
 * Runs a looping service whose wait time follows an attribute on the device with id "System",
 * which a subclass names through WaitTimeParameterPath. BeforeRun finds that attribute, subscribes
 * to its changes and applies its current value at once. AfterRun detaches the handler again. Each
 * value is read through its string form, which must parse as an integer.
 */
using System;

namespace RENLAVO.Servo4Modbus
{
	/// <summary>
	/// Base class for the looping services whose wait time is read from a parameter of the system device.
	/// </summary>
	public abstract class Servo4AsynchronousServiceLoop : ArchitectureLayer.Services.AsynchronousServiceLoop
	{
		readonly RENLAVO.SysDev.Architecture.IDeviceBrick m_deviceBrick;
		public abstract string WaitTimeParameterPath {get;}
		
		ParametersManager.Valorizations.Attributes.IAttribute waitTimeAttribute = null;

		protected Servo4Modbus m_Servo4Modbus = new Servo4Modbus();

		public Servo4AsynchronousServiceLoop(string serviceId, RENLAVO.SysDev.Architecture.IDeviceBrick serviceOwner)
			: base(serviceId, serviceOwner)
		{
			m_deviceBrick = serviceOwner;
		}
		
		public override object[] AfterRun(bool interupted, params object[] arguments)
		{
			// The field stays null when BeforeRun found no System device or no attribute at the
			// path, and then there is no handler to detach.
			if (waitTimeAttribute != null) {
				waitTimeAttribute.ValueChanged -= waitTimeAttribute_ValueChanged;
			}
			return new object[] { true };
		}
		
		public override bool BeforeRun(params object[] arguments)
		{
			RENLAVO.SysDev.Architecture.DeviceBrick device = Servo4utils.ServoUtils.GetDevice(kernel, "System");
			if (device != null) {
				waitTimeAttribute = device.ParametersManager.GetAttribute(WaitTimeParameterPath);
				if (waitTimeAttribute != null) {
					waitTimeAttribute.ValueChanged += waitTimeAttribute_ValueChanged;
					// Applying the current value right away means the loop starts with the
					// configured wait time rather than waiting for the first change.
					waitTimeAttribute_ValueChanged(this, waitTimeAttribute);
				}
			} 
			return true;
		}
		
		void waitTimeAttribute_ValueChanged(object sender, ParametersManager.Valorizations.Attributes.IAttribute attribute)
		{
			Servo4Debug.DebugOutput.WriteDebug(String.Format("Changing waitTime for {0} to {1}", this.id, attribute.AsString()));
			this.ChangeWaitTime(Convert.ToInt32(attribute.AsString()));
		}
	}
}
