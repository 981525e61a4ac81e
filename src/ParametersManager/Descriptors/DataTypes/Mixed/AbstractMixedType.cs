/*
 * Abstract base for data types that join a numeric type and an enum type; it adds constructors and
 * two abstract accessors for the inner parts.
 */
using ParametersManager.Descriptors.DataTypes.Enums;

namespace ParametersManager.Descriptors.DataTypes.Mixed
{
	public abstract class AbstractMixedType : DataType, IDataTypeChildAccess, IEnumDerivedType
	{
		#region constructors

		/// <summary>Constructor.</summary>
		/// <param name="myId">Id of the type.</param>
		public AbstractMixedType(string myId)
			: base(myId) { }

		public AbstractMixedType(string myId, string myDefaultValue, string myRange)
			: base(myId, myDefaultValue, myRange) { }
		#endregion

		public abstract ParametersManager.Valorizations.Attributes.IAttribute GetInnerAttribute(string attributeId);

        /// <summary>
        /// MixedType implements this by returning its numeric part, while GetInnerAttribute goes to
        /// its enum part.
        /// </summary>
        public abstract IDataType GetInternalType();
	}
}
