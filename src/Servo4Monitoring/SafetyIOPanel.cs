/*
 * Hosts one child functional panel, fetched with GetPanel("SafetyIODrivePanel") and docked to
 * fill. Setting UI_OWNER_ID_NAME_PROPERTY locates the drive device brick, registers two
 * linked-data links for the synchronized state and the supported protocols, and loads the child.
 * SHOW_DYNAMIC_PANEL is forwarded to the loaded child. A TOPOLOGY_UPDATE of "UnloadDrive" releases
 * the child and blocks any later reload. Loading and unloading always run on the UI thread.
 */
using GUILibraryInterfaces.FunctionalPanel;
using RENLAVO.SysDev.Architecture;
using System;
using System.Windows.Forms;

namespace Servo4Monitoring
{
	public partial class SafetyIOPanel : FunctionalPanel
	{
		#region Private Properties
		/// <summary>
		/// SYNCHRONIZED_STATE serves both as the link key registered with Linker and as the
		/// objectId matched in NotificationLinkedDataHasChanged.
		/// </summary>
		private const string SHOW_DYNAMIC_PROPERTY = "SHOW_DYNAMIC_PANEL";
		private const string SYNCHRONIZED_STATE = "SYNCHRONIZEDSTATE";
		private const string SUPPORTED_PROTOCOLS_STATE = "SUPPORTEDPROTOCOLSSTATE";
		private const string TOPOLOGY_UPDATE_FUNCTIONAL_PROPERTY = "TOPOLOGY_UPDATE";
		private const string TOPOLOGY_UPDATE_UNLOAD_DRIVE = "UnloadDrive";

		/// <summary>
		/// The child that has been built and shown; it is compared by reference so the same panel
		/// is not built twice.
		/// </summary>
		private FunctionalPanel currentPanel;
		/// <summary>
		/// The last non-empty working physical protocol read while the synchronized state was 1.
		/// </summary>
		private string _previousConnectionWorkingPhysicalProtocol = string.Empty;
		/// <summary>
		/// Once true, LoadDrivePanel returns immediately; nothing in this class sets it back to
		/// false.
		/// </summary>
		private bool driveWillBeUnloaded;
		private FunctionalPanel safetyIODrivePanel;
		private DeviceBrick _driveDeviceBrick;
		#endregion

		#region Constructor & Destroyer
		public SafetyIOPanel()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Does the necessary operations to unplug anything related to the panel'slayout before deletion
		/// </summary>
		public override void DestroyLayout()
		{
			// The links are unregistered first, so no notifications arrive while the child is
			// being torn down.
			UnRegisterSynchronizedAttribute();
			UnRegisterSupportedProtocolsAttribute();
			UnloadDrivePanel();

			currentPanel = null;
			safetyIODrivePanel = null;
			currentPanel = null;

			base.DestroyLayout();
		}
		#endregion
		
		#region Public Methods
		/// <inheritdoc/>
		public override void NotificationLinkedDataHasChanged(object objectId, object newValue)
		{
			// Only the synchronized-state link is handled here. Convert.ToInt16 turns null into 0,
			// and any value other than 1 is ignored.
			if (objectId.ToString().Equals(SYNCHRONIZED_STATE))
			{
				var currentDriveConnectionState = Convert.ToInt16(newValue);
				if (currentDriveConnectionState == 1)
				{
					var currentConnectionWorkingPhysicalProtocol = _driveDeviceBrick.protocolsManager.GetWorkingPhysicalProtocol();
					// An empty protocol keeps the previously recorded value instead of overwriting
					// it.
					if (string.IsNullOrEmpty(currentConnectionWorkingPhysicalProtocol))
					{
						return;
					}
					_previousConnectionWorkingPhysicalProtocol = _driveDeviceBrick.protocolsManager.GetWorkingPhysicalProtocol();
				}
			}
		}
		/// <summary>
		/// This method is invoked when a functional property is set by the base layers
		/// </summary>
		/// <param name="propertyName">Name of the property</param>
		/// <param name="propertyValue">Value assigned to the property</param>
		public override void SetPropertyValue(string propertyName, object propertyValue)
		{
			// The base runs for every property, including ones not handled below.
			base.SetPropertyValue(propertyName, propertyValue);
			switch (propertyName)
			{
				// The order matters: the device brick and the links are set up before the child
				// panel is loaded.
				case "UI_OWNER_ID_NAME_PROPERTY":
					SetDeviceBrick();
					RegisterSynchronizedAttribute();
					RegisterSupportedProtocolsAttribute();
					LoadDrivePanel();
					break;
				case SHOW_DYNAMIC_PROPERTY:
					if (currentPanel != null)
					{
						currentPanel.SetPropertyValue(SHOW_DYNAMIC_PROPERTY, propertyValue);
					}
					break;
				case string s when s.Equals(TOPOLOGY_UPDATE_FUNCTIONAL_PROPERTY):
					var topologyUpdateFunctionalPropertyValue = propertyValue as string;
					// The as-cast makes non-string values null, so they never match "UnloadDrive".
					if (topologyUpdateFunctionalPropertyValue == TOPOLOGY_UPDATE_UNLOAD_DRIVE)
					{
						UnloadSafetyDrivePanel();
					}
					break;
				default:
					return;
			}
		}
		#endregion 

		#region Private Methods

		void UnRegisterSynchronizedAttribute()
		{
			if (Linker != null)
			{
				Linker.UnRegisterLink(SYNCHRONIZED_STATE);
			}
		}
		void RegisterSynchronizedAttribute()
		{
			// Without both kernel and Linker, nothing is registered, and no synchronized
			// notifications will follow.
			if (kernel != null && Linker != null)
			{
				var syncElement =
						kernel.DomainId +
						"#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel|MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#Synchronized|ATB#value";

				Linker.RegisterLink(SYNCHRONIZED_STATE, syncElement);
			}
		}
		void UnRegisterSupportedProtocolsAttribute()
		{
			if (Linker != null)
			{
				Linker.UnRegisterLink(SUPPORTED_PROTOCOLS_STATE);
			}
		}
		void RegisterSupportedProtocolsAttribute()
		{
			if (kernel != null && Linker != null)
			{
				var syncElement =
						kernel.DomainId +
						"#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel|MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#SupportedProtocols";

				Linker.RegisterLink(SUPPORTED_PROTOCOLS_STATE, syncElement);
			}
		}
		void SetDeviceBrick()
		{
			// The brick is cached once found; if no brick has DeviceId "DEV#Drive", the field
			// stays null and the search runs again on the next call.
			if (_driveDeviceBrick != null) return;
			if (kernel == null) return;
			var deviceBricks = kernel.ElementsProvider.GetElements<DeviceBrick>();
			foreach (var deviceBrick in deviceBricks)
			{
				if (deviceBrick.DeviceId == "DEV#Drive")
				{
					_driveDeviceBrick = deviceBrick;
					break;
				}
			}
		}
		void UnloadSafetyDrivePanel()
		{
			// The flag is set before the release, so a LoadDrivePanel still queued through
			// BeginInvoke returns without reloading.
			driveWillBeUnloaded = true;
			ReleaseDrivePanel();
		}


		void LoadDrivePanel()
		{
			if (InvokeRequired)
			{
				BeginInvoke(new MethodInvoker(LoadDrivePanel));
				return;
			}

			if (driveWillBeUnloaded) return;

			// The child is fetched lazily; after a release nulls the field, driveWillBeUnloaded
			// blocks a refetch.
			if (safetyIODrivePanel == null)
			{
				safetyIODrivePanel = GetPanel("SafetyIODrivePanel") as FunctionalPanel;
			}

			// The reference check makes repeated calls, such as the owner property being set
			// again, skip rebuilding an already current child.
			if (safetyIODrivePanel != null && !ReferenceEquals(safetyIODrivePanel, currentPanel))
			{
				if (!Controls.Contains(safetyIODrivePanel))
				{
					Controls.Add(safetyIODrivePanel);
					safetyIODrivePanel.Dock = DockStyle.Fill;
				}

				// After building, the child receives the stored SHOW_DYNAMIC_PANEL value so its
				// state matches this panel's.
				safetyIODrivePanel.BuildLayout(string.Empty);
				safetyIODrivePanel.SetPropertyValue(SHOW_DYNAMIC_PROPERTY, GetPropertyValue(SHOW_DYNAMIC_PROPERTY));

				currentPanel = safetyIODrivePanel;
			}
		}
		void ReleaseDrivePanel()
		{
			if (InvokeRequired)
			{
				BeginInvoke(new MethodInvoker(ReleaseDrivePanel));
				return;
			}

			UnloadDrivePanel();
			// The field is cleared only after UnloadDrivePanel has run on the UI thread, so the
			// teardown still sees the sub-panel.
			safetyIODrivePanel = null;
		}
		void UnloadDrivePanel()
		{
			if (InvokeRequired)
			{
				BeginInvoke(new MethodInvoker(UnloadDrivePanel));
				return;
			}

			if (safetyIODrivePanel != null)
			{
				// Dynamic display is switched off before DestroyLayout. This method leaves
				// safetyIODrivePanel set; only ReleaseDrivePanel clears it.
				safetyIODrivePanel.SetPropertyValue(SHOW_DYNAMIC_PROPERTY, false);
				safetyIODrivePanel.DestroyLayout();
				if (Controls.Contains(safetyIODrivePanel))
					Controls.Remove(safetyIODrivePanel);
				if (ReferenceEquals(currentPanel, safetyIODrivePanel))
				{
					currentPanel = null;
				}
			}
		}
		#endregion
	}
}
