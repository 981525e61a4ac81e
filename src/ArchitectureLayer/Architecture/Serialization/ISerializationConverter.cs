using System.Xml;

namespace ArchitectureLayer.Architecture.Serialization
{
	/// <summary>
	/// Converts saved data from one version to the next.
	/// </summary>
	public interface ISerializationConverter
	{
		void Convert(XmlElement from, XmlElement to);
	}
}
