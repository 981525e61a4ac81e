using System;

namespace ArchitectureLayer.Architecture.Constants
{
	/// <summary>
	/// Class used to contains all the numeric constant values of the application.
	/// </summary>
	class Numerics
	{
		/// <summary>
		/// Equals zero.
		/// </summary>
		public const int _LENGTH_ZERO = 0;
		/// <summary>
		/// Index returned when the seeked value has not been found.
		/// </summary>
		public const int _INDEX_NOTFOUND = -1;
		/// <summary>
		/// Equal to zero.
		/// </summary>
		public const int _FIRST_ELEMENT = 0;
		/// <summary>
		/// Equal to the inititial number of elements of a list.
		/// </summary>
		public const int _NO_ELEMENTS = 0;
		/// <summary>
		/// The value of a list containing at least one element.
		/// </summary>
		public const int _AT_LEAST_ONE_ELEMENT = 1;
		/// <summary>
		/// The value a comparison returns for equality, as with string.Compare.
		/// </summary>
		public const int _EQUALS_RESULT = 0;
	}
}
