using System;

using ArchitectureLayer.Architecture;

namespace DeviceView.CommandPanel.Commands.Generic.InterfaceComponent
	{
    #region CommandValueUnsignedShortIntegerInterfaceComponentDefault
    /// <summary>
	/// Interface component for UInt16 commands.
    /// </summary>
    public class CommandValueUnsignedShortIntegerInterfaceComponentDefault : CommandValueInterfaceComponentBase<UInt16>
		{
        #region constructors
        /// <summary>
        /// Create a CommandValueUnsignedShortIntegerInterfaceComponentDefault instance.
        /// </summary>
        /// <param name="kernel">The application kernel to which the interface component is bound.</param>
        public CommandValueUnsignedShortIntegerInterfaceComponentDefault(IKernel kernel)
            : base(kernel)
		{
		}
		#endregion constructors

		#region public functions
        /// <summary>
        /// Chec if two values are equal.
        /// </summary>
        /// <param name="value1">The first value to compare.</param>
        /// <param name="value2">The second value for comparison.</param>
        /// <returns><b>True</b> if the values are equals. <b>False</b> otherwise.</returns>
		 public override Boolean ValuesAreEquals (
					UInt16 value1,
					UInt16 value2
					)
			{
			// Plain numeric comparison; UInt16 has no tolerance or special values to consider,
			// unlike floating-point value types.
			return value1 == value2;
			}
		/// <summary>
		/// Check if the first value is greater than the second one.
		/// </summary>
		/// <param name="value1">The first value to compare.</param>
		/// <param name="value2">The second value for comparison.</param>
		/// <returns><b>True</b> if value1 is greater than value2. <b>False</b> otherwise.</returns>
		public override Boolean ValueIsGreater(
						UInt16 value1,
						UInt16 value2
						)
				{ 
				// Strict comparison, so equal values are neither greater nor lower; with
				// ValuesAreEquals exactly one of the three holds for any pair.
				return value1 > value2;
				}

		/// <summary>
		/// Check if the first value is lower than the second one.
		/// </summary>
		/// <param name="value1">The first value to compare.</param>
		/// <param name="value2">The second value for comparison.</param>
		/// <returns><b>True</b> if value1 is lower than value2. <b>False</b> otherwise.</returns>
		public override Boolean ValueIsLower(
						UInt16 value1,
						UInt16 value2
						)
				{ 
				// Unsigned comparison: 0 is the lowest possible value, so ValueIsLower(x, 0) is
				// always false.
				return value1 < value2;
				}
        #endregion public functions
        }
    // Class CommandValueUnsignedShortIntegerInterfaceComponentDefault
	#endregion CommandValueUnsignedShortIntegerInterfaceComponentDefault
	}
