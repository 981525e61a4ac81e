/*
 * Holds the objects of one index in sub-index order; the index object itself stands in for
 * sub-index 0 until a real entry with sub-index 0 is added.
 */
using System.Collections.Generic;


namespace EDSParser.EDS
{
	internal class CANIndex : CANobject
	{
		private uint index;
		
		readonly SortedDictionary<uint, CANobject> subIndexes;
		
		public CANIndex(uint index) : base(index, 0)
		{
			this.index = index;
			subIndexes = new SortedDictionary<uint , CANobject>();
		}
		
		public CANobject GetCANobject(uint subIndex)
		{
			// Any other sub-index that was never added throws KeyNotFoundException.
			return subIndex == 0 && !subIndexes.ContainsKey(subIndex) ? this: subIndexes[subIndex];
		}
		
		public void AddCANobject(CANobject canObject)
		{
			// A duplicate sub-index throws ArgumentException.
			subIndexes.Add(canObject.SubIndex, canObject);
		}
		
		public SortedDictionary<uint , CANobject>.Enumerator GetEnumerator()
		{
			return subIndexes.GetEnumerator();
		}
	}
}
