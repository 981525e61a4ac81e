/*
 * Filter made of a link id, an attribute id and a value, set only by the constructor. Two
 * instances are equal when all three strings match with ==. GetHashCode mixes the same three
 * strings, so equal instances hash alike in dictionaries and sets.
 */
namespace ExtGUILibrary.Panels.TreeViewScreenPanelSettings
{
	public sealed class FilterSetting
	{
		public FilterSetting(string linkId, string filterAttributeId, string filterValue)
		{
			LinkId = linkId;
			FilterAttributeId = filterAttributeId;
			FilterValue = filterValue;
		}

		public string FilterAttributeId { get; private set; }

		public string FilterValue { get; private set; }

		public string LinkId { get; private set; }

		public override bool Equals(object obj)
		{
			return ((obj != null) && (obj is FilterSetting)
					&& (((FilterSetting)obj).LinkId == LinkId)
					&& (((FilterSetting)obj).FilterAttributeId == FilterAttributeId)
					&& (((FilterSetting)obj).FilterValue == FilterValue));
		}

		public override int GetHashCode()
		{
			unchecked
			{
				// A null string contributes 0 instead of throwing.
				int hash = (LinkId != null) ? LinkId.GetHashCode() : 0;
				// Multiplying by 397 before each XOR makes field order matter; unchecked lets
				// overflow wrap silently.
				hash = (hash * 397) ^ ((FilterAttributeId != null) ? FilterAttributeId.GetHashCode() : 0);
				hash = (hash * 397) ^ ((FilterValue != null) ? FilterValue.GetHashCode() : 0);
				return hash;
			}
		}
	}
}
