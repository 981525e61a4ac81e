/*
 * Reads an EDS text file line by line and keeps the latest non-empty, non-comment line in a shared
 * field that every section parser both advances and inspects. The main loop dispatches on section
 * header lines. File and device info sections fill fields of the result, several named sections
 * are skipped, and any other header is treated as an object index, optionally with a sub-index,
 * whose key=value lines become attributes in the result's object dictionary. Each section parser
 * stops on the first line of the next section and leaves it in the shared field, so the main loop
 * dispatches that header without reading again. Numeric values are parsed in a base chosen from
 * their prefix.
 */
using System;
using System.Collections.Generic;
using System.IO;
using EDSParser.EDS;
using EDSParser.Parser;
using EDSParser.Output;
using System.Text.RegularExpressions;
using CommonTools.IO;

namespace EDSParser
{
    /// <summary>
    /// Holds parsing state between calls, so one instance parses one file at a time.
    /// </summary>
    class EDSParser
    {
        /// <summary>
        /// Shared cursor: the last line returned by ReadNextLine, or null at end of stream; every
        /// parsing method reads and advances it, and each section parser must leave it on the next
        /// header or null.
        /// </summary>
        LineContent currentLine;
        Regex singleParam;
        Regex withSubRegex;

        public EDSParser()
        {
            // singleParam accepts a bare hexadecimal name such as "1018"; withSubRegex accepts
            // names like "1018sub2" and captures the index and sub-index as separate hex groups.
            singleParam = new Regex("^[0-9a-fA-F]+$", RegexOptions.Compiled);
            withSubRegex = new Regex("^([0-9a-fA-F]+)sub([0-9a-fA-F]+)$", RegexOptions.Compiled);
        }

        /// <summary>
        /// The reader is built only when a files manager is supplied, and it is disposed in the
        /// finally block even when parsing throws, in which case no result is returned.
        /// </summary>
        public EDSFile Parse( string edsFilepath, FilesManager filesManager )
        {
            StreamReader edsStream = null;

            if (filesManager != null)
                edsStream = filesManager.BuildStreamReader(edsFilepath);

            EDSFile result = new EDSFile();
            try
            {
                BuildEDSFile( result, edsStream );
            }
            finally
            {
                if (edsStream != null)
                    edsStream.Dispose();
            }

            return result;
        }

        void BuildEDSFile( EDSFile edsFile, StreamReader edsStream )
        {
            // firstPass forces the first read and short-circuits the isNewSection test before any
            // line exists; after that a new line is read only when the current one is not a
            // header, because a section parser that stopped on the next header has already read
            // it.
            bool firstPass = true;

            do
            {
                if (firstPass || currentLine.isNewSection == false)
                {
                    firstPass = false;
                    ReadNextLine( edsStream );
                }

                // In a do-while, continue jumps to the loop condition, which ends parsing once the
                // stream is exhausted.
                if (currentLine == null)
                    continue;

                switch (currentLine.lineContent)
                {
                    case "[FileInfo]":
                        ParseFileInfo(edsStream, edsFile);
                        break;
                    case "[DeviceInfo]":
                        ParseDeviceInfo(edsStream, edsFile);
                        break;
                    // Skipped sections consume lines until the next header or the end of the
                    // stream, and that header is dispatched on the next iteration.
                    case "[DummyUsage]":
                        do
                        {
                            ReadNextLine( edsStream );
                        } while (currentLine != null && currentLine.isNewSection == false);

                        break;
                    case "[MandatoryObjects]":
                        do
                        {
                            ReadNextLine(edsStream);
                            if (currentLine == null)
                                break;
                        } while (currentLine.isNewSection == false);
                        break;
                    case "[OptionalObjects]":
                        do
                        {
                            ReadNextLine(edsStream);
                        } while (currentLine != null && currentLine.isNewSection == false);

                        break;
                    case "[ManufacturerObjects]":
                        do
                        {
                            ReadNextLine(edsStream);
                        } while (currentLine != null && currentLine.isNewSection == false);

                        break;
                    case "[Comments]":
                        do
                        {
                            ReadNextLine(edsStream);
                        } while (currentLine != null && currentLine.isNewSection == false);
                        break;
                    // Every other line, whether an object header such as "[1018]" or a stray line
                    // reached at top level, is handed to ParseParameter.
                    default:
                        ParseParameter(edsStream, edsFile);
                        break;
                }
            } while (currentLine != null);
        }

        void ParseParameter( StreamReader edsReader, EDSFile edsFile )
        {
            SortedDictionary<uint, CANIndex> indexDictionnary = edsFile.ObjectsDictionary;
            // Drops the first and last characters, so "[1018sub2]" becomes "1018sub2".
            string strObjectIndex = currentLine.lineContent.Substring(1, currentLine.lineContent.Length - 2);
            string[] contentAndDefault = null;
            uint objectIndex;
            AttributesOwner currentObject = null;
            Match m = withSubRegex.Match(strObjectIndex);

            // For "1018sub2" the index is 0x1018 = 4120 and the sub-index is 2.
            if (m.Success)
            {
                objectIndex = Convert.ToUInt32(m.Groups[1].Value, 16);
                uint objectSubIndex = Convert.ToUInt32(m.Groups[2].Value, 16);
                currentObject = CreateCANobject(objectIndex, objectSubIndex, indexDictionnary);
            }
            else
            {
                Match m2 = singleParam.Match(strObjectIndex);
                if (m2.Success)
                {
                    objectIndex = Convert.ToUInt32(strObjectIndex, 16);
                    currentObject = CreateCANIndex(objectIndex, indexDictionnary);
                }
                else
                {
                    // An unrecognised name advances one line and returns, so the main loop goes on
                    // to consume the rest of that section.
                    ReadNextLine(edsReader);
                    return;
                }
            }

            bool loop = true;
            do
            {
                ReadNextLine(edsReader);

                if (currentLine == null || currentLine.isNewSection == true)
                {
                    loop = false;
                }
                else
                {
                    // Splits only at the first '=', so a value that contains '=' stays whole;
                    // because empty entries are removed, "Name=" or "=value" yields one element
                    // and that line adds no attribute.
                    contentAndDefault = currentLine.lineContent.Split(new char[] { '=' }, 2, StringSplitOptions.RemoveEmptyEntries);
                    string strValue = string.Empty;
                    if (contentAndDefault.Length == 2)
                    {
                        strValue = contentAndDefault[1].Trim();
                        string strAttributeName = contentAndDefault[0].Trim();
                        currentObject.AddAttribute(strAttributeName, strValue);
                    }
                }
            } while (loop);
        }

        /// <summary>
        /// Returns the existing entry for the index or adds a new one, so repeated headers for the
        /// same index share one CANIndex.
        /// </summary>
        private CANIndex CreateCANIndex(uint index, IDictionary<uint, CANIndex> indexDico)
        {
            CANIndex currentIndex;
            if (indexDico.ContainsKey(index))
            {
                currentIndex = indexDico[index];
            }
            else
            {
                currentIndex = new CANIndex(index);
                indexDico.Add(index, currentIndex);
            }
            return currentIndex;
        }

        /// <summary>
        /// The parent index is created on demand, so a sub-index section may come before its index
        /// section. A new CANobject is built and added on every call.
        /// </summary>
        private CANobject CreateCANobject(uint index, uint subIndex, IDictionary<uint, CANIndex> indexDico)
        {
            CANIndex currentIndex = CreateCANIndex(index, indexDico);
            
            CANobject subObject = new CANobject(index, subIndex);
            currentIndex.AddCANobject(subObject);
            return subObject;
        }

        void ParseDeviceInfo(StreamReader edsReader, EDSFile edsFile)
        {
            bool loop = true;
            do
            {
                ReadNextLine(edsReader);

                if (currentLine == null || currentLine.isNewSection == true)
                {
                    loop = false;
                }
                else
                {
                    // A line without '=' leaves strValue empty while its whole text is still used
                    // as the key below.
                    string[] contentAndDefault = currentLine.lineContent.Split(new char[] { '=' }, 2, StringSplitOptions.RemoveEmptyEntries);
                    string strValue = string.Empty;
                    if (contentAndDefault.Length == 2)
                    { 
                        strValue = contentAndDefault[1].Trim();
                    }

                    // Keys are compared exactly as written, untrimmed and case-sensitive, and
                    // unlisted keys are ignored.
                    switch (contentAndDefault[0])
                    {
                        case "VendorName":
                            edsFile.SetVendorName(strValue);
                            break;
                        case "VendorNumber":
                            edsFile.SetVendorNumber(Convert.ToUInt32(strValue, GetNumberBase(strValue)));
                            break;
                        case "ProductName":
                            edsFile.SetProductName(strValue);
                            break;
                        case "ProductNumber":
                            edsFile.SetProductNumber(Convert.ToUInt32(strValue, GetNumberBase(strValue)));
                            break;
                        case "RevisionNumber":
                            edsFile.SetRevisionNumber(Convert.ToUInt32(strValue, GetNumberBase(strValue)));
                            break;
                        case "Granularity":
                            edsFile.SetGranularity(Convert.ToUInt32(strValue, GetNumberBase(strValue)));
                            break;
                        case "NrOfRXPDO":
                            edsFile.SetNrOfRXPDO(Convert.ToUInt16(strValue, GetNumberBase(strValue)));
                            break;
                        case "NrOfTXPDO":
                            edsFile.SetNrOfTXPDO(Convert.ToUInt16(strValue, GetNumberBase(strValue)));
                            break;
                        case "LSS_Supported":
                            edsFile.SetLssSupported(ConvertBool(strValue));
                            break;
                        case "GroupMessaging":
                            edsFile.SetGroupMessaging(ConvertBool(strValue));
                            break;
                        case "DynamicChannelsSupported":
                            edsFile.SetDynamicChannelsSupported(ConvertBool(strValue));
                            break;
                        case "SimpleBootUpMaster":
                            edsFile.SetSimpleBootUpMaster(ConvertBool(strValue));
                            break;
                        case "SimpleBootUpSlave":
                            edsFile.SetSimpleBootUpSlave(ConvertBool(strValue));
                            break;
                    }

                    // For "BaudRate_500=1" the 9-character "BaudRate_" prefix is removed and 500
                    // is recorded; any value other than "1" records nothing.
                    if (contentAndDefault[0].StartsWith("BaudRate_") && strValue == "1")
                    {
                        uint enabledBaudrate = uint.Parse(contentAndDefault[0].Remove(0, 9));
                        edsFile.AddSupportedBaudrates(enabledBaudrate);
                    }
                }
            } while (loop == true);
        }

        /// <summary>
        /// Stops on the next header or at end of stream and leaves that line in currentLine for the
        /// main loop.
        /// </summary>
        void ParseFileInfo( StreamReader edsReader, EDSFile edsFile )
        {
            bool loop = true;
            string[] contentAndDefault = null;
            do
            {
                ReadNextLine(edsReader);

                if (currentLine == null || currentLine.isNewSection == true)
                {
                    loop = false;
                }
                else
                {
                    contentAndDefault = currentLine.lineContent.Split(new char[] {'='}, 2, StringSplitOptions.RemoveEmptyEntries);
                    string strValue = string.Empty;
                    if (contentAndDefault.Length == 2)
                        strValue = contentAndDefault[1].Trim();

                    // Keys are compared exactly as written, and unknown keys are ignored.
                    switch (contentAndDefault[0])
                    {
                        case "FileName":
                            edsFile.FileName = strValue;
                            break;
                        case "FileVersion":
                            edsFile.FileVersion = Convert.ToUInt16(strValue, GetNumberBase( strValue ));
                            break;
                        case "FileRevision":
                            edsFile.FileRevision = Convert.ToUInt16( strValue, GetNumberBase( strValue ));
                            break;
                        case "EDSVersion":
                            edsFile.EdsVersionSpecification = strValue;
                            break;
                        case "Description":
                            edsFile.Description = strValue;
                            break;
                    }
                }
            } while (loop == true);
        }

        /// <summary>
        /// Skips lines that start with ';' and zero-length lines. A line of spaces is kept because
        /// its length is not zero. A line counts as a header only when its first character is '['.
        /// </summary>
        void ReadNextLine( StreamReader edsReader )
        {
            string strLine;
            do
            {
                strLine = edsReader.ReadLine();
            } while (strLine != null && (IsComment(strLine) == true || strLine.Length == 0));

            if (strLine != null)
            {
                bool isNewSection = strLine[0] == '[';
                currentLine = new LineContent(isNewSection, strLine);
            }
            else
            {
                currentLine = null;
            }
        }

        static bool IsComment(string line)
        {
            bool result = false;
            if ((line.Length > 0) && line[0] == ';')
            {
                result = true;
            }

            return (result);
        }

        /// <summary>
        /// Picks the base from the prefix: "0x1A" gives 16, which Convert accepts together with the
        /// "0x" prefix; "017" gives 8; "42" gives 10. A lone "0" gives 8 and still parses as zero.
        /// </summary>
        public static int GetNumberBase(string number)
        {
            int numberBase = 0;
            if (number.StartsWith("0x") == true)
                numberBase = 16;
            else if (number.StartsWith("0") == true)
                numberBase = 8;
            else
                numberBase = 10;

            return numberBase;
        }

        /// <summary>
        /// Hands the parsed file, the caller's dictionary and the node id to a new
        /// ProcessChannelXml and does not use any return value.
        /// </summary>
        public void GenerateProcessChannels(EDSFile edsFile, Dictionary<string, string> processChannels, uint nodeId)
        {
            ProcessChannelXml xmlOuput = new ProcessChannelXml();
            xmlOuput.GetProcessChannels(edsFile, processChannels, nodeId);
            
        }

        /// <summary>
        /// Parses the text as a number in the base from GetNumberBase. 0 gives false, and every
        /// other number gives true because result starts as true. For example, "2" and "0x1" both
        /// give true. Text that is not a number makes Convert throw.
        /// </summary>
        public static bool ConvertBool(string boolString)
        {
            bool result = true;
            uint i = Convert.ToUInt32(boolString, GetNumberBase(boolString));
            if (i == 0)
            {
                result = false;
            }
            else if (i == 1)
            {
                result = true;
            }
            return result;
        }
    }
}
