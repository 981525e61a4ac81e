namespace ParametersManager.Descriptors.DataTypes
{
    using System;

    using ParametersManager.Valorizations.Attributes;
    using ParametersManager.Valorizations.Attributes.Ranges;

    using Tools;

    using Attribute = ParametersManager.Valorizations.Attributes.Attribute;

    /// <summary>
    /// Defines different constants related to the Boolean type.
    /// </summary>
    public class BooleanTypeConstants
    {
        /// <summary>
        /// The name of the Boolean type.
        /// </summary>
        public static readonly String _Name = "Boolean";

        /// <summary>
        /// The range of the Boolean type.
        /// </summary>
        public static readonly String _BooleanRange = "+{" + Boolean.TrueString + "§" + Boolean.FalseString + "}";

        /// <summary>
        /// The default range of the Boolean type.
        /// </summary>
        public static readonly Range _DefaultRange = new Range(new BooleanType());
    }

    /// <summary>
    /// Definition of the Boolean type.
    /// </summary>
    public sealed class BooleanType : DataType
    {
        /// <summary>
        /// Constructor of the BooleanType class.
        /// </summary>
        public BooleanType() : base(BooleanTypeConstants._Name, Boolean.FalseString, BooleanTypeConstants._BooleanRange)
        {
        }

        /// <summary>
        /// Gets the range of the type.
        /// </summary>
        /// <returns>The range of the type.</returns>
        public override String GetRange()
        {
            // Range text lists True and False between "+{" and "}", separated by "§", the same
            // list markers used by list attributes.
            return BooleanTypeConstants._BooleanRange;
        }

        /// <summary>
        /// Gives the default range of the type.
        /// </summary>
        /// <returns>The default range of the type.</returns>
        public override Range GetDefaultRange()
        {
            // Always returns the single shared Range, so callers must not change it.
            return BooleanTypeConstants._DefaultRange;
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
            lock (this)
            {
                return new BooleanAttribute(this, attributeId, asConstant, initialValue);
            }
        }

        /// <summary>
        /// Verify if this type can parse a string value.
        /// </summary>
        /// <param name="value">The string to test.</param>
        /// <returns>True if the string can be parse, false otherwise.</returns>
        public override Boolean CanParse(String value)
        {
            Boolean result;
            // Boolean.TryParse accepts "True" or "False" in any letter case, with surrounding
            // white space allowed.
            Boolean canParse = Boolean.TryParse(value, out result);

            if (!canParse)
            {
                ulong iResult;
                // Unsigned integers are also accepted as booleans, for example "0" or "42"; a
                // negative number such as "-1" is rejected.
                canParse = ulong.TryParse(value, out iResult);
            }

            return canParse;
        }

        /// <summary>
        /// Parse the string into object of corresponding data type.
        /// </summary>
        /// <param name="valueToParse">String value to parse.</param>
        /// <returns>The parsed object.</returns>
        public override object ParseStringValue(string valueToParse)
        {
            Boolean result;
            // When both parses fail, result stays false, so text that cannot be parsed silently
            // becomes false instead of raising an error.
            Boolean enumParsed = Boolean.TryParse(valueToParse, out result);

            if (!enumParsed)
            {
                ulong iResult;
                enumParsed = ulong.TryParse(valueToParse, out iResult);

                if (enumParsed)
                {
                    // Any nonzero unsigned integer means true: "0" gives false, while "1" and "7"
                    // give true.
                    result = iResult != 0;
                    enumParsed = true;
                }
            }

            return result;
        }
    }
}
