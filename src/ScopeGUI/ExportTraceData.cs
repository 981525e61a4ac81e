/*
 * Writes a list of traces to a file whose format is chosen by its lower-cased extension: an XML
 * trace document, plain text, ASCII text, CSV, or an Excel workbook built with Syncfusion XlsIO.
 * Each writer skips traces of type Free and traces with no points, and writes the others in list
 * order. The text, ASCII, CSV and Excel writers first write a header with the domain id, the
 * current date and time and the machine name. They then write one block per trace with its
 * parameter name from GetParameterName, its comment, its axis labels and the key and value of each
 * point.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using ScopeGUI.Architecture.ScopeModel;
using Syncfusion.XlsIO;
using ScopeGUI.Properties;

namespace ScopeGUI
{
    /// <summary>
    /// The ExportTraceData class exports the data in the traces to a file
    /// </summary>
    public class ExportTraceData
    {
        /// <summary>
        /// Field separator used by the CSV writer.
        /// </summary>
        private const string commaOperator = ",";
        /// <summary>
        /// Element and attribute names of the XML trace format; changing any of them changes the
        /// files that Write produces.
        /// </summary>
        private const string COMMENT = "Comment";
        /// <summary>
        /// Label written as it stands before the machine name in the text, ASCII and CSV headers;
        /// the Excel writer uses a resource string instead.
        /// </summary>
        private const string computerName = "ComputerName  :";
        private const string CONFIG_DESCRIPTION = "ConfigDescription";
        private const string ID = "id";
        private const string PARAMETER_DEVICENAME = "ParameterDeviceName";
        private const string PARAMETER_PATH = "ParameterPath";
        private const string TRACE_NAME = "Name";
        private const string TRACE = "Trace";
        private const string PARAMETERS_SETTINGS_DEVICENAMES = "ParametersSettingsDeviceNames";
        private const string PARAMETERS_SETTINGS_PATH = "ParametersSettingsPath";
        private const string PARAMETERS_SETTINGS_VALUES = "ParametersSettingsValues";
        private const string SCOPE_TRACES = "ScopeTraces";
        private const string TRACE_DATAS = "TraceDatas";
        private const string TRACE_TYPE = "TraceType";
        private const string UNIT_X_LABEL = "UnitXLabel";
        private const string UNIT_Y_LABEL = "UnitYLabel";
        private const string XSINS = "http://www.w3.org/2001/XMLSchema-instance";

        /// <summary>
        /// Dispatches on the extension, compared in lower case so that ".CSV" and ".csv" are
        /// treated alike; any other extension writes nothing. The result is false on every path,
        /// including after a successful write, and exceptions from the writers reach the caller.
        /// </summary>
        public static bool WriteFile(string domainId, string deviceName, string usedDevice, List<TraceData> list, string fileName)
        {
            string fileExtension = Path.GetExtension(fileName).ToLower();
            switch (fileExtension)
            {
                case ".ps3trace":
                    WriteCustomTraceFile(list, fileName);
                    break;
                case ".txt":
                    WriteTextFile(domainId, deviceName, usedDevice, list, fileName);
                    break;
                case ".xls":
                    WriteExcelFile(domainId, deviceName, usedDevice, list, fileName);
                    break;
                case ".csv":
                    WriteCsvFile(domainId, deviceName, usedDevice, list, fileName);
                    break;
                case ".ascii":
                    WriteAsciiFile(domainId, deviceName, usedDevice, list, fileName);
                    break;
            }

            return false;
        }

        /// <summary>
        /// Writes the XML format: a ScopeTraces root holding one TraceDatas element per exported
        /// trace. The StreamWriter is opened with append set to false, so an existing file is
        /// replaced.
        /// </summary>
        private static void WriteCustomTraceFile(IEnumerable<TraceData> list, string fileName)
        {
            var settings = new XmlWriterSettings();
            settings.Encoding = Encoding.UTF8;
            settings.Indent = true;
            settings.OmitXmlDeclaration = false;
            using (StreamWriter streamWriter = new StreamWriter(fileName, false))
            {
                using (XmlWriter writer = XmlWriter.Create(streamWriter, settings))
                {
                    // The root element is opened and closed here; Write emits only its children.
                    writer.WriteStartElement(SCOPE_TRACES);
                    Write(writer, list);
                    writer.WriteEndElement();
                    writer.Close();
                }
            }
        }



        /// <summary>
        /// Emits one TraceDatas element per exported trace. It carries the trace id as an attribute
        /// and one child per property in a fixed order, and each child keeps its text in a "value"
        /// attribute.
        /// </summary>
        private static void Write(XmlWriter writer, IEnumerable<TraceData> list)
        {
            StringBuilder stringBuilder;
            foreach (var traceData in list)
            {
                // Free traces and traces without points are skipped. Every export format
                // uses this same filter, so readers of any format see the same set of traces.
                if ((traceData.Type != TraceType.Free) && (traceData.RealData.Count != 0)){
                    writer.WriteStartElement(TRACE_DATAS);
                    writer.WriteAttributeString(ID, traceData.Id);
                    writer.WriteStartElement(PARAMETER_DEVICENAME);
                    writer.WriteAttributeString("value", traceData.ParameterDeviceName);
                    writer.WriteEndElement();
                    writer.WriteStartElement(PARAMETER_PATH);
                    writer.WriteAttributeString("value", traceData.ParameterPath);
                    writer.WriteEndElement();
                    writer.WriteStartElement(TRACE_NAME);
                    writer.WriteAttributeString("value", traceData.Name);
                    writer.WriteEndElement();
                    writer.WriteStartElement(TRACE);
                    stringBuilder = new StringBuilder();
                    // Trace points are serialised as "[count]{(key;value),...}". For example, two
                    // points (0, 1.5) and (0.1, 2) become "[2]{(0;1.5),(0.1;2)}", in the invariant
                    // culture.
                    stringBuilder.Append(string.Format("[{0}]", traceData.RealData.Count));
                    stringBuilder.Append(@"{");
                    foreach (KeyValuePair<double, double> val in traceData.RealData) {
                        stringBuilder.Append(string.Format(CultureInfo.InvariantCulture, "({0};{1}),", val.Key, val.Value));
                    }
                    // Every point appends a trailing comma, and RealData is known to be non-empty
                    // here, so this strips the comma after the last point.
                    if (stringBuilder.Length > 1) {
                        stringBuilder.Remove(stringBuilder.Length - 1, 1);
                    }
                    stringBuilder.Append("}");
                    writer.WriteAttributeString("value", stringBuilder.ToString());
                    stringBuilder.Length = 0;
                    writer.WriteEndElement();
                    writer.WriteStartElement(TRACE_TYPE);
                    // Stored as the enum member name rather than its numeric value.
                    writer.WriteAttributeString("value", traceData.Type.ToString());
                    writer.WriteEndElement();
                    writer.WriteStartElement(COMMENT);
                    writer.WriteAttributeString("value", traceData.Comments);
                    writer.WriteEndElement();
                    writer.WriteStartElement(CONFIG_DESCRIPTION);
                    writer.WriteAttributeString("value", traceData.ConfigDescription);
                    writer.WriteEndElement();
                    writer.WriteStartElement(PARAMETERS_SETTINGS_VALUES);
                    writer.WriteAttributeString("value", traceData.ParametersSettingsValues);
                    writer.WriteEndElement();
                    writer.WriteStartElement(PARAMETERS_SETTINGS_DEVICENAMES);
                    writer.WriteAttributeString("value", traceData.ParametersSettingsDeviceNames);
                    writer.WriteEndElement();
                    writer.WriteStartElement(PARAMETERS_SETTINGS_PATH);
                    writer.WriteAttributeString("value", traceData.ParametersSettingsPaths);
                    writer.WriteEndElement();
                    writer.WriteStartElement(UNIT_X_LABEL);
                    writer.WriteAttributeString("value", traceData.AxisLabelX);
                    writer.WriteEndElement();
                    writer.WriteStartElement(UNIT_Y_LABEL);
                    writer.WriteAttributeString("value", traceData.AxisLabelY);
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                }
            }
        }



        /// <summary>
        /// ASCII format: same layout as the text format, except that the column heading uses the
        /// Export_Time and Export_Value resource formats filled with the axis labels. Point keys
        /// and values use the invariant culture, while the header date and time use the current
        /// culture.
        /// </summary>
        private static void WriteAsciiFile(string domainId, string deviceName, string usedDevice, IEnumerable<TraceData> list, string fileName)
        {
            using (TextWriter writer = new StreamWriter(fileName))
            {
                writer.Write(Resources.Export_DeviceName);
                writer.WriteLine(domainId);
                writer.Write(Resources.Export_DateTime + " : ");
                writer.WriteLine(DateTime.Now);
                writer.Write(computerName);
                writer.WriteLine(System.Environment.MachineName);
                writer.WriteLine("    ");
                writer.WriteLine(Resources.Export_TraceData);
                // Counts exported traces only, so skipped traces leave no gaps: the first exported
                // trace is Parameter 1 and the next is Parameter 2.
                int parameterIndex = 1;
                foreach (var traceData in list)
                {
                    if ((traceData.Type != TraceType.Free) && (traceData.RealData.Count != 0))
                    {
                        writer.WriteLine("----------------------------------------");
                        writer.Write("Parameter " + parameterIndex + " :  ");
                        writer.WriteLine(GetParameterName(traceData));
                        writer.Write("Comment:    ");
                        writer.WriteLine(traceData.Comments);
                        writer.WriteLine("   ");
                        writer.WriteLine(string.Format(Resources.Export_Time, traceData.AxisLabelX) + "                     " + string.Format(Resources.Export_Value, traceData.AxisLabelY));
                        writer.WriteLine("----------------------------------------");
                        foreach (var val1 in traceData.RealData)
                        {
                            writer.Write(val1.Key.ToString(CultureInfo.InvariantCulture));
                            writer.Write("                              ");
                            writer.WriteLine(val1.Value.ToString(CultureInfo.InvariantCulture));
                        }
                        writer.WriteLine("  ");
                        parameterIndex++;
                    }
                }
                writer.Close();
            }
        }

        /// <summary>
        /// CSV format: each header and trace line is a label, a comma and its value, and each point
        /// is a "key,value" row. Points use the invariant culture, so a decimal comma from the
        /// current culture cannot be mistaken for the separator.
        /// </summary>
        private static void WriteCsvFile(string domainId, string deviceName, string usedDevice, IEnumerable<TraceData> list, string fileName)
        {
            using (TextWriter writer = new StreamWriter(fileName))
            {
                writer.Write(Resources.Export_DeviceName);
                writer.Write(commaOperator);
                writer.WriteLine(domainId);
                writer.Write(Resources.Export_DateTime);
                writer.Write(commaOperator);
                writer.WriteLine(DateTime.Now);
                writer.Write(computerName);
                writer.Write(commaOperator);
                writer.WriteLine(Environment.MachineName);
                writer.WriteLine("    ");
                writer.WriteLine(Resources.Export_TraceData);
                int parameterIndex = 1;
                foreach (var traceData in list)
                {
                    if ((traceData.Type != TraceType.Free) && (traceData.RealData.Count != 0))
                    {
                        writer.Write("Parameter " + parameterIndex + " :  ");
                        writer.Write(commaOperator);
                        writer.WriteLine(GetParameterName(traceData));
                        writer.Write("Comment:    ");
                        writer.Write(commaOperator);
                        // The comment is wrapped in quotes so that commas inside it stay in one
                        // field.
                        writer.WriteLine("\"" + traceData.Comments + "\"");
                        writer.WriteLine(string.Format(Resources.Export_Time, traceData.AxisLabelX) + commaOperator + string.Format(Resources.Export_Value, traceData.AxisLabelY));
                        foreach (var val1 in traceData.RealData) {
                            writer.Write(val1.Key.ToString(CultureInfo.InvariantCulture));
                            writer.Write(commaOperator);
                            writer.WriteLine(val1.Value.ToString(CultureInfo.InvariantCulture));
                        }
                        writer.WriteLine("  ");
                        parameterIndex++;
                    }
                }
                writer.Close();
            }
        }

        /// <summary>
        /// Excel format: one worksheet named Trace Data, with header cells in rows 1 to 6 and each
        /// exported trace in a pair of columns. The left column holds labels and times and the
        /// right column holds values; rows 8 to 10 carry the parameter, comment and axis headings,
        /// and points run from row 11 down.
        /// </summary>
        private static void WriteExcelFile(string domainId, string deviceName, string usedDevice, IEnumerable<TraceData> list, string fileName)
        {
            using (var excelEngine = new ExcelEngine())
            {
                IApplication application = excelEngine.Excel;
                IWorkbook workbook = application.Workbooks.Create(1);
                var worksheet = workbook.Worksheets[0];
                worksheet.Name = "Trace Data";
                // Put deviceName in A1
                worksheet.Range[1, 1].Text = Resources.Export_XL_DeviceName;
                // Put actual deviceName in B1
                worksheet.Range[1, 2].Text = domainId;
                // Put date/time in A3
                worksheet.Range[3, 1].Text = Resources.Export_DateTime;
                //Put actual time in B3
                worksheet.Range[3, 2].Text = DateTime.Now.ToString();
                // Put computer name in A4
                worksheet.Range[4, 1].Text = Resources.Export_XL_ComputerName;
                // Put actual computer name in B4
                worksheet.Range[4, 2].Text = Environment.MachineName;
                // Put Trace Data in A6
                worksheet.Range[6, 1].Text = Resources.Export_TraceData;
                // x is the left column and y1 the right column of the current trace's pair, and
                // both advance by three per exported trace. Example: the first trace uses columns
                // 1 and 2, the second 4 and 5 and the third 7 and 8, leaving one empty column
                // between traces.
                int x = 1;
                // original Y cell is 2
                int y1 = 2;
                int parameterIndex = 1;
                int y;
                foreach (var traceData in list)
                {
                    if ((traceData.Type != TraceType.Free) && (traceData.RealData.Count != 0))
                    {
                        worksheet.Range[8, x].Text = Resources.Export_XL_Parameter;
                        worksheet.Range[8, y1].Text = GetParameterName(traceData);
                        worksheet.Range[9, x].Text = Resources.Export_XL_Comment;
                        worksheet.Range[9, y1].Text = traceData.Comments;
                        worksheet.Range[10, x].Text = string.Format(Resources.Export_Time, traceData.AxisLabelX);
                        // An empty Y axis label selects the Export_Value1 format; otherwise
                        // Export_Value is used.
                        worksheet.Range[10, y1].Text = string.IsNullOrEmpty(traceData.AxisLabelY) ? string.Format(Resources.Export_Value1, traceData.AxisLabelY) : string.Format(Resources.Export_Value, traceData.AxisLabelY);
                        // The points of every trace start at row 11, so traces of different
                        // lengths end at different rows.
                        y = 11;
                        parameterIndex++;
                        foreach (var val1 in traceData.RealData)
                        {
                            // Keys and values are written as text formatted in the current
                            // culture, unlike the invariant culture used by the other formats.
                            worksheet.Range[y, x].Text = val1.Key.ToString();
                            worksheet.Range[y, y1].Text = val1.Value.ToString();
                            y++;
                        }
                        x = x + 3;
                        y1 = y1 + 3;
                    }
                }
                worksheet.Range[1, 1].AutofitColumns();
                worksheet.Range[20, 30].AutofitColumns();
                workbook.SaveAs(fileName);
                workbook.Close();
            }
        }

        /// <summary>
        /// Plain text format: same layout as the ASCII format, but the column heading is built from
        /// the literal words Time and Value with the axis labels in parentheses rather than from
        /// the resources.
        /// </summary>
        private static void WriteTextFile(string domainId, string deviceName, string usedDevice, IEnumerable<TraceData> list, string fileName)
        {
            using (TextWriter writer = new StreamWriter(fileName))
            {
                writer.Write(Resources.Export_DeviceName);
                writer.WriteLine(domainId);
                writer.Write(Resources.Export_DateTime + " : ");
                writer.WriteLine(DateTime.Now);
                writer.Write(computerName);
                writer.WriteLine(Environment.MachineName);
                writer.WriteLine("    ");
                writer.WriteLine(Resources.Export_TraceData);
                int parameterIndex = 1;
                foreach (var traceData in list)
                {
                    if ((traceData.Type != TraceType.Free) && (traceData.RealData.Count != 0))
                    {
                        writer.WriteLine("----------------------------------------");
                        writer.Write("Parameter " + parameterIndex + " :  ");
                        writer.WriteLine(GetParameterName(traceData));
                        writer.Write("Comment:    ");
                        writer.WriteLine(traceData.Comments);
                        writer.WriteLine("   ");
                        writer.WriteLine("Time (" + traceData.AxisLabelX + ")                     Value (" + traceData.AxisLabelY + ")");
                        writer.WriteLine("----------------------------------------");
                        foreach (var val1 in traceData.RealData)
                        {
                            writer.Write(val1.Key.ToString(CultureInfo.InvariantCulture));
                            writer.Write("                              ");
                            writer.WriteLine(val1.Value.ToString(CultureInfo.InvariantCulture));
                        }
                        writer.WriteLine("  ");
                        parameterIndex++;
                    }
                }
                writer.Close();
            }
        }

        /// <summary>
        /// Picks the label for a trace: its Name when set, otherwise the result of
        /// Utility._GetIdFromModelParameterPath on the parameter path, and the raw ParameterPath
        /// when that result is null or empty. Example: a trace with an empty Name whose path yields
        /// an empty result is labelled with the path itself.
        /// </summary>
        private static string GetParameterName(TraceData traceData)
        {
            string parameterName = string.Empty;
            if (string.IsNullOrEmpty(traceData.Name))
            {
                parameterName = Utility._GetIdFromModelParameterPath(traceData.ParameterPath);
                if (string.IsNullOrEmpty(parameterName))
                    parameterName = traceData.ParameterPath;
            }
            else
                parameterName = traceData.Name;
            return parameterName;

        }
    }
}
