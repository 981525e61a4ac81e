using System;
using System.Collections.Generic;
using ParametersManager.Descriptors.DataTypes;

namespace ParametersManager.Operations.Conversions
{
    /// <summary>
    /// Conversion to the List&lt;UInt32&gt; data type.
    /// </summary>
    internal sealed class ConvertToUInt32List : ConvertToList
    {
        /// <summary>
        /// Operation Name
        /// </summary>
        internal const string _OperationName = "ConvertToUInt32List";

        #region Constructors
        /// <summary>
        /// Constructor.
        /// </summary>
        public ConvertToUInt32List()
            : base(s_OperationSignatureBaseArray)
        {
        }
        #endregion

        #region Instance variables
        /// <summary>
        /// Array of possible signatures of conversions to the List&lt;UInt32&gt; type.
        /// </summary>
        internal static readonly OperationSignatureBase[] s_OperationSignatureBaseArray =
            new OperationSignatureBase[]
            {
                //Convert List<String> to List<UInt32>
                new ConvertToListSignature<string, UInt32, ConvertToUInt32List>(ListTypeFactory._ListOfStringsType, ListTypeFactory._ListOfUInt32Type, _OperationName),

                //Convert List<Int32> to List<UInt32>
                new ConvertToListSignature<Int32, UInt32, ConvertToUInt32List>(ListTypeFactory._ListOfInt32Type, ListTypeFactory._ListOfUInt32Type, _OperationName),

                //Convert List<Int16> to List<UInt32>
                new ConvertToListSignature<Int16, UInt32, ConvertToUInt32List>(ListTypeFactory._ListOfInt16Type, ListTypeFactory._ListOfUInt32Type, _OperationName),

                //Convert List<UInt16> to List<UInt32>
                new ConvertToListSignature<UInt16, UInt32, ConvertToUInt32List>(ListTypeFactory._ListOfUInt16Type, ListTypeFactory._ListOfUInt32Type, _OperationName),

                //Convert List<String> to ?<UInt32>
                new ConvertFromStringToListSignature<UInt32, ConvertToUInt32List>(ListTypeFactory._ListOfUInt32Type, _OperationName)
            };
        #endregion
    }
}
