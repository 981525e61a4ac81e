/*
 * Holds one configuration name and its files, keyed by file ID with contents as values, for the
 * ConfigurationSlot and CfgFile elements the exporter writes.
 */
using System.Collections.Generic;

namespace RENLAVO.SysDev.System
{
	public class LoaderConfigWrapper
	{
		#region Private members
		string configName = "";
		Dictionary<string, string> configFiles = new Dictionary<string, string>();
		#endregion

		#region Constructors
		public LoaderConfigWrapper()
		{
		}
		#endregion

		#region Accessors
		public string ConfigName
		{
			get { return this.configName; }
			set { this.configName = value; }
		}
		public Dictionary<string, string> ConfigFiles
		{
			get { return this.configFiles; }
			set { this.configFiles = value; }
		}
		#endregion
	}
}
