/*
 * Orders SerializationConverterInformation entries by their FromVersion, so a list sorted with
 * this comparer runs from the lowest version to the highest.
 */
using System;
using System.Collections.Generic;

namespace ArchitectureLayer.Architecture.Serialization
{
	class SerializationConverterInformationComparer :
		IComparer<SerializationConverterInformation>
	{
		#region IComparer<SerializationConverterInformation> Members

		public int Compare(
			SerializationConverterInformation x,
			SerializationConverterInformation y)
		{
			// Negative when x has the lower FromVersion, zero when both are equal, positive
			// otherwise.
			return x.FromVersion.CompareTo(y.FromVersion);
		}

		#endregion
	}
}
