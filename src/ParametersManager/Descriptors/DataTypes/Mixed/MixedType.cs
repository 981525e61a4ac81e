using System;
using System.Xml;
using ParametersManager.Descriptors.DataTypes.Enums;
using ParametersManager.Valorizations.Attributes;
using Attribute = ParametersManager.Valorizations.Attributes.Attribute;

namespace ParametersManager.Descriptors.DataTypes.Mixed
{
	/// <summary>Represents a mixed numeric/enum datatype, for flag registers for example.</summary>
	public abstract class MixedType<BaseType> : AbstractMixedType where BaseType : IComparable
	{
		#region Celegate
		public delegate void OnDisplayedValueChanged(string code);
		public event OnDisplayedValueChanged DisplayedValueChanged;
		#endregion
		#region attributes
		private readonly EnumType<BaseType> enumDataType;
		private readonly DataType numericDataType;
		private string range;
		#endregion

		#region constructors
		/// <summary>Constructor.</summary>
		/// <remarks>This means : the datatype id is not exposed outside, it's useful for self has component name</remarks>
		protected MixedType(string myId, DataType internalNumericDataType, EnumType<BaseType> internalEnumDataType)
			: base(myId)
		{
			this.numericDataType = internalNumericDataType;
			this.enumDataType = internalEnumDataType;
			// The enum type's event is relayed through this type's own DisplayedValueChanged. The
			// enum type keeps a reference to this instance through the handler.
			enumDataType.DisplayedValueChanged += new EnumType<BaseType>.OnDisplayedValueChanged(enumDataType_DisplayedValueChanged);
		}
		#endregion

        /// <summary>
        /// Gets the range.
        /// </summary>
        /// <returns></returns>
        public override string GetRange()
        {
            string internal_range;
            lock (this)
            {
                internal_range = this.range;
            }
            return internal_range;
        }

        private void enumDataType_DisplayedValueChanged(string code)
        {
            // With no subscribers the relay does nothing.
            if (DisplayedValueChanged != null)
            {
                DisplayedValueChanged(code);
            }
        }
        
        public DataType NumericDataType
		{
			get { return this.numericDataType; }
		}
		public EnumType<BaseType> EnumDataType
		{
			get { return this.enumDataType; }
		}

		/// <summary>Initializes from the specified node.</summary>
		/// <param name="dataTypeElement">The data type element.</param>
		public override void Initialize(XmlElement dataTypeElement)
		{
			// The enum part is initialized from the XML first, so its range is ready before the
			// two are joined.
			enumDataType.Initialize(dataTypeElement);
			string tmpRange = numericDataType.GetRange();
			// The range is the numeric range text followed directly by the enum range text, with
			// no separator.
			tmpRange = tmpRange + enumDataType.GetRange();
			this.range = tmpRange;
			// A missing defaultValue attribute yields an empty string from GetAttribute.
			this.SetDefaultValue(dataTypeElement.GetAttribute("defaultValue"));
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
			// Enum codes are tried before numbers, so text valid as both is treated as an enum
			// code.
			bool ret = enumDataType.CanParse(value);
			if (!ret)
			{
				ret = numericDataType.CanParse(value);
			}
			return ret;
		}

		/// <summary>
		/// Parses the string value.
		/// </summary>
		/// <param name="valueToParse">The value to parse.</param>
		/// <returns></returns>
		public override object ParseStringValue(string valueToParse)
		{
			object obj = null;
			if (enumDataType.CanParse(valueToParse))
			{
				// Enum values come back as the original string and numbers as the numeric object.
				// Text matching neither gives null.
				obj = valueToParse;
			}
			else if (numericDataType.CanParse(valueToParse))
			{
				Attribute attribute = numericDataType.InstantiateAttribute("temp", true, valueToParse);
				obj = attribute.AsObject();
			}
			return obj;
		}

		/// <summary>
		/// Gets the inner attribute.
		/// </summary>
		/// <param name="attributeId">The attribute id.</param>
		/// <returns></returns>
		public override IAttribute GetInnerAttribute(string attributeId)
		{
			return enumDataType.GetInnerAttribute(attributeId);
		}

        public override IDataType GetInternalType()
        {
            return numericDataType;
        }
	}
}
