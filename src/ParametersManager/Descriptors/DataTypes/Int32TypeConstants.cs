/*
 * Shared Int32 constants: the type name, a range string built from the int bounds, and a default
 * Range object.
 */
using System.Globalization;
using ParametersManager.Valorizations.Attributes.Ranges;

namespace ParametersManager.Descriptors.DataTypes
{
    public class Int32TypeConstants
    {
        public const string _Name = "Int32";

        /// <summary>
        /// Invariant culture keeps the text fixed, giving "+[-2147483648;2147483647]".
        /// </summary>
        public static readonly string _Range = "+[" + int.MinValue.ToString(CultureInfo.InvariantCulture)
                                               + ';' + int.MaxValue.ToString(CultureInfo.InvariantCulture) + ']';

        public static readonly Range _DefaultRange = new Range(new Int32Type());
    }
}
