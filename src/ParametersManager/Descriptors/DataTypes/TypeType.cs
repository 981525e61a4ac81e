/*
 * Describes a data type whose values name other data types: an initial value must be the key of a
 * factory in the assigned DataTypeFactoriesManager. The manager has to be set through the property
 * before InstantiateAttribute or CanParse is called, and each method and accessor locks on the
 * instance.
 */
using System;

using ParametersManager.Valorizations.Attributes;

namespace ParametersManager.Descriptors.DataTypes
{
	internal sealed class TypeType : DataType
	{
		#region private fields

		private DataTypeFactoriesManager dataTypeFactoriesManager;
		private string                   range;
		#endregion

		#region public constructors

		/// <summary>
		/// Leaves range null, so GetRange returns null for types built this way.
		/// </summary>
		public TypeType(string myId)
			: base(myId)
		{ }

		public TypeType(string myId, string myDefaultValue, string myRange)
			: base(myId, myDefaultValue, myRange)
		{
			range = myRange;
		}
		#endregion

		public override string GetRange()
		{
			lock (this)
			{
				return range;
			}
		}

		public DataTypeFactoriesManager DataTypeFactoriesManager
		{
			get
			{
				lock (this)
				{
					return dataTypeFactoriesManager;
				}
			}

			set
			{
				lock (this)
				{
					dataTypeFactoriesManager = value;
				}
			}
		}

		/// <summary>
		/// Looks up the factory keyed by initialValue, asks it for a data type with the argument
		/// "Type", and stores that as the new attribute's embedded type.
		/// </summary>
		public override ParametersManager.Valorizations.Attributes.Attribute InstantiateAttribute(String attributeId, Boolean asConstant, String initialValue)
		{
			lock (this)
			{
				// Create the Type attribute:
				TypeAttribute attribute = new TypeAttribute(this, attributeId, asConstant, initialValue);
				// Instantiate the embedded data type:
				IDataType embeddedDataType = dataTypeFactoriesManager[initialValue].InstantiateDataType("Type");
				// Affect the initial value:
				attribute.EmbeddedType = embeddedDataType;
				return attribute;
			}
		}
		#region public class methods:

		#region parse:

		public override bool CanParse(string value)
		{
			lock (this)
			{
				return dataTypeFactoriesManager.HasFactory(value);
			}
		}
		#endregion

		#endregion
	}
}
