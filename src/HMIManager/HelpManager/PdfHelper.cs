using System;

namespace HMIManager.HelpManager
{
	public sealed class PdfHelper
	{
		#region Field

		private NDde.Client.DdeClient ddeClient;

		#endregion

		#region Constructor

		public PdfHelper()
		{
			string application, topic;

			GetApplicationId(out application, out topic);

			// The default is used only when neither registry value was found; if just one was
			// found, that pair is passed as it stands.
			if (string.IsNullOrEmpty(application) && string.IsNullOrEmpty(topic))
			{
				ddeClient = new NDde.Client.DdeClient("Acroview", "Control");
			}
			else
			{
				ddeClient = new NDde.Client.DdeClient(application, topic);
			}
		}

		#endregion

		#region Private Methods

		private void GetApplicationId(out string application, out string topic)
		{
			application = string.Empty;
			topic = string.Empty;

			try
			{
				object applicationReg = Microsoft.Win32.Registry.GetValue(
					@"HKEY_CLASSES_ROOT\acrobat\shell\open\ddeexec\application", "", null);
				object topicReg = Microsoft.Win32.Registry.GetValue(
					@"HKEY_CLASSES_ROOT\acrobat\shell\open\ddeexec\topic", "", null);

				// HKEY_CLASSES_ROOT is tried first; the machine-wide classes key is tried only if
				// both values are missing there.
				if (applicationReg == null && topicReg == null)
				{
					applicationReg = Microsoft.Win32.Registry.GetValue(
						@"HKEY_LOCAL_MACHINE\SOFTWARE\Classes\acrobat\shell\open\ddeexec\application", "", null);
					topicReg = Microsoft.Win32.Registry.GetValue(
						@"HKEY_LOCAL_MACHINE\SOFTWARE\Classes\acrobat\shell\open\ddeexec\topic", "", null);
				}

				// Adobe changes AcroviewR16 ˆ AcroviewR19 instead of Acroview from V10.*, so we need to change application logic for this case
				// we also need to check Adobe version is supported or not to send message successfully, if Adobe version is not supported then it sends directly AcroviewR and in next message Adobe gives "Not a valid DDE format"
				int adobeVersionNumber;
				string adobeVersion = GetAdobeInstalledVersion();
				// An unparsable or empty version leaves 0, which keeps the registry application
				// name.
				int.TryParse(adobeVersion, out adobeVersionNumber);

				// Non-short-circuit & evaluates both sides; both values must be present to change
				// the defaults.
				if (applicationReg != null & topicReg != null)
				{
					// From version 10 the service name carries the version, e.g. version 19 gives
					// "AcroviewR19".
					application = adobeVersionNumber >= 10 ? "AcroviewR" + adobeVersionNumber : applicationReg.ToString();
					topic = topicReg.ToString();
				}
			}
				// Version is not installed.
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Get latest version of adobe
		/// </summary>
		/// <returns>Latest version of adobe software, if version not found then returns empty string</returns>
		private string GetAdobeInstalledVersion()
		{
			string adobeVersion = string.Empty;
			try
			{
				Microsoft.Win32.RegistryKey acrobatReader = null;

				// KEY_WOW64_32KEY is not supported only with x64
				string localMachine = CommonTools.Application.ApplicationInformation.Is64Bit() ? @"SOFTWARE\Wow6432Node" : @"SOFTWARE\";

				var softwareLocalKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(localMachine);
				var adobeKey = softwareLocalKey.OpenSubKey("Adobe");

				if (adobeKey != null)
				{
					acrobatReader = adobeKey.OpenSubKey("Acrobat Reader");
				}

				if (acrobatReader != null)
				{
					var acrobatSubKeys = acrobatReader.GetSubKeyNames();

					// The last subkey in enumeration order wins, not necessarily the highest
					// version.
					foreach (var version in acrobatSubKeys)
					{
						// some older pdf versions does not proper subversion, e.g V10.0.0 ˆ V10 it's service only to identify Adobe software version
						if ("DC".Equals(version))
						{
							var acrobatIconPath = Microsoft.Win32.Registry.GetValue(@"HKEY_CLASSES_ROOT\acrobat\DefaultIcon\", "", null);
							if (acrobatIconPath != null)
							{
								var versionInfo = System.Diagnostics.FileVersionInfo.GetVersionInfo(acrobatIconPath.ToString());
								adobeVersion = versionInfo.FileMajorPart.ToString();
							}
						}
						else
						{
							// Takes the major part before the first dot, e.g. "11.0" gives "11"; a
							// name without a dot throws and leaves the version empty.
							adobeVersion = version.Substring(0, version.IndexOf('.'));
						}
					}
				}
			}
			catch (Exception)
			{
			}

			return adobeVersion;
		}

		#endregion

		#region Public Methods

		public bool Connect()
		{
			bool connected = false;
			bool requestReader = false;
			bool readerInvoked = false; // Here to avoid infinite loop in case of Adobe Reader opening problem.
			// One retry after starting the reader; a second failure ends the loop through
			// readerInvoked.
			while (!connected || requestReader)
			{
				try
				{
					ddeClient.Connect();
					connected = true;
					requestReader = false;
				}
				catch (NDde.DdeException)
				{
					if (!readerInvoked)
					{
						try
						{
							var startInfo = new System.Diagnostics.Process();
							startInfo.StartInfo.FileName = "AcroRd32.exe";

							startInfo.Start();
							// Waiting for input idle gives the reader time to register its DDE
							// service before the reconnect.
							startInfo.WaitForInputIdle();
						}
						catch (System.ComponentModel.Win32Exception ex)
						{
							throw ex;
						}
						requestReader = true;
						readerInvoked = true;
					}
					else
					{
						break;
					}
				}
			}

			return ddeClient.IsConnected;
		}

		public bool OpenDocument(string fileName)
		{
			try
			{
				if (!ddeClient.IsConnected)
					Connect();

				if (ddeClient.IsConnected)
				{
					// Backslashes are doubled so the path survives inside the quoted DDE string;
					// each command waits up to 50000 ms.
					ddeClient.Execute(string.Format("[DocOpen(\"{0}\")]", fileName.Replace("\\", "\\\\")), 50000);
				}
			}
			catch (NDde.DdeException)
			{
				return false;
			}
			// Returns false when no connection was made and nothing was sent.
			return ddeClient.IsConnected;
		}

		public bool OpenNamedDest(string fileName, string namedDest)
		{
			try
			{
				if (!ddeClient.IsConnected)
					Connect();

				if (ddeClient.IsConnected)
				{
					// The document is opened first so the following jump command targets an open
					// file.
					ddeClient.Execute(string.Format("[DocOpen(\"{0}\")]", fileName.Replace("\\", "\\\\")), 50000);
					var command = string.Format("[DocGoToNameDest(\"{0}\",\"{1}\")]", fileName.Replace("\\", "\\\\"), namedDest);
					ddeClient.Execute(command, 50000);
				}
			}
			catch (NDde.DdeException)
			{
				return false;
			}
			return ddeClient.IsConnected;
		}

		public bool OpenPageNo(string fileName, string pageNo)
		{
			try
			{
				if (!ddeClient.IsConnected)
					Connect();

				if (ddeClient.IsConnected)
				{
					ddeClient.Execute(string.Format("[DocOpen(\"{0}\")]", fileName.Replace("\\", "\\\\")), 50000);
					var command = string.Format("[DocGoTo(\"{0}\",\"{1}\")]", fileName.Replace("\\", "\\\\"), pageNo);
					ddeClient.Execute(command, 50000);
				}
			}
			catch (NDde.DdeException)
			{
				return false;
			}
			return ddeClient.IsConnected;
		}

		#endregion
	}
}
