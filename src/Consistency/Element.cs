/*
 * Holds one numbered info or error entry and renders it as text: a prefix carrying the type and
 * the three-digit code, then a fixed English template whose %1, %2 and %3 markers are replaced by
 * the stored arguments in order. ErrorList creates these entries through AddOccurence, reads their
 * type to decide whether errors exist, and calls ToText when dumping to a string. The
 * code-to-template table here uses the constants ErrorList publishes, so a new code needs both a
 * constant there and a case here.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Consistency
{
    class Element
    {
        /// <summary>
        /// The % in each prefix is replaced by the zero-padded code, so error code 3 becomes
        /// "Error-003" and info code 105 becomes "Info-105".
        /// </summary>
        private const string _ErrorText = "Error-%";
        private const string _InfoText = "Info-%";
        private const string _ArgTag = "%";
        private const string _Space = " ";
        /// <summary>
        /// Used for any code without a template. Markers with no matching argument stay in the
        /// text, so a code of 50 with the single argument "X" reads "Default message X %2 %3".
        /// </summary>
        private const string _DefaultMessage = "Default message %1 %2 %3";
        private const string _ThreeDigitFormat = "000";
        /// <summary>
        /// A fixed culture keeps the code's digits the same whatever culture the thread runs under.
        /// </summary>
        private const string _EnUSCultureName = "en-us";

        // ===== Variables Instance ===================================
        /// <summary>
        /// Error element type (can be info or error).
        /// </summary>
        public readonly ErrorList.ElementType _type;

        /// <summary>
        /// Error, warning or info code
        /// </summary>
        private readonly int _code;

        /// <summary>
        /// Arguments to be used to format the message (max. = 3).
        /// </summary>
        private readonly List <string> _Arguments;

        // ===== Variables Constant ===================================
        private const int _indexStart = 1;
        /// <summary>
        /// Argument markers are numbered from 1 in steps of 1, so the first argument fills %1 and
        /// the second fills %2.
        /// </summary>
        private const int _indexNext = 1;

        // ===========================================================
        /// <summary>
        /// Error, warning or info code.
        /// </summary>
        public int Code
        {
            get { return _code; }
        }

        // ===========================================================
        /// <summary>
        /// Arguments used to format the message.
        /// </summary>
        public List<string> Arguments
        {
            // Returned as stored; ErrorList.DumpToXml writes one Arg element for each entry of it.
            get { return _Arguments; }
        }

        // ===========================================================
        /// <summary>
        /// Build an instance of the class with all essential arguments.
        /// </summary>
        /// <param name="occurrenceType">Type of message (info in error).</param>
        /// <param name="occurrenceCode">Code identifying the message.</param>
        /// <param name="arguments">Additional argument for message formating.</param>
        public Element (ErrorList.ElementType occurrenceType, 
            int occurrenceCode,
            List<string> arguments)
        {
            _type = occurrenceType;
            _code = occurrenceCode;
            // The arguments list is kept by reference, so its contents at the time ToText or
            // DumpToXml runs decide the output.
            _Arguments = arguments;
        }

        // ===========================================================
        /// <summary>
        /// Format the content of the class instance into a string object.
        /// Arguments are placed accordingly to provided message code 
        /// </summary>
        /// <returns>String represansttion of the instance content</returns>
        public string ToText ()
        {
            String StrOut = String.Empty;
            CultureInfo EnUSCulture;
            string StrNumber;
            string StrOutTemp;
            int index = _indexStart;
            string Hook;

            // Add code
            switch (_type)
            {
                // The type only picks the prefix; the message template depends on the code alone.
                case ErrorList.ElementType.Info:
                    StrOut = _InfoText;
                    break;
                case ErrorList.ElementType.Error:
                    StrOut = _ErrorText;
                    break;
            }

            //  Add enum number (3 digits zero lead)
            EnUSCulture = CultureInfo.CreateSpecificCulture(_EnUSCultureName);
            // Format "000" pads to at least three digits, so 7 gives "007", while larger codes
            // keep all their digits.
            StrNumber = this._code.ToString(_ThreeDigitFormat, EnUSCulture);
            StrOut = StrOut.Replace(_ArgTag, StrNumber);


            // Add formated message text
            StrOutTemp = _GetMessageText(this._code);

            // Worked example: an error with code 3 and arguments ["PkgA", "CompB"] gives "The
            // installed package PkgA should reference the component CompB." With the prefix, it
            // becomes "Error-003 The installed package PkgA should reference the component CompB."
            foreach (string Argument in _Arguments)
            {
                Hook = _ArgTag + index;
                // Replace swaps every occurrence of the marker, so a marker used twice in a
                // template receives the same argument both times.
                StrOutTemp = StrOutTemp.Replace(Hook, Argument);
                index += _indexNext;
            }

            // The prefix and the message are joined by a single space.
            StrOut = StrOut + _Space + StrOutTemp;

            return (StrOut);
        }

        // ======================================================
        private static string _GetMessageText(int _code)
        {
            string MessageText;

            // Codes 1 to 9 hold the texts that InstallationParser records as errors, and codes 101
            // to 110 hold those it records as infos. This lookup does not check that the entry's
            // type matches the code.
            switch (_code)
            {
                case ErrorList._MessageCode1:
                    MessageText = "The component %1 that will be installed is "
                        + "already installed in a higher version.";
                    break;
                case ErrorList._MessageCode2:
                    MessageText = "The package %1 that will be installed is "
                        + "already installed in a higher version.";
                    break;
                case ErrorList._MessageCode3:
                    MessageText = "The installed package %1 should reference "
                        + "the component %2.";
                    break;
                case ErrorList._MessageCode4 :
                    MessageText = "The package %1 is not up to date. It contains "
                        + "an old version of the component %2. It should be updated.";
                    break;
                case ErrorList._MessageCode5:
                    MessageText = "The component %1 that will be installed is "
                        + "not up to date.";
                    break;
                // Codes 6 and 8 share the same text; rule 1 in InstallationParser records 6 and
                // rule 2 records 8.
                case ErrorList._MessageCode6 :
                    MessageText = "The installed component %1 is not up to date. "
                        + "It should be updated. Hence, the dependence between %2 "
                        + "and %3 could not be checked. There is a risk of "
                        + "inconsistency.";
                    break;
                case ErrorList._MessageCode7:
                    MessageText = "The component %1 that will be installed is "
                        + "not up to date. It should be updated. Hence, the "
                        + "dependence between %2 and %3 could not be checked. There is "
                        + "a risk of inconsistency.";
                    break;
                case ErrorList._MessageCode8 :
                    MessageText = "The installed component %1 is not up to date. It "
                        + "should be updated. Hence, the dependence between %2 and "
                        + "%3 could not be checked. There is a risk of "
                        + "inconsistency.";
                    break;
                case ErrorList._MessageCode9:
                    MessageText = "The package %1 is not up to date. It should be "
                        + "updated. Hence, the dependence between %2 and %3 "
                        + "could not be checked. There is a risk of "
                        + "inconsistency.";
                    break;
                case ErrorList._MessageCode101 :
                    MessageText = "The component %1 is already installed in a lower "
                        + "version. It will be updated";
                    break;
                case ErrorList._MessageCode102 :
                    MessageText = "The component %1 is going to be installed.";
                    break;
                case ErrorList._MessageCode103 :
                    MessageText = "The package %1 is already installed in a lower "
                        + "version. It will be updated";
                    break;
                case ErrorList._MessageCode104 :
                    MessageText = "The package %1 is going to be installed.";
                    break;
                case ErrorList._MessageCode105 :
                    MessageText = "The dependence between %1 and %2 is checked. "
                        + "(Consistency rules application part 1)";
                    break;
                case ErrorList._MessageCode106:
                    MessageText = "The component %1 has been successfully installed.";
                    break;
                case ErrorList._MessageCode107:
                    MessageText = "The component %1 has been successfully updated.";
                    break;
                case ErrorList._MessageCode108:
                    MessageText = "The package %1 has been successfully installed.";
                    break;
                case ErrorList._MessageCode109:
                    MessageText = "The package %1 has been successfully updated.";
                    break;
                case ErrorList._MessageCode110:
                    MessageText = "The dependence between %1 and %2 is checked. "
                        + "(Consistency rules application part 2)";
                    break;

                default:
                    MessageText = _DefaultMessage;
                    break;
            }

            return (MessageText);
        }
    }
}
