using System;
using System.Collections.Generic;
using System.Globalization;
using ParametersManager.Valorizations.Attributes;
using Attribute = ParametersManager.Valorizations.Attributes.Attribute;

namespace ParametersManager.Descriptors.DataTypes
{
	/// <summary>
	/// Constants for <see cref="CircularQueueOfPairDoubleType"/>.
	/// </summary>
	public class CircularQueueOfPairDoubleTypeConstants
	{
		public const string _CircularQueueTypeId = "CircularQueue<PairDouble>";
		public static readonly string _CircularQueueRange;

		static CircularQueueOfPairDoubleTypeConstants()
		{
			// The text is built once with the invariant culture. The "E" format gives bounds such
			// as -1.797693E+308.
			_CircularQueueRange = "CircularQueue of PairDouble : [" +
				string.Format(CultureInfo.InvariantCulture, "{0:E}", double.MinValue) +
				";" +
				string.Format(CultureInfo.InvariantCulture, "{0:E}", double.MaxValue) +
				"]";
		}
	}

	/// <summary>
	/// Queue of Point2DDoubleType.
	/// </summary>
	sealed public class CircularQueueOfPairDoubleType : GenericCircularQueueType
	{
		public const string _Name = CircularQueueOfPairDoubleTypeConstants._CircularQueueTypeId;

		#region constructor
		/// <summary>
		/// Constructor.
		/// Initializes a new instance of the <see cref="CircularQueueOfPairDoubleType"/> class.
		/// </summary>
		public CircularQueueOfPairDoubleType()
			: base(CircularQueueOfPairDoubleTypeConstants._CircularQueueTypeId, string.Empty, CircularQueueOfPairDoubleTypeConstants._CircularQueueRange)
		{ }
		#endregion

		#region public method
		/// <summary>
		/// Gets the range.
		/// </summary>
		/// <returns></returns>
		public override string GetRange()
		{
			// The constant is always returned, whatever range was passed to the base.
			return CircularQueueOfPairDoubleTypeConstants._CircularQueueRange;
		}

		/// <summary>
		/// Instantiates the attribute.
		/// </summary>
		/// <param name="attributeId">The attribute id.</param>
		/// <param name="asConstant">if set to <c>true</c> [as constant].</param>
		/// <param name="initialValue">The initial value.</param>
		/// <returns></returns>
		public override Attribute InstantiateAttribute(string attributeId, bool asConstant, string initialValue)
		{
			return new CircularQueueOfPairDoubleAttribute(this, attributeId, asConstant, initialValue);
		}

		/// <summary>
		/// Determines whether this instance can parse the specified value.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <returns>
		/// 	<c>true</c> if this instance can parse the specified value; otherwise, <c>false</c>.
		/// </returns>
		public override bool CanParse(string value)
		{
			// Parsing is delegated to the attribute's static check, so both use the same rule.
			return CircularQueueOfPairDoubleAttribute._CanParse(value);
		}
		#endregion
	}
}
