using System;
using System.Collections.Generic;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Ranges;
using Attribute = ParametersManager.Valorizations.Attributes.Attribute;

namespace ParametersManager.Descriptors.DataTypes
{
    /// <summary>
    /// This class defines the id, the default range and default value of the listOfInt32Type type.
    /// </summary>
    public class ListOfInt32TypeConstants
    {
        /// <summary>
        /// Identifier of the ListOfInt32Type Type.
        /// </summary>
        public const string _ListTypeId = "List<Int32>";

        /// <summary>
        /// Default range of ListOfInt32Type type.
        /// </summary>
        public static readonly string _ListRange = Int32TypeConstants._Range;

        /// <summary>
        /// Default range of the ListOfInt32Type type.
        /// </summary>
        public static readonly Range _ListDefaultRange = Int32TypeConstants._DefaultRange;
    }

    /// <summary>
    /// Data type that defines a list of numerical values.
    /// </summary>
    public sealed class ListOfInt32Type : GenericListType
    {
        /// <summary>
        /// Constructor of the ListOfInt32Type class
        /// </summary>
        public ListOfInt32Type()
            : base(ListOfInt32TypeConstants._ListTypeId, string.Empty, ListOfInt32TypeConstants._ListRange)
        {
        }

        /// <summary>
        /// get the range assigned to this data type.
        /// </summary>
        /// <returns>the string repsention of the range</returns>
        public override string GetRange()
        {
            // Lists share the Int32 range text, so each element is limited to the same bounds as a
            // single Int32.
            return ListOfInt32TypeConstants._ListRange;
        }

        /// <summary>
        /// get the default range of this data type.
        /// </summary>
        /// <returns>the default range of the type</returns>
        public override Range GetDefaultRange()
        {
            return ListOfInt32TypeConstants._ListDefaultRange;
        }

        /// <summary>
        /// Instantiate an attribute assiociated to this data type.
        /// </summary>
        /// <param name="attributeId">Id of the attribute to instantiate</param>
        /// <param name="asConstant">is the attribute instantiated as a constant</param>
        /// <param name="initialValue">value of the attribute</param>
        /// <returns>the corresponding instantiated attribute</returns>
        public override Attribute InstantiateAttribute(string attributeId, bool asConstant, string initialValue)
        {
            // The initial value string is parsed by the list attribute, not by ParseStringValue
            // below.
            return new ListOfInt32Attribute(this, attributeId, asConstant, initialValue);
        }

        /// <summary>
        /// Can this type instance parse the specified string.
        /// </summary>
        /// <param name="value">String to be parsed</param>
        /// <returns>True if this value can be parsed by IDataType.ParseStringValue, otherwise false</returns>
        public override bool CanParse(string value)
        {
            // This accepts list text, while ParseStringValue parses a single Int32; the two test
            // different formats.
            return (ListOfInt32Attribute._CanParse(value));
        }

        /// <summary>
        /// Create a range using two objects that are given as max and min value
        /// </summary>
        /// <param name="minValue">Minimum value</param>
        /// <param name="maxValue">Maximum value</param>
        /// <returns>The range object created using values given in parameters</returns>
        public override NumericRange CreateValueRange(object minValue, object maxValue)
        {
            // The bounds are cast to IComparable, so arguments that do not implement it throw
            // InvalidCastException.
            return new Int32Range((IComparable)minValue, (IComparable)maxValue);
        }

        /// <summary>
        /// Parse the specified string value.
        /// </summary>
        /// <param name="valueToParse">String to be parsed</param>
        /// <returns>The value parsed as an object</returns>
        public override object ParseStringValue(string valueToParse)
        {
            int result;
            bool success = Int32.TryParse(valueToParse, out result);
            // The TryParse result is not used: text that cannot be parsed returns 0, which cannot
            // be told apart from a parsed "0".
            return result;
        }
    }
}
