using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Xml;
using System.Globalization;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Attributes;

using ArchitectureLayer.Services;
using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Architecture;

namespace RENLAVO.SysDev.System
{
	/// <summary>
	/// Ask the device to export a data block set characterizing its topology, for table printing or clipboard copy.
	/// </summary>
	public abstract class GetTopologyTableToPrint : SynchronousService
	{
		private const string _SERVICE_ID = "SystemGetTopologyTableToPrint";
		
		///<summary>XML DocumentRoot element name of the topology table</summary>
		protected const string _XMLELEMENT_TOPOLOGYTABLE = "TopologyTable";
		///<summary>XML string that defines the same of each row of the XML topology table</summary>
		protected const string _XMLELEMENT_TOPOLOGYINFO = "TopologyInfo"; 
		///<summary>XML string that defines the name of the attribute that identifies each line of the XML topology table</summary>
		protected const string _XMLELEMENTATTRIB_ID = "id";
		///<summary>XML string that defines the name of the attribute that defines a label of each line of the XML topology table</summary>
		protected const string _XMLELEMENTATTRIB_DESC = "descriptor";
		///<summary>XML string that defines the name of the attribute that defines a value of each line of the XML topology table</summary>
		protected const string _XMLELEMENTATTRIB_VALUE = "value";
		///<summary>XML string that defines the name of the attribute that defines a background color of each line of the XML topology table</summary>
		protected const string _XMLELEMENTATTRIB_BGCOLOR = "bgcolor";
		///<summary>XML string that defines the name of the attribute that defines theDRIVE picture path at the top table</summary>
		protected const string _XMLELEMENTATTRIB_DRIVEIMG = "driveImagePath"; 
		///<summary>XML string that defines the name of the attribute that defines thetop-right brand image at the top table</summary>
		protected const string _XMLELEMENTATTRIB_BRANDIMG = "brandImagePath"; 
		
		/// <summary>
		/// The configuation property to browser which correspond to the current printed page
		/// </summary>
		protected IConfiguration		m_topologyConfig				= null ;
		/// <summary>
		/// The page title use to identified the page		
		/// </summary>
		protected string				m_title							= String.Empty ;
		/// <summary>
		/// Service owner
		/// </summary>
		private readonly IDeviceBrick serviceOwner;
				
		/// <summary>
		/// Create the Device Topology loader config service
		/// </summary>
		/// <param name="serviceOwner">The parent architecture element that owns this service</param>
		public GetTopologyTableToPrint(IDeviceBrick serviceOwner) : base(_SERVICE_ID, serviceOwner)
		{
			this.serviceOwner = serviceOwner;
		}
		
		/// <summary>
		/// to get xml data as string that defines empty xml data.
		/// </summary>
		/// <returns>a string that defines empty xml data</returns>
		private string GetXmlEmptyDataTable ()
		{
			
			StringBuilder xmlResultBuilder = new StringBuilder ();
			// Written with no XML declaration, so the result is just an empty TopologyTable
			// element.
			StringWriter strWriter = new StringWriter (xmlResultBuilder);
			XmlTextWriter xml = new XmlTextWriter (strWriter);
			xml.WriteStartElement(GetTopologyTableToPrint._XMLELEMENT_TOPOLOGYTABLE);
			xml.WriteEndElement ();
			return xmlResultBuilder.ToString ();
		}
		
		/// <summary>
		/// Provides accessor for topology descriptors.
		/// </summary>
		protected virtual IList<TopologyDescriptor> TopologyDescriptors
		{
			// Null by default, which gives a table with no rows; subclasses supply the
			// descriptors.
			get { return null; }
		}
		
		/// <summary>
		/// Provides accessor for the file path for the brand image.
		/// </summary>
		protected virtual string BrandImagePath
		{
			get { return null; }
		}
		
		/// <summary>
		/// Provides accessor for the file path for drive image.
		/// </summary>
		protected virtual string DriveImagePath
		{
			get { return null; }
		}
		
		/// <summary>
		/// to get xml data as string that defines topology element.
		/// </summary>
		/// <returns>a string that defines topology element</returns>
		protected virtual string GetXmlDataTable ()
		{
			StringBuilder strBuilder = new StringBuilder ();
			StringWriter strWriter = new StringWriter (strBuilder);
			XmlTextWriter xml = new XmlTextWriter (strWriter);
			
			string brandImg = this.BrandImagePath;
			string driveImg = this.DriveImagePath;
			IList<TopologyDescriptor> topologyDescriptors = this.TopologyDescriptors;
			uint descriptorIndex = 0;
			
			xml.WriteStartElement(GetTopologyTableToPrint._XMLELEMENT_TOPOLOGYTABLE);
			
			// Image attributes are written only when a non-empty path is given, and they must come
			// before any child element is started.
			if(driveImg!= null && driveImg.Length > 0)
			{
				xml.WriteAttributeString(GetTopologyTableToPrint._XMLELEMENTATTRIB_DRIVEIMG, kernel.GetFullAbsoluteBitmapsPath(driveImg));
			}
			
			if(brandImg != null && brandImg.Length > 0)
			{
				xml.WriteAttributeString (GetTopologyTableToPrint._XMLELEMENTATTRIB_BRANDIMG, kernel.GetFullAbsoluteBitmapsPath(brandImg));
			}
			
			if (topologyDescriptors != null) {
				foreach(TopologyDescriptor topologyDescriptor in topologyDescriptors)
				{
					xml.WriteStartElement(GetTopologyTableToPrint._XMLELEMENT_TOPOLOGYINFO);
					// Row ids are zero-based in output order, written in the invariant culture.
					xml.WriteAttributeString(GetTopologyTableToPrint._XMLELEMENTATTRIB_ID, descriptorIndex.ToString(CultureInfo.InvariantCulture));
					xml.WriteAttributeString(GetTopologyTableToPrint._XMLELEMENTATTRIB_DESC, topologyDescriptor.Label);
					xml.WriteAttributeString (GetTopologyTableToPrint._XMLELEMENTATTRIB_VALUE, topologyDescriptor.Value);
					// Label and value are always written, while the background color is optional.
					if (topologyDescriptor.BackgroundColor!=null) {
					xml.WriteAttributeString (GetTopologyTableToPrint._XMLELEMENTATTRIB_BGCOLOR, topologyDescriptor.BackgroundColor);
					}
					xml.WriteEndElement ();    // _XMLELEMENT_TOPOLOGYINFO
					descriptorIndex++;
				}
			}
			xml.WriteEndElement ();		// _XMLELEMENT_TOPOLOGYTABLE
			
			return strBuilder.ToString();
		}
		
		/// <summary>
		/// Execute the Device Topology loader config service
		/// </summary>
		/// <param name="arguments">Arg[0] (IConfiguration) = the configuration to print, Arg[1] (string) = the page title</param>
		/// <returns>an xml stream containing the device topology</returns>
		protected override object[] DoExecute(params object[] arguments)
		{
			// The empty table is the result whenever fewer than two arguments are given or the
			// configuration is null.
			string result = GetXmlEmptyDataTable();
			
			if(arguments != null && arguments.Length > 1)
			{
				// Stored in fields so that overriding properties can read the configuration and
				// title while the table is built.
				m_topologyConfig = (IConfiguration)arguments[0] ;
				m_title = (string)arguments[1] ;

				if (m_topologyConfig!=null) {
					result = GetXmlDataTable();
				}
			}
				
			// A string array typed as object[]; callers get the XML in element 0.
			return new string[] {result};
		}
	}
}
