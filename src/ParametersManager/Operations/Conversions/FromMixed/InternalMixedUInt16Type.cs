using System;
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Descriptors.DataTypes.Mixed;

namespace ParametersManager.Operations.Conversions.FromMixed
{
    /// <summary>
    /// DataType for a mixed 16-bits unsigned integer type used as source in conversion operations.
    /// </summary>
    internal sealed class InternalMixedUInt16Type : UInt16MixedType
    {
        /// <summary>
        /// Private constructor (to ensure a unique instance).
        /// </summary>
        private InternalMixedUInt16Type() : base("Mixed<UInt16>")
        {
        }

        /// <summary>
        /// Does this datatype supports a conversion to a specific datatype.
        /// This is a fine-grained determination of the support of the conversion regarding the target datatype
        /// (whereas the method OperationFactory.SupportsSourceType is a rather rough one).
        /// </summary>
        /// <param name="targetType">Target type to be checked</param>
        /// <returns>True if this datatype supports a conversion to the specified datatype, otherwise false</returns>
        public override bool SupportsType(IDataType targetType)
        {
            // Only targets that are UInt16 mixed types are accepted, subclasses included, so this
            // singleton also accepts itself.
            return (typeof(UInt16MixedType).IsInstanceOfType(targetType));
        }

        /// <summary>
        /// Singleton instance of this data type.
        /// </summary>
        internal static readonly InternalMixedUInt16Type _Type = new InternalMixedUInt16Type();
    }
}
