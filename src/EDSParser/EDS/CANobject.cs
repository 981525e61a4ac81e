/*
 * Stores an object's index and sub-index with the process channel ids it is linked to, kept in
 * insertion order and free of duplicates.
 */
using System.Collections.Generic;


namespace EDSParser.EDS
{
	internal class CANobject : AttributesOwner
	{
		private uint index;
		private uint subIndex;
		private List<string> includedInChannels;
		public CANobject(uint index, uint subIndex)
		{
			this.index = index;
			this.subIndex = subIndex;
			this.includedInChannels = new List<string>();
		}
		
		public uint Index {
			get { return index; }
		}
		
		public uint SubIndex {
			get { return subIndex; }
		}
		
		public void AddLinkedProcessChannel(string processChannelId)
		{
			if(! includedInChannels.Contains(processChannelId))
			{
				includedInChannels.Add(processChannelId);
			}
		}
		
		public List<string> GetLinkedProcessChannels()
		{
			// The live list is returned, not a copy.
			return includedInChannels;
		}
	}
}
