using System;
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Descriptors.DataTypes.Mixed;

namespace ParametersManager.Operations.Conversions.FromMixed
{
    /// <summary>
    /// DataType for a mixed 32-bits signed integer type used as source in conversion operations.
    /// </summary>
    internal sealed class InternalMixedInt32Type : Int32MixedType
    {
        /// <summary>
        /// Private constructor (to ensure a unique instance).
        /// </summary>
        private InternalMixedInt32Type() : base("Mixed<Int32>")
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
            // Only targets that are Int32 mixed types are accepted, subclasses included, so this
            // singleton also accepts itself.
            return (typeof(Int32MixedType).IsInstanceOfType(targetType));
        }

        /// <summary>
        /// Singleton instance of this data type.
        /// </summary>
        internal static readonly InternalMixedInt32Type _Type = new InternalMixedInt32Type();
    }
}
