using System.Collections.Generic;
using System.Text;
using System.Xml;
using ParametersManager.Valorizations.Groups;
using RENLAVO.SysDev.Architecture;

namespace RENLAVO.SysDev.SystemTools
{
  /// <summary>
  /// Builds the group hierarchy xml of a device ("DeviceGroupHierarchy" holding nested "Group"
  /// nodes, then the hierarchies of the sub devices), as the group hierarchy readers read it.
  /// </summary>
  public class GroupHierarchyBuilderTools
  {
    #region Constantes

    private const string _DeviceXmlNodeName = "DeviceGroupHierarchy";

    private const string _GroupXmlNodeName = "Group";

    private const string _LabelXmlAttributeName = "label";

    private const string _SelectedXmlAttributeName = "selected";

    private const string _DeviceIdXmlAttributeName = "deviceId";

    private const string _GroupIdXmlAttributeName = "groupId";

    private const string _VersionXmlAttributeName = "version";

    private const string _CurrentXmlVersion = "1.0.0.0";

    private const int _HierarchyStringDefaultLength = 4096;

    #endregion Constantes

    #region Sous-Classes Tools

    /// <summary>
    /// Data ids of the device node
    /// </summary>
    public enum GroupHierarchyDeviceDataId
    {
      Label,
      SelectionState
    }

    /// <summary>
    /// Data ids of a group node
    /// </summary>
    public enum GroupHierarchyGroupDataId
    {
      Label,
      SelectionState
    }

    /// <summary>
    /// Provides the groups and the data of one device to the builder
    /// </summary>
    public abstract class GroupHierarchyBuilderDataProviderBase
    {
      private readonly IDeviceBrick device;

      private readonly List<IGroup> rootGroups = new List<IGroup>();

      private readonly Dictionary<GroupHierarchyDeviceDataId, string> deviceData = new Dictionary<GroupHierarchyDeviceDataId, string>();

      protected GroupHierarchyBuilderDataProviderBase(IDeviceBrick myDevice)
      {
        device = myDevice;
      }

      /// <summary>
      /// The device whose groups are provided
      /// </summary>
      public IDeviceBrick Device
      {
        get { return device; }
      }

      /// <summary>
      /// The root groups of the hierarchy
      /// </summary>
      public IList<IGroup> RootGroups
      {
        get { return rootGroups; }
      }

      /// <summary>
      /// Sets a data of the device node
      /// </summary>
      public void SetData(GroupHierarchyDeviceDataId deviceDataId, string data)
      {
        deviceData[deviceDataId] = data;
      }

      /// <summary>
      /// Gets a data of the device node, null if it is not set
      /// </summary>
      public string GetData(GroupHierarchyDeviceDataId deviceDataId)
      {
        string data;
        deviceData.TryGetValue(deviceDataId, out data);
        return data;
      }

      /// <summary>
      /// Clears the data of the device node
      /// </summary>
      public void ClearData()
      {
        deviceData.Clear();
      }

      /// <summary>
      /// Gets the group hierarchy of a (sub) device
      /// </summary>
      public abstract string GetGroupHierarchy(IDeviceBrick device);

      /// <summary>
      /// Gets a data of a group node
      /// </summary>
      public abstract string GetData(IGroup group, GroupHierarchyGroupDataId groupDataId);
    }

    #endregion Sous-Classes Tools

    #region Variables Membres

    private readonly IDeviceBrick device;

    #endregion Variables Membres

    #region Constructeurs Destructeurs

    public GroupHierarchyBuilderTools(IDeviceBrick myDevice)
    {
      device = myDevice;
    }

    #endregion Constructeurs Destructeurs

    #region Methodes Publiques

    /// <summary>
    /// Builds the group hierarchy of the device: its root groups, then the hierarchies of its sub devices
    /// </summary>
    public string BuildDeviceGroupHierarchy(GroupHierarchyBuilderDataProviderBase dataProvider)
    {
      StringBuilder hierarchyBuilder = new StringBuilder(_HierarchyStringDefaultLength);
      XmlWriterSettings xmlWriterSettings = new XmlWriterSettings();
      xmlWriterSettings.OmitXmlDeclaration = true;
      xmlWriterSettings.ConformanceLevel = ConformanceLevel.Fragment;
      XmlWriter hierarchyWriter = XmlWriter.Create(hierarchyBuilder, xmlWriterSettings);

      WriteDeviceGroupHierarchyRootNodeStart(dataProvider, hierarchyWriter);
      foreach (IGroup rootGroup in dataProvider.RootGroups)
      {
        WriteGroupNode(dataProvider, hierarchyWriter, rootGroup);
      }
      foreach (IDeviceBrick subDevice in device.SubDevices.Values)
      {
        string subDeviceHierarchy = dataProvider.GetGroupHierarchy(subDevice);
        if (!string.IsNullOrEmpty(subDeviceHierarchy))
        {
          hierarchyWriter.WriteRaw(subDeviceHierarchy);
        }
      }
      WriteDeviceGroupHierarchyRootNodeEnd(dataProvider, hierarchyWriter);

      hierarchyWriter.Flush();
      hierarchyWriter.Close();
      return hierarchyBuilder.ToString();
    }

    /// <summary>
    /// Writes the start of the device node
    /// </summary>
    public void WriteDeviceGroupHierarchyRootNodeStart(GroupHierarchyBuilderDataProviderBase dataProvider, XmlWriter hierarchyWriter)
    {
      hierarchyWriter.WriteStartElement(_DeviceXmlNodeName);
      hierarchyWriter.WriteAttributeString(_LabelXmlAttributeName, dataProvider.GetData(GroupHierarchyDeviceDataId.Label) ?? string.Empty);
      hierarchyWriter.WriteAttributeString(_SelectedXmlAttributeName, dataProvider.GetData(GroupHierarchyDeviceDataId.SelectionState) ?? bool.FalseString.ToLower());
      hierarchyWriter.WriteAttributeString(_DeviceIdXmlAttributeName, device.FullId);
      hierarchyWriter.WriteAttributeString(_VersionXmlAttributeName, _CurrentXmlVersion);
    }

    /// <summary>
    /// Writes the end of the device node
    /// </summary>
    public void WriteDeviceGroupHierarchyRootNodeEnd(GroupHierarchyBuilderDataProviderBase dataProvider, XmlWriter hierarchyWriter)
    {
      hierarchyWriter.WriteEndElement();
    }

    #endregion Methodes Publiques

    #region Methodes Privees

    private static void WriteGroupNode(GroupHierarchyBuilderDataProviderBase dataProvider, XmlWriter hierarchyWriter, IGroup group)
    {
      hierarchyWriter.WriteStartElement(_GroupXmlNodeName);
      hierarchyWriter.WriteAttributeString(_LabelXmlAttributeName, dataProvider.GetData(group, GroupHierarchyGroupDataId.Label) ?? string.Empty);
      hierarchyWriter.WriteAttributeString(_SelectedXmlAttributeName, dataProvider.GetData(group, GroupHierarchyGroupDataId.SelectionState) ?? bool.FalseString.ToLower());
      hierarchyWriter.WriteAttributeString(_GroupIdXmlAttributeName, group.Id);
      foreach (IGroup subGroup in group.GetSubgroups())
      {
        WriteGroupNode(dataProvider, hierarchyWriter, subGroup);
      }
      hierarchyWriter.WriteEndElement();
    }

    #endregion Methodes Privees
  }
}
