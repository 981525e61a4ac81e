using System;
using System.IO;
using System.Xml;
using System.Configuration;
using System.Reflection;
using System.Globalization;

namespace ArchitectureLayer.Architecture.Shared
{
	/// <summary>
	/// Reads settings from the .config file that belongs to a given assembly, rather than from the
	/// running application's config.
	/// </summary>
	public class ConfigUtils
	{
		public static KeyValueConfigurationCollection GetAssemblySettings(string assemblyPath)
		{
			XmlDocument doc = new XmlDocument();
			// A null resolver stops the loader from fetching external DTDs or entities while it
			// parses the file.
			doc.XmlResolver = null;
			Configuration config;
			try
			{
				//get the configuration file mapping in the provided path
				config = ConfigurationManager.OpenExeConfiguration(assemblyPath);
				doc.Load(config.FilePath);
			}
			catch (ConfigurationErrorsException)
			{
				// Null means no readable config; an empty collection means the file was read but
				// had no settings.
				return null;
			}
			catch (FileNotFoundException)
			{
				return null;
			}

			//prepare returning value
			KeyValueConfigurationCollection returnValue =
				new KeyValueConfigurationCollection();
			//parse all possible sections of settings to get all keys
			string[] settingsSections = { "appSettings", "userSettings" };

			foreach (string setting in settingsSections)
			{
				// The "//" search returns the first matching section anywhere under configuration,
				// even when it is nested.
				XmlNode node = doc.SelectSingleNode("//configuration//" + setting);
				if (node != null && node.HasChildNodes)
				{
					//get the child nodes (a setting section)
					foreach (XmlNode childNode in node.ChildNodes)
					{
						//check that child has values
						if (childNode.HasChildNodes)
						{
							//get the values of the node or sub-node
							foreach (XmlNode valueNode in childNode.ChildNodes)
							{
								if (valueNode != null)
								{
									//check that valueNode is an actual setting and has correct
									//attributes
									if (string.Compare(valueNode.Name, "setting", true) == 0)
									{
										// For a setting element, the first attribute is taken as
										// the key, whatever its name, and the inner text as the
										// value.
										if (valueNode.Attributes.Count > 0)
										{
											// KeyValueConfigurationCollection.Add on a key already
											// present joins the values with a comma rather than
											// throwing.
											returnValue.Add(valueNode.Attributes[0].Value,
											valueNode.InnerText);
										}
									}
									else if (string.Compare(valueNode.Name, "add", true) == 0 &&
									valueNode.Attributes.Count > 1)
									{
										//add a key/value pair to the settings
										returnValue.Add(valueNode.Attributes[0].Value,
										valueNode.Attributes[1].Value);
									}
								}
							}
						}
					}
				}
			}

			return returnValue;
		}

		public static string GetAssemblySettingOrDefault(
			string assemblyPath,
			string assemblySettingKey,
			string assemblySettingDefaultValue)
		{
			string returnValue = assemblySettingDefaultValue;
			KeyValueConfigurationCollection settings =
				ConfigUtils.GetAssemblySettings(assemblyPath);
			if (settings != null)
			{
				KeyValueConfigurationElement kvce =
					settings[assemblySettingKey];
				if (kvce != null)
					returnValue = kvce.Value;
			}
			return returnValue;
		}

		/// <summary>
		/// Falls back to "sharedThread" when RuntimeFrame.dll is not loaded or its config does not
		/// set DTMThreadingModel.
		/// </summary>
		public static string GetDTMThreadingModel()
		{
			string returnValue = "sharedThread";

			string path = string.Empty;
			// Get the list of the assemblies.
			Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();

			foreach (Assembly assembly in assemblies)
			{
				try
				{
					// Location can throw for dynamic assemblies; the empty catch skips those and
					// keeps searching.
					if (assembly.Location.EndsWith(
						"RuntimeFrame.dll",
						true,
						CultureInfo.InvariantCulture))
					{
						path = assembly.Location;
						break;
					}
				}
				catch
				{
					//a pseudo dynamic assembly returns a NotSupportedException when try to get the Location property.
				}
			}
			if (!string.IsNullOrEmpty(path))
			{
				returnValue = 
					ConfigUtils.GetAssemblySettingOrDefault(
					path, 
					"DTMThreadingModel",
					"sharedThread");
			}
			return returnValue;
		} // Method : GetDTMThreadingModel()
	} // Class : ConfigUtils
} // Namespace
