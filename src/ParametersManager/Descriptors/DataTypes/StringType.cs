using System;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Ranges;
using Attribute = ParametersManager.Valorizations.Attributes.Attribute;

namespace ParametersManager.Descriptors.DataTypes
{
	#region Class StringTypeConstants

	public class StringTypeConstants
	{
		public const String _Name = "String";
		/// <summary>
		/// The range "+{.*}" allows any text.
		/// </summary>
		public const String _Range = "+{.*}";

		/// <summary>
		/// Creates a StringType inside a static initializer, so the shared default range exists
		/// before any instance is used.
		/// </summary>
		public static readonly Range _DefaultRange = new Range(new StringType());
    }

	#endregion

	#region Class StringType

	/// <summary>
    /// Full complete class description see dotnet help/html/15323fea-2fd8-4ea8-9a52-a3f1a889f211.htm
	/// </summary>
    public sealed class StringType : DataType
    {
        #region Constructors - destructor

        /// <summary>
        /// Constructeur
        /// </summary>
        public StringType()
            : base(StringTypeConstants._Name, String.Empty, StringTypeConstants._Range)
        {
        }

        #endregion

        #region Property
        public override String GetRange() { return StringTypeConstants._Range; }
		public override Range GetDefaultRange() { return StringTypeConstants._DefaultRange; }
		#endregion

        #region IDataType implementation
        /// <summary>
        /// Fonction d'instanciation
        /// </summary>
        /// <param name="attributeId"></param>
        /// <param name="asConstant"></param>
        /// <param name="initialValue"></param>
        /// <returns></returns>
        public override Attribute InstantiateAttribute(String attributeId, Boolean asConstant, String initialValue)
        {
            return new StringAttribute(this, attributeId, asConstant, initialValue);
        }
		/// <summary>
		/// Specifies if the value can be parsed
		/// </summary>
		/// <param name="value">Attribute value</param>
		/// <returns>True if the value is correct otherwise false</returns>
		public override Boolean CanParse(String value)
		{
			// Every input is accepted, null included, because a string needs no conversion.
			return true;
		}
		/// <summary>
		/// Parse a string value and return a value ready to use by a sttribute
		/// </summary>
		/// <param name="valueToParse">Value to convert</param>
		/// <returns>Converted value</returns>
		public override Object ParseStringValue(String valueToParse)
		{
			// Returns the input unchanged, so null or empty text reaches the attribute as given.
			return valueToParse;
		}
        #endregion

    }
	#endregion
}
