/*
 * Reads the root element of a device hierarchy XML document. The base reader is built with this
 * element name and a shared context, and its ReadRoot runs first. The root's version attribute is
 * then parsed into the context's ModelVersion and passed to the CheckVersion hook. Last, the
 * deviceId attribute is stored for subclasses to read through DeviceId.
 */
using System;

namespace GroupHierarchyTools.Tools
{
	public class DeviceHierarchyXmlReaderBase<HierarchyXmlReaderContextType>
		:	HierarchyXmlReaderBase<HierarchyXmlReaderContextType>
		where HierarchyXmlReaderContextType 
			:	HierarchyXmlReaderContextBase

	{
		#region const
		public const string _NodeName = "DeviceGroupHierarchy";
		public const string _NodeVersionAttributeName = "version";
		public const string _DeviceIdAttributeName = "deviceId";
		#endregion
		public const string _ValidVersionNumber = "1.0.0.0";
		//error messages
		private const string _ErrorMsgVersionValidityError = "{0}-{1} : This printable datas model version is not managed : \"{2}\".";



		#region private members
		/// <summary>
		/// Stays null until ReadRoot has run.
		/// </summary>
		private string deviceId;
		#endregion
		//==============================================
		#region public constructor
		public DeviceHierarchyXmlReaderBase(HierarchyXmlReaderContextType myContext)
			:	base(_NodeName, myContext)
		{
		}
		#endregion



		//==============================================
		#region protected properties
		protected string DeviceId
		{
			get
			{
				return deviceId;
			}
		}
		#endregion



		//==============================================
		#region protected methods
		protected override void ReadRoot()
		{
			// read node header
			base.ReadRoot();

			Version fileVersion = new Version(this.GetAttributeValue(_NodeVersionAttributeName));
			if (this.Context.ModelVersion == null)
			{
				this.Context.ModelVersion = fileVersion;
			}

			// Whatever the null check did, ModelVersion ends up holding this file's version.
			this.Context.ModelVersion = new Version(this.GetAttributeValue(_NodeVersionAttributeName));

			// check file version
			this.CheckVersion(this.Context.ModelVersion);
			
			// read device id
			this.deviceId = this.GetAttributeValue(_DeviceIdAttributeName);
		}
		#endregion
		/// <summary>
		/// The default accepts any version. An override can reject one, for example by comparing it
		/// with _ValidVersionNumber.
		/// </summary>
		protected virtual void CheckVersion(Version xmlVersion)
		{
		}
	}
}
