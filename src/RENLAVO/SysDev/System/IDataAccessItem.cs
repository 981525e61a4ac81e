using System.Xml;

namespace RENLAVO.SysDev.System
{
	/// <summary>
	/// A dtm item that the frame reads and writes through the single instance data access
	/// </summary>
	public interface IDataAccessItem
	{
		string Id { get; }

		string Name { get; }

		string DataType { get; }

		string ItemType { get; }

		string ItemKind { get; }

		ArchitectureLayer.Architecture.IKernel Kernel { set; }

		void SetDataItem(XmlReader dataItemReader);

		void GetDataItem(XmlWriter writer);
	}
}
