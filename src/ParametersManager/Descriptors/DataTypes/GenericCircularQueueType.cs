using System;

namespace ParametersManager.Descriptors.DataTypes
{
	/// <summary>
	/// Base class for all circular queued types.
	/// </summary>
	public abstract class GenericCircularQueueType : DataType
	{
		#region constructor
		/// <summary>
		/// Constructor.
		/// Initializes a new instance of the <see cref="GenericCircularQueueType"/> class.
		/// </summary>
		/// <param name="myId">value.</param>
		protected GenericCircularQueueType(string myId)
			: base(myId)
		{}

		/// <summary>
		/// Constructor.
		/// Initializes a new instance of the <see cref="GenericCircularQueueType"/> class.
		/// </summary>
		/// <param name="myId">value.</param>
		/// <param name="myDefaultValue">value.</param>
		/// <param name="myRange">value.</param>
		protected GenericCircularQueueType(string myId, string myDefaultValue, string myRange)
			: base(myId, myDefaultValue, myRange)
		{}
		#endregion

		#region public method
		/// <summary>
		/// Supportses the type.
		/// </summary>
		/// <param name="targetType">Type of the target.</param>
		/// <returns></returns>
		public override bool SupportsType(IDataType targetType)
		{
			bool supportsType;
			lock (this)
			{
				// Any circular queue type supports any other, whatever its element type.
				supportsType = (typeof(GenericCircularQueueType)).IsInstanceOfType(targetType);
			}
			return supportsType;
		}
		#endregion
	}
}
