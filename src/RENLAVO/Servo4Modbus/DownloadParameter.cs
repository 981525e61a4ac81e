using System;
using RENLAVO.Servo4Modbus;

namespace RENLAVO.Servo4Modbus
{
	/// <summary>
	/// Service writing one parameter to the connected device.
	/// </summary>
	[ArchitectureLayer.Architecture.Attributes.DefaultServiceAttribute(true)] 
	public class DownloadParameter : Servo4SynchronousService
	{
		/// <summary>
		/// Id of the DownloadParameter service
		/// </summary>
		public const string Servo4ModbusDownloadParameterId = "DownloadParameter";
		
		/********************************************************/
		/// <summary>
		/// Create a new instance of DownloadParameter to be executed on a device brick
		/// </summary>
		/// <param name="serviceOwner">Owner of the service link</param>
		public DownloadParameter(RENLAVO.SysDev.Architecture.DeviceBrick serviceOwner)
			: base (Servo4ModbusDownloadParameterId, serviceOwner)
		{
		}
		
		/// <summary>
		/// Execute the service.
		/// </summary>
		/// <param name="arguments">[0] : ParametersManager.Valorizations.Parameters.IParameter parameter<br/>
		///  [1] : Object value Optional // if Optional and not present, the parameter value will be used
		///  </param>
		protected override object[] DoExecute(params object[] arguments)
		{
			// Stays false when no connection id is found or the first argument is not an
			// IParameter.
			object[] result = new object[1] { false };
			
			string connectionId = m_Servo4Modbus.getConnectionId(m_deviceBrick);
			// Without a connection id nothing is written and no error is logged.
			if (!string.IsNullOrEmpty(connectionId))
			{
				// Throws if arguments is empty, because index 0 is read before any length check.
				ParametersManager.Valorizations.Parameters.IParameter parameterToDownload = arguments[0] as ParametersManager.Valorizations.Parameters.IParameter;
				object valueToWrite = null;
				// The value is optional; a null second argument is treated the same as an absent
				// one.
				if (arguments.Length >1)
				{
					valueToWrite= arguments[1];
				}
				if (parameterToDownload != null)
				{
					if (valueToWrite != null)
					{
						result[0] = m_Servo4Modbus.DownloadOneParameter(m_deviceBrick, connectionId, parameterToDownload, valueToWrite);
					}
					else
					{
						// With no explicit value, DownloadOneParameter is called without one, so
						// the parameter's own value is written.
						result[0] = m_Servo4Modbus.DownloadOneParameter(m_deviceBrick, connectionId, parameterToDownload);
					}
				}
				else
				{
					Servo4Debug.DebugOutput.WriteError("DownloadParameter : arguments[0] is null or not IParameter ");
				}
			}
			return result;
		}
	}
}
