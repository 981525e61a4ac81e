using System;
using System.Xml;
using System.Globalization;
using System.Collections.Generic;

namespace Consistency
{
    /// <summary>
    /// Describes the results of the consistency check.  This error list is a list of errors, warnings and information
    /// following the checking process.
    /// </summary>
    public class ErrorList
    {
        // ===== Private constants ============================================
        private const string _XmlTagErrorsTable = "ErrorsTable";
        private const string _XmlTagError = "Error";
        private const string _XmlTagArg = "Arg";
        private const string _XmlTagCode = "code";
        private const string _XmlTagValue = "value";
        private const string _ThreeDigitFormat = "000";
        private const string _EnUSCultureName = "en-us";
        /// <summary>
        /// Each element ends with CRLF, so a non-empty dump always ends with a line break.
        /// </summary>
        private const string _NewLine = "\r\n";
        private const int _OneElement = 1;

        // ===== Public constants =============================================
        public const int _TypeError = 0;
        public const int _TypeInfo = 1;

        public const int _MessageCode1 = 1;
        public const int _MessageCode2 = 2;
        public const int _MessageCode3 = 3;
        public const int _MessageCode4 = 4;
        public const int _MessageCode5 = 5;
        public const int _MessageCode6 = 6;
        public const int _MessageCode7 = 7;
        public const int _MessageCode8 = 8;
        public const int _MessageCode9 = 9;

        public const int _MessageCode101 = 101;
        public const int _MessageCode102 = 102;
        public const int _MessageCode103 = 103;
        public const int _MessageCode104 = 104;
        public const int _MessageCode105 = 105;
        public const int _MessageCode106 = 106;
        public const int _MessageCode107 = 107;
        public const int _MessageCode108 = 108;
        public const int _MessageCode109 = 109;
        public const int _MessageCode110 = 110;

        // ===== Instance variables ===========================================
        /// <summary>
        /// List of error message elements.
        /// </summary>
        private readonly List<Element> ElementList;

        // ===== Instance methods =============================================
        /// <summary>
        /// Initialize instance of ErrorList.
        /// </summary>
        public ErrorList()
        {
            ElementList = new List<Element>();
        }

        // ===========================================================
        /// <summary>
        /// Returns error or information element count (number of elements in the error list)
        /// </summary>
        public int Count
        {
            // Counts info and error elements together. Use hasErrors to find out whether the check
            // failed.
            get { return (ElementList.Count); }
        }

        // ===========================================================
        /// <summary>
        /// Tells if the error list contains an error element.
        /// </summary>
        public bool hasErrors
        {
            // Stops at the first Error, so the result is true if even one error exists among any
            // number of infos.
            get
            {
                foreach (Element Error in ElementList)
                {
                    if (Error._type == ElementType.Error)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        // ===========================================================
        /// <summary>
        /// Adds an element to the Error List.
        /// </summary>
        /// <param name="occurenceType">Error element type {info, error}</param>
        /// <param name="occurenceCode">Error element code number</param>
        /// <param name="arguments">Arguments for message text, if required</param>
        public void AddOccurence(ElementType occurenceType, 
            int occurenceCode, List<string> arguments)
        {
            // The argument list is stored by reference, not copied. Callers build a fresh list for
            // each call.
            ElementList.Add(
                new Element(occurenceType, occurenceCode, arguments));
        }

        // ===========================================================
        /// <summary>
        /// Dump the error list into a string.
        /// </summary>
        /// <returns>Error text in a string</returns>
        public string DumpToString()
        {
            string StringOut = string.Empty;

            foreach (Element Error in ElementList)
            {
                // An empty list gives string.Empty.
                StringOut += Error.ToText() + _NewLine;
            }

            return (StringOut);
        }

        // ===========================================================
        /// <summary>
        /// Dump the error list into an error list XML document object.
        /// </summary>
        /// <param name="xmlDoc">Error list XML document object</param>
        public void DumpToXml(XmlDocument xmlDoc)
        {
            // The document receives a declaration and then a root element. It must not already
            // have a document element, because XmlDocument allows only one and AppendChild would
            // throw.
            XmlNode node = xmlDoc.CreateNode(XmlNodeType.XmlDeclaration,"","");
            xmlDoc.AppendChild(node);

            XmlElement RootNode = xmlDoc.CreateElement(_XmlTagErrorsTable);

            CultureInfo EnUSCulture = CultureInfo.CreateSpecificCulture(_EnUSCultureName);

            foreach (Element Error in ElementList)
            {
                XmlElement ErrorNode = xmlDoc.CreateElement(_XmlTagError);
                // Only the code and its arguments are written. The element type and the message
                // text are left out of the XML, so readers recover them from the code.
                ErrorNode.SetAttribute(_XmlTagCode, (Error.Code.ToString(_ThreeDigitFormat, EnUSCulture)));

                foreach (string Arg in Error.Arguments)
                {
                    XmlElement ArgNode = xmlDoc.CreateElement(_XmlTagArg);
                    ArgNode.SetAttribute(_XmlTagValue, Arg);
                    ErrorNode.AppendChild(ArgNode);
                }

                RootNode.AppendChild(ErrorNode);
            }

            xmlDoc.AppendChild(RootNode);
        }

        // ===========================================================
        /// <summary>
        /// Add all the elements from a provided list to this list. 
        /// </summary>
        /// <param name="errorList">List of error elements to add to the target error list</param>
        internal void addAll(ErrorList errorList)
        {
            // The same Element instances become shared by both lists.
            ElementList.AddRange(errorList.ElementList);
        }

        // ===========================================================
        /// <summary>
        /// Element types are calssified under 2 categories
        /// </summary>
        public enum ElementType { Error, Info };

    }
}
