using System;
using RENLAVO.SysDev.Architecture;

namespace RENLAVO.Servo4Modbus
{
	/// <summary>
	/// Base class for the synchronous Modbus services of a device: gives them the device, the
	/// system device above it, a Modbus helper and the progress bar of the status bar.
	/// </summary>
	public abstract class Servo4SynchronousService : ArchitectureLayer.Services.SynchronousService, global::Servo4Modbus.IProgressNotifier
	{
		const string PROGRESS_BAR_ATTRIBUTE_PATH = "MDL#Environment|CFG#DTMStatusBar|PRM#ProgressAction_Area|ATB#progressBar.Value";

		protected readonly DeviceBrick m_deviceBrick;

		protected Servo4Modbus m_Servo4Modbus = new Servo4Modbus();

		protected Servo4SynchronousService(string serviceId, DeviceBrick serviceOwner)
			: base(serviceId, serviceOwner)
		{
			m_deviceBrick = serviceOwner;
		}

		/// <summary>
		/// The device owning the service.
		/// </summary>
		protected DeviceBrick device
		{
			get { return m_deviceBrick; }
		}

		/// <summary>
		/// The system device: the top of the device tree holding the owner.
		/// </summary>
		protected DeviceBrick systemDevice
		{
			get
			{
				IDeviceBrick top = m_deviceBrick;
				while (top != null && top.ParentDevice != null)
				{
					top = top.ParentDevice;
				}
				return top as DeviceBrick;
			}
		}

		protected override object[] DoExecute(params object[] arguments)
		{
			return ExecuteService(arguments);
		}

		/// <summary>
		/// The work of a service that does not override DoExecute.
		/// </summary>
		protected virtual object[] ExecuteService(object[] arguments)
		{
			return new object[] { false };
		}

		/// <summary>
		/// Shows the part done (current of total) on the progress bar of the status bar.
		/// </summary>
		public void NotifyProgress(string title, long total, long current)
		{
			SetProgressBar(title, total > 0 ? Math.Min(100, current * 100 / total) : 0);
		}

		/// <summary>
		/// Empties the progress bar of the status bar.
		/// </summary>
		public void ResetProgressBar()
		{
			SetProgressBar(string.Empty, 0);
		}

		/// <summary>
		/// Fills the progress bar of the status bar up to percent.
		/// </summary>
		public void SetProgressBar(string progressTitle, long percent)
		{
			if (!string.IsNullOrEmpty(progressTitle))
			{
				Servo4Debug.DebugOutput.WriteDebug(progressTitle + " " + percent + "%");
			}
			DeviceBrick system = systemDevice;
			ParametersManager.Valorizations.Attributes.IAttribute progress =
				system != null ? system.ExtraDataParametersManager.GetAttribute(PROGRESS_BAR_ATTRIBUTE_PATH) : null;
			if (progress != null)
			{
				progress.ChangeFrom(this, (int)percent);
			}
		}
	}
}
