/*
 * Base for enum-like data types that wrap an internal data type, held in a protected field that
 * subclasses assign. Subclasses resolve inner attributes by Id and map a possible value back to
 * its code.
 */
using ParametersManager.Valorizations.Attributes;

namespace ParametersManager.Descriptors.DataTypes.Enums
{
    public abstract class AbstractEnumType : DataType, IDataTypeChildAccess, IEnumDerivedType
    {
        /// <summary>
        /// Remains null until a subclass sets it, so GetInternalType may return null.
        /// </summary>
        protected DataType internalType;

        public AbstractEnumType(string myId)
            : base(myId)
        {}

        public AbstractEnumType(string myId, string myDefaultValue, string myRange)
            : base(myId, myDefaultValue, myRange)
        {}

        public IDataType GetInternalType()
        {
            return internalType;
        }

        public abstract IAttribute GetInnerAttribute(string attributeId);
        public abstract string GetCodeFromPossibleValue(object possibleValue);
    }
}
