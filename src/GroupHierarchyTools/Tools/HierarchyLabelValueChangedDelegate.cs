/*
 * Callback for label changes, receiving the device id, label id and new value.
 */
namespace GroupHierarchyTools.Tools
{
	public delegate void HierarchyLabelValueChangedDelegate(string deviceId, string labelId, string labelValue);
}
