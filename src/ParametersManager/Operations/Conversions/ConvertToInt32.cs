/*
 * Registers the conversion from other data types to Int32. The base receives the Int32 target type
 * and the operation name, and the constructor then adds one signature per accepted source type.
 * Five signatures pair a primitive source (Int16, UInt16, UInt32, string, bool) with Int32 through
 * the generic numeric conversion signature. Two more come from dedicated enum-source and
 * mixed-source signature classes.
 */
using System;
using ParametersManager.Descriptors.DataTypes;

namespace ParametersManager.Operations.Conversions
{
    /// <summary>
    /// Conversion to the Int32 data type.
    /// </summary>
    internal sealed class ConvertToInt32 : ConvertToNumeric
    {
        /// <summary>
        /// Convert to Int32 Operation Name
        /// </summary>
        private const string _OperationName = "ConvertToInt32";

        #region Constructors
        /// <summary>
        /// Constructor.
        /// </summary>
        public ConvertToInt32() : base(Int32TypeFactory._Int32Type, _OperationName)
        {
            AddSignature(new ConvertToNumericOperationSignature<Int16, Int32, ConvertToInt32>(Int16TypeFactory._Int16Type, Int32TypeFactory._Int32Type, _OperationName));
            AddSignature(new ConvertToNumericOperationSignature<UInt16, Int32, ConvertToInt32>(UInt16TypeFactory._UInt16Type, Int32TypeFactory._Int32Type, _OperationName));
            AddSignature(new ConvertToNumericOperationSignature<UInt32, Int32, ConvertToInt32>(UInt32TypeFactory._UInt32Type, Int32TypeFactory._Int32Type, _OperationName));
            AddSignature(new ConvertToNumericOperationSignature<string, Int32, ConvertToInt32>(StringTypeFactory._StringType, Int32TypeFactory._Int32Type, _OperationName));
            AddSignature(new ConvertToNumericOperationSignature<bool, Int32, ConvertToInt32>(BooleanTypeFactory._BooleanType, Int32TypeFactory._Int32Type, _OperationName));

            // Enum and mixed sources use their own signature classes, which take no source or
            // target type arguments here.
            AddSignature(new FromEnum.FromEnumToInt32());
            AddSignature(new FromMixed.FromMixedToInt32());
        }
        #endregion
    }
}
