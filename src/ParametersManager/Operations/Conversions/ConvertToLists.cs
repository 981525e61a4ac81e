/*
 * Defines three list conversion operations, to Int16, String and UInt16 lists. Each one keeps a
 * static array of signatures covering four other list types plus a plain string source, and its
 * constructor hands that shared array to ConvertToList. Each signature names its own operation as
 * OperationType, so a matched signature creates another instance of the same operation.
 */
using System;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Descriptors.DataTypes;

namespace ParametersManager.Operations.Conversions
{
    /// <summary>
    /// Converts lists of strings, Int32, UInt16 and UInt32 to a list of Int16. A UInt16 item of
    /// 40000 or a string item "abc" makes Convert throw, with OverflowException or FormatException
    /// respectively.
    /// </summary>
    internal sealed class ConvertToInt16List : ConvertToList
    {
        internal const string _OperationName = "ConvertToInt16List";
        /// <summary>
        /// Every instance shares the one static signature array. Static fields are initialised
        /// before the first instance constructor runs, so the array is ready even though it is
        /// declared after this constructor.
        /// </summary>
        public ConvertToInt16List() : base(s_OperationSignatureBaseArray)
        {
        }

        /// <summary>
        /// The signatures read ListTypeFactory's list types while this array is built, so those
        /// fields must already hold their types at that moment.
        /// </summary>
        internal static readonly OperationSignatureBase[] s_OperationSignatureBaseArray = new OperationSignatureBase[]
        {
            new ConvertToListSignature<string, short, ConvertToInt16List>( 
                ListTypeFactory._ListOfStringsType, 
                ListTypeFactory._ListOfInt16Type, 
                _OperationName),
            new ConvertToListSignature<int, short, ConvertToInt16List>( 
                ListTypeFactory._ListOfInt32Type, 
                ListTypeFactory._ListOfInt16Type, 
                _OperationName),
            new ConvertToListSignature<UInt16, short, ConvertToInt16List>( 
                ListTypeFactory._ListOfUInt16Type, 
                ListTypeFactory._ListOfInt16Type, 
                _OperationName),
            new ConvertToListSignature<UInt32, short, ConvertToInt16List>( 
                ListTypeFactory._ListOfUInt32Type, 
                ListTypeFactory._ListOfInt16Type, 
                _OperationName),
            new ConvertFromStringToListSignature<short, ConvertToInt16List>( 
                ListTypeFactory._ListOfInt16Type, 
                _OperationName)
        };
    }

    /// <summary>
    /// Any numeric list converts to strings without overflow, because each item is written with
    /// ToString in the invariant culture. Int16 items -5 and 12 become "{-5§12}".
    /// </summary>
    internal sealed class ConvertToStringList : ConvertToList
    {
        internal const string _OperationName = "ConvertToStringList";
        public ConvertToStringList() : base(s_OperationSignatureBaseArray)
        {
        }

        /// <summary>
        /// The last entry parses a plain string as a list of strings, so the source must already be
        /// written like "{a§b}".
        /// </summary>
        internal static readonly OperationSignatureBase[] s_OperationSignatureBaseArray = new OperationSignatureBase[]
        {
            new ConvertToListSignature<Int16, string, ConvertToStringList>( 
                ListTypeFactory._ListOfInt16Type, 
                ListTypeFactory._ListOfStringsType, 
                _OperationName),
            new ConvertToListSignature<int, string, ConvertToStringList>( 
                ListTypeFactory._ListOfInt32Type, 
                ListTypeFactory._ListOfStringsType, 
                _OperationName),
            new ConvertToListSignature<UInt16, string, ConvertToStringList>( 
                ListTypeFactory._ListOfUInt16Type, 
                ListTypeFactory._ListOfStringsType, 
                _OperationName),
            new ConvertToListSignature<UInt32, string, ConvertToStringList>( 
                ListTypeFactory._ListOfUInt32Type, 
                ListTypeFactory._ListOfStringsType, 
                _OperationName),
            new ConvertFromStringToListSignature<string, ConvertToStringList>( 
                ListTypeFactory._ListOfStringsType, 
                _OperationName)
        };
    }

    /// <summary>
    /// Converts to a list of UInt16. Negative items from Int16 or Int32 lists throw, and so do
    /// Int32 or UInt32 items above 65535.
    /// </summary>
    internal sealed class ConvertToUInt16List : ConvertToList
    {
        internal const string _OperationName = "ConvertToUInt16List";
        public ConvertToUInt16List() : base(s_OperationSignatureBaseArray)
        {
        }

        internal static readonly OperationSignatureBase[] s_OperationSignatureBaseArray = new OperationSignatureBase[]
        {
            new ConvertToListSignature<string, UInt16, ConvertToUInt16List>( 
                ListTypeFactory._ListOfStringsType, 
                ListTypeFactory._ListOfUInt16Type, 
                _OperationName),
            new ConvertToListSignature<int, UInt16, ConvertToUInt16List>( 
                ListTypeFactory._ListOfInt32Type, 
                ListTypeFactory._ListOfUInt16Type, 
                _OperationName),
            new ConvertToListSignature<Int16, UInt16, ConvertToUInt16List>( 
                ListTypeFactory._ListOfInt16Type, 
                ListTypeFactory._ListOfUInt16Type, 
                _OperationName),
            new ConvertToListSignature<UInt32, UInt16, ConvertToUInt16List>( 
                ListTypeFactory._ListOfUInt32Type, 
                ListTypeFactory._ListOfUInt16Type, 
                _OperationName),
            new ConvertFromStringToListSignature<UInt16, ConvertToUInt16List>( 
                ListTypeFactory._ListOfUInt16Type, 
                _OperationName)
        };
    }
}
