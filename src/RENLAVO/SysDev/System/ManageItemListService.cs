/*
 * Answers three string commands, "Get", "Read" and "Write", about a fixed list of data access
 * items, which the constructor fills with a single CommunicationProtocolId. DecodeParameters and
 * EncodeResult return their arrays unchanged, so ExecuteService works on the raw caller arguments
 * and its result goes back as is. Get describes every item as XML under FDT/DtmItemInfoList. Read
 * collects the DtmItemSelection ids from the input XML that match known items and describes only
 * those items. Write hands each DtmItem element to the item with the same id and returns the ids
 * it handled.
 */
using System.Collections.Generic;
using System.Text;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using Tools;
using Xml = Tools.Xml;
using ArchitectureLayer.Architecture.Attributes;
using System.Xml;
using System.Diagnostics;

namespace RENLAVO.SysDev.System
{
	/// <summary>
    /// Class to get the list of dtm items, write the dtm item values and read dtm items. 
	/// </summary>
	[DefaultService(true)]
	internal class ManageItemListService : InputService
	{
		#region Constants

		private const string FdtElement = "FDT";
		private const string DataItemInfoListElement = "DtmItemInfoList";
		private const string DataItemElement = "DtmItemInfo";
		private const string IdAttribute = "id";
		private const string NameAttribute = "name";
		private const string DataTypeAttribute = "dataType";
		private const string ItemTypeAttribute = "itemType";
		private const string ItemKindAttribute = "itemKind";
		private const string ItemKindElement = "ItemKind";
		private const string fdtNameSpace = "x-schema:DTMItemListSchema.xml";
		private const string _NS_FDT_PREFIX = "fdt";
		private const string _NS_FDT_DATATYPES_SCHEMA = "x-schema:FDTDataTypesSchema.xml";

		#endregion

		private SystemDeviceBrick systemDevice;
		/// <summary>
		/// The only items the three commands know. Each lookup compares Id with string.Equals, so
		/// ids must match exactly, including case.
		/// </summary>
		private List<IDataAccessItem> items = new List<IDataAccessItem>();

		public ManageItemListService(SystemDeviceBrick serviceOwner) : base("ManageItemListService", serviceOwner)
		{
			systemDevice = serviceOwner;
			items.Add(new CommunicationProtocolId());
		}

		protected override object[] DecodeParameters(object[] parameters)
		{
			// No decoding is done, so arguments[0] must already be the command string.
			return parameters;
		}

		/// <summary>
		/// Execute service to manage dtm items.
		/// </summary>
		/// <param name="arguments">
		/// arguments[0] : "Get" / "Read" / "Write", Get to get the supported items by dtm, Read to read the item, Write to write the item
		/// arguments[1] : Id and value for Write and Read, null for Get.
		/// </param>
		/// <returns></returns>
		protected override object[] ExecuteService(object[] arguments)
		{
			// The result stays null for a null or empty argument array, a null or empty or unknown
			// command, or a Read or Write call without a second argument.
			object[] result = null;
			if(arguments!=null && arguments.Length > 0)
			{
				object[] args = arguments;
				if (args != null && args.Length > 0)
				{
					string function = args[0] as string;
					if (!string.IsNullOrEmpty(function))
					{
						switch (function)
						{
							case "Read":
								if (args.Length > 1) result = this.ReadItemList(args[1] as string);
								break;
							case "Get":
								result = this.GetItemList();
								break;

							case "Write":
								if (args.Length > 1) result = this.WriteItems(args[1] as string);
								break;
						}
					}
				}
			}
			return result;

		}

		/// <summary>
		/// Write the items to the device for given dtm item values.
		/// Call the IDtmSingleInstanceDataAccess.Write to process the dtm item list with values
		/// </summary>
		/// <param name="itemsInfo">Id and Value of items</param>
		/// <returns></returns>
		private object[] WriteItems(string itemsInfo)
		{
			Trace.Write("IDtmSingleInstanceDataAccess:Write: ManageItemListService :WriteItems() started");
            
			// Unlike Get and Read, Write returns a List<string> of ids in result[0], not an XML
			// string.
			object[] result = new object[1];
			List<string> itemsWritten = new List<string>();

			XmlReader reader = Xml.Reading.CreateXmlReader(itemsInfo, true, true, true);
			while (reader.Read())
			{
				if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("DtmItem"))
				{
					// The id is read in the FDT data types namespace. A DtmItem whose id attribute
					// is unqualified or in another namespace yields null and is skipped.
					string itemId = reader.GetAttribute(IdAttribute, _NS_FDT_DATATYPES_SCHEMA);
					if (!string.IsNullOrEmpty(itemId))
					{
						foreach (IDataAccessItem item in this.items) 
						{
							Trace.Write("IDtmSingleInstanceDataAccess:Write: ManageItemListService :WriteItems() ItemId from frame/Master: "+itemId);  
							Trace.Write("IDtmSingleInstanceDataAccess:Write: ManageItemListService :WriteItems() ItemId defined by dtm in IDtmSingleInstanceDataAccess::GetItemList(): "+item.Id);
							if(!item.Id.Equals(itemId))
							{
								Trace.Write("Difference in item Id defined by dtm(in IDtmSingleInstanceDataAccess::GetItemList()) and itemId from frame/master");
							}
							if (item.Id.Equals(itemId))
							{
								// The kernel is set before SetDataItem is called, so the item can
								// use it while it applies the value.
								item.Kernel = this.kernel;
								// The item receives the reader while it is positioned on the
								// matching DtmItem element.
								item.SetDataItem(reader);
								// There is no duplicate check here, so two DtmItem elements with
								// the same id add that id twice.
								itemsWritten.Add(item.Id);
							}
						}
					}
				}
			}
			result[0] = itemsWritten;
			return result;
		}

		/// <summary>
		/// Get the dtm item list
		/// </summary>
		/// <returns>collection of dtm items</returns>
		private object[] GetItemList()
		{
			// id, name and dataType are written in the data types namespace that this pair links
			// to the fdt prefix. itemType and itemKind are written without a namespace.
			KeyValuePair<string, string> fdtNameSpaceds = new KeyValuePair<string, string>(_NS_FDT_PREFIX, _NS_FDT_DATATYPES_SCHEMA);

			StringBuilder itemsInfo = new StringBuilder();
			XmlWriter wr = Xml.Writing.CreateXmlWriter(false, true, itemsInfo);

			Xml.Writing.StartBuffer(wr, FdtElement, fdtNameSpace, fdtNameSpaceds);
			wr.WriteStartElement(DataItemInfoListElement);
			foreach (IDataAccessItem item in this.items)
			{
				wr.WriteStartElement(DataItemElement);

				wr.WriteAttributeString(IdAttribute, _NS_FDT_DATATYPES_SCHEMA, item.Id);
				wr.WriteAttributeString(NameAttribute, _NS_FDT_DATATYPES_SCHEMA, item.Name);
				wr.WriteAttributeString(DataTypeAttribute, _NS_FDT_DATATYPES_SCHEMA, item.DataType);
				wr.WriteAttributeString(ItemTypeAttribute, item.ItemType);
				// Each DtmItemInfo holds one ItemKind child element that carries the itemKind
				// attribute.
				wr.WriteStartElement(ItemKindElement);
				wr.WriteAttributeString(ItemKindAttribute, item.ItemKind);
				wr.WriteEndElement();

				wr.WriteEndElement();
			}
			// Closes DtmItemInfoList; CloseBuffer then ends the FDT root element and the buffer.
			wr.WriteEndElement();
			Xml.Writing.CloseBuffer(wr);

			return new object[] { itemsInfo.ToString() };
		}

		/// <summary>
		/// Read the dtm items for given item Ids.
		/// </summary>
		/// <param name="selectedItemIds">Collection of item Ids to read</param>
		/// <returns></returns>
		private object[] ReadItemList(string itemsSelectedInfo)
		{
			Trace.Write("IDtmSingleInstanceDataAccess:Read: ManageItemListService :ReadItems() started");
			
            object[] result = new object[1];
            List<string> itemsRead = new List<string>();

            XmlReader reader = Xml.Reading.CreateXmlReader(itemsSelectedInfo, true, true, true);
            while (reader.Read())
            {
                // Only DtmItemSelection elements are considered; all other nodes are passed over.
                if (reader.NodeType == XmlNodeType.Element && reader.Name.Equals("DtmItemSelection"))
                {
                    string itemId = reader.GetAttribute(IdAttribute, _NS_FDT_DATATYPES_SCHEMA);
                    if (!string.IsNullOrEmpty(itemId))
                    {
                        foreach (IDataAccessItem item in this.items)
                        {
                            // The Contains check keeps each id once. For selections A, A, C with
                            // known items A and B, itemsRead becomes [A].
                            if (item.Id.Equals(itemId) && !itemsRead.Contains(itemId))
                            {
                                itemsRead.Add(itemId);
                            }
                        }
                    }
                }
            }
            // The XML lists the items in the order of this.items, not in the order of the
            // selection. If no id matched, the result is an empty DtmItemInfoList.
            result = GetSelectedItemList(itemsRead);
			return result;
		}

		/// <summary>
		/// Get the dtm item list with given following item ids.
		/// </summary>
		/// <param name="dataItemIds">dtm item ids</param>
		/// <returns>Dtm items for given ids</returns>
		private object[] GetSelectedItemList(List<string> dataItemIds)
		{
			KeyValuePair<string, string> fdtNameSpaceds = new KeyValuePair<string, string>(_NS_FDT_PREFIX, _NS_FDT_DATATYPES_SCHEMA);

			StringBuilder itemsInfo = new StringBuilder();
			XmlWriter wr = Xml.Writing.CreateXmlWriter(false, true, itemsInfo);

			Xml.Writing.StartBuffer(wr, FdtElement, fdtNameSpace, fdtNameSpaceds);
			wr.WriteStartElement(DataItemInfoListElement);
			// This writes the same element layout as GetItemList, filtered to the requested ids.
			foreach (IDataAccessItem item in this.items)
			{
				if (dataItemIds.Contains(item.Id))
				{
					wr.WriteStartElement(DataItemElement);

					wr.WriteAttributeString(IdAttribute, _NS_FDT_DATATYPES_SCHEMA, item.Id);
					wr.WriteAttributeString(NameAttribute, _NS_FDT_DATATYPES_SCHEMA, item.Name);
					wr.WriteAttributeString(DataTypeAttribute, _NS_FDT_DATATYPES_SCHEMA, item.DataType);
					wr.WriteAttributeString(ItemTypeAttribute, item.ItemType);
					wr.WriteStartElement(ItemKindElement);
					wr.WriteAttributeString(ItemKindAttribute, item.ItemKind);
					wr.WriteEndElement();

					wr.WriteEndElement();
				}
			}
			wr.WriteEndElement();
			Xml.Writing.CloseBuffer(wr);

			return new object[] { itemsInfo.ToString() };
		}

		/// <summary>
		/// The result of ExecuteService is returned without changes, so a null result stays null.
		/// </summary>
		protected override object[] EncodeResult(object[] parameters)
		{
			return parameters;
		}
	}
}
