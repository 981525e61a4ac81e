namespace ParametersManager.Descriptors.DataTypes
{
    using System;
    using System.Globalization;

    using ParametersManager.Valorizations.Attributes;
    using ParametersManager.Valorizations.Attributes.Ranges;

    using Tools;

    using Attribute = ParametersManager.Valorizations.Attributes.Attribute;

    /// <summary>
    /// Defines constants for circular queue of double type.
    /// </summary>
    public class CircularQueueOfDoubleTypeConstants
    {
        /// <summary>
        /// CircularQueue of Double type id.
        /// </summary>
        public const String _CircularQueueTypeId = "CircularQueue<Double>";

        /// <summary>
        /// Circular queue of double type range.
        /// </summary>
        public static readonly String _CircularQueueRange = "List of Double : [" + String.Format(CultureInfo.InvariantCulture, "{0:E}", Double.MinValue) + ";" + String.Format(CultureInfo.InvariantCulture, "{0:E}", Double.MaxValue) + "]";
    }

    /// <summary>
    /// Definition of the circular queue of double type.
    /// </summary>
    public sealed class CircularQueueOfDoubleType : GenericCircularQueueType
    {
        public const String _Name = CircularQueueOfDoubleTypeConstants._CircularQueueTypeId;

        /// <summary>
        /// Initializes a new instance of the CircularQueueOfDoubleType class.
        /// </summary>
        public CircularQueueOfDoubleType()
            : base(CircularQueueOfDoubleTypeConstants._CircularQueueTypeId, String.Empty, CircularQueueOfDoubleTypeConstants._CircularQueueRange)
        {
        }

        /// <summary>
        /// Gets the range of the type.
        /// </summary>
        /// <returns>The range of the type.</returns>
        public override string GetRange()
        {
            // Returns the same range string that was passed to the base constructor, so both
            // report one value.
            return CircularQueueOfDoubleTypeConstants._CircularQueueRange;
        }

        /// <summary>
        /// Instantiates an attribute for this type.
        /// </summary>
        /// <param name="attributeId">Id of attribute to intantiate.</param>
        /// <param name="asConstant">True if the attribute is to be instancitaed as constant, false otherwise.</param>
        /// <param name="initialValue">The initial value of the attribute.</param>
        /// <returns>The instantiated attribute.</returns>
        public override Attribute InstantiateAttribute(String attributeId, Boolean asConstant, String initialValue)
        {
            // The attribute keeps a reference to this type instance and receives the initial value
            // as given; parsing is left to the attribute.
            return new CircularQueueOfDoubleAttribute(this, attributeId, asConstant, initialValue);
        }

        /// <summary>
        /// Verify if this type can parse a string value.
        /// </summary>
        /// <param name="value">The string to test.</param>
        /// <returns>True if the string can be parse, false otherwise.</returns>
        public override Boolean CanParse(String value)
        {
            // Delegates to the attribute's static parser, so the type and its attributes accept
            // exactly the same strings.
            return CircularQueueOfDoubleAttribute._CanParse(value);
        }
    }
}
