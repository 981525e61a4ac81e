/*
 * Converts data buffers between the host's format and the driver's format by looking up a
 * converter delegate registered under an enum format id, with one dictionary for each direction.
 * Subclasses fill both dictionaries in their constructors, and callers then use the
 * FromPS3ToFdtDtm or FromFdtDtmToPS3 pair, whose params overloads wrap the buffers in a list. A
 * converter that throws, or a format id with no converter, is passed to CoreManager._ThrowError
 * with the format's enum name, and null is what is returned if that call returns. Static helpers
 * copy XML attributes from a reader to a writer under new names for the converters' use.
 */
using System;
using System.Collections.Generic;
using CommonTools.IO;
using System.Xml;
using TechnologicalKernel.Shared;

namespace TechnologicalKernel
{
    using CommonTools = TechnologicalKernel.Shared.CommonTools;

    /// <summary>
    /// Base for converters between the host's format and the driver's format; subclasses register
    /// one delegate per format id and direction.
    /// </summary>
    internal abstract class FdtDtmDataConvertor
    {
        #region Delegate

        /// <summary>
        /// A converter takes every input buffer as one list and returns a single converted string;
        /// each converter decides for itself how many buffers it accepts.
        /// </summary>
        protected delegate string Convertor(IList<string> inputData);

        #endregion
        #region Const

        /// <summary>
        /// The XML namespace of the standard FDT common data types.
        /// </summary>
        public const string _NS_FDT_DATATYPES_SCHEMA = @"x-schema:FDTDataTypesSchema.xml";

        /// <summary>
        /// The "fdt" tag.
        /// </summary>
        public const string _NS_FDT_PREFIX = "fdt";

        #endregion
        #region Protected members

        /// <summary>
        /// Keys are enum values, so a format id is only found when the same enum type and value
        /// were registered.
        /// </summary>
        protected Dictionary<Enum, Convertor> ps3FormatsToDelegates;
        /// <summary>
        /// These are converters for the opposite direction, used by FromFdtDtmToPS3; the same
        /// format id may be a key in both dictionaries.
        /// </summary>
        protected Dictionary<Enum, Convertor> fdtFormatsToDelegates;
        /// <summary>
        /// Subclasses use this to build readers and to resolve schema paths under its data folder.
        /// </summary>
        protected FilesManager filesManager;
        protected string systemTag;
        #endregion

        #region Constructor/Initializer
        //------------------------------------------------------------------------------------------------
        //------------------------------------------------------------------------------------------------
        //------------------------------------------------------------------------------------------------

        public FdtDtmDataConvertor(FilesManager filesManager, string systemTag)
        {
            this.systemTag = systemTag;
            this.filesManager = filesManager;
            // Both dictionaries start empty here and are filled by the subclass constructor, which
            // runs after this one, so no lookup succeeds before that constructor finishes.
            this.ps3FormatsToDelegates = new Dictionary<Enum, Convertor>();
            this.fdtFormatsToDelegates = new Dictionary<Enum, Convertor>();
        }

        #endregion
        #region Protected methods
        //------------------------------------------------------------------------------------------------
        //------------------------------------------------------------------------------------------------
        //------------------------------------------------------------------------------------------------

        protected static bool _CopyAnAttribute(XmlReader inputReader, XmlWriter outputWriter, string inputAttName, string outputAttName)
        {
            // The return value does not depend on the copy: once CommonTools.CopyAnAttribute
            // returns, the result is true.
            CommonTools.CopyAnAttribute(inputReader, outputWriter, inputAttName, outputAttName);
            return (true);
        }

        /// <summary>
        /// The array holds one row per attribute, with the input name in column 0 and the output
        /// name in column 1.
        /// </summary>
        protected static void _CopyAttributes(XmlReader inputReader, XmlWriter outputWriter, string[,] inputOutputNames)
        {
            // GetLength(0) is the row count, so a 3 by 2 array gives three copies, with row i read
            // as [i, 0] to [i, 1].
            int length0 = inputOutputNames.GetLength(0);
            // Loop so that each attribute is copied.
            for (int i = 0; i < length0; i++)
            {
                CommonTools.CopyAnAttribute(inputReader, outputWriter, inputOutputNames[i, 0], inputOutputNames[i, 1]);
            }
        }

        /// <summary>
        /// Uses the same row layout as _CopyAttributes, but calls the IfExists variant of the copy
        /// for each row.
        /// </summary>
        protected static void _CopyAttributesIfExist(XmlReader inputReader, XmlWriter outputWriter, string[,] inputOutputNames)
        {
            int length0 = inputOutputNames.GetLength(0);

            for (int i = 0; i < length0; i++)
            {
                CommonTools.CopyAnAttributeIfExists(inputReader, outputWriter, inputOutputNames[i, 0], inputOutputNames[i, 1]);
            }
        }

        /// <summary>
        /// The converter is chosen by formatId from the dictionary for this direction and receives
        /// the whole list.
        /// </summary>
        public string FromPS3ToFdtDtm(IList<string> ps3Data, Enum formatId)
        {
            string fdtDtm;
            if (this.ps3FormatsToDelegates.ContainsKey(formatId))
            {
                try
                {
                    // Any exception from the converter, such as a schema or argument error, is
                    // reported as an XsltError carrying the format name and the full exception
                    // text.
                    fdtDtm = this.ps3FormatsToDelegates[formatId](ps3Data);
                }
                catch (Exception ex)
                {
                    // Enum.GetName returns the member name, for example PropertyList, or null if
                    // the value is not a named member of its enum.
                    CoreManager._ThrowError(TechnologicalKernelExceptionType.XsltError, "An error occured while converting the buffer. Format id = '" + Enum.GetName(formatId.GetType(), formatId) + "'.\r\n Exception : " + ex.ToString());
                    fdtDtm = null;
                }
            }
            else
            {
                // Delegate not found.
                CoreManager._ThrowError(TechnologicalKernelExceptionType.FmkError, "Unable to find a convertor to Fdt/Dtm format for the format '" + Enum.GetName(formatId.GetType(), formatId) + "'");
                fdtDtm = null;
            }
            return fdtDtm;
        }
         
        /// <summary>
        /// Copies the params array into a list, so FromPS3ToFdtDtm(id, "a", "b") passes a list of
        /// two buffers.
        /// </summary>
        public string FromPS3ToFdtDtm(Enum formatId, params string[] ps3Data)
        {
            IList<string> ps3DataList = new List<string>(ps3Data);
            return this.FromPS3ToFdtDtm(ps3DataList, formatId);
        }

        /// <summary>
        /// This mirrors FromPS3ToFdtDtm, but looks up fdtFormatsToDelegates, and it reports both a
        /// failing converter and a missing one as XsltError.
        /// </summary>
        public string FromFdtDtmToPS3(IList<string> fdtDtmData, Enum formatId)
        {
            string ps3Data;
            if (this.fdtFormatsToDelegates.ContainsKey(formatId))
            {
                try
                {
                    ps3Data = this.fdtFormatsToDelegates[formatId](fdtDtmData);
                }
                catch (Exception ex)
                {
                    CoreManager._ThrowError(TechnologicalKernelExceptionType.XsltError, "An error occured while converting the buffer. Format id = '" + Enum.GetName(formatId.GetType(), formatId) + "'.\r\n Exception : " + ex.ToString());
                    ps3Data = null;
                }
            }
            else
            {
                // Delegate not found.
                CoreManager._ThrowError(TechnologicalKernelExceptionType.XsltError, "Unable to find a convertor to PS3 format for the format '" + Enum.GetName(formatId.GetType(), formatId) + "'");
                ps3Data = null;
            }
            return ps3Data;
        }

        public string FromFdtDtmToPS3(Enum formatId, params string[] fdtDtmData)
        {
            // A null params array is passed on as a null list, so the converter must accept a null
            // input.
            IList<string> ps3DataList = null;
            if (fdtDtmData != null) ps3DataList = new List<string>(fdtDtmData);
            return this.FromFdtDtmToPS3(ps3DataList, formatId);
        }

        #endregion
    }
}
