/*
 * Writes each StringData as one tab-separated line of Id, OrgValue and Comment, in the
 * collection's order, then flushes. The writer is never closed, so the stream stays open.
 */
using System.Collections.Generic;
using System.IO;

namespace LocalizationTools
{
	/// <summary>
	/// Write selected strings in a file.
	/// </summary>
	public class StringExporter
	{
		private TextWriter output;

		public StringExporter(Stream output_p)
		{
			output = new StreamWriter(output_p);
		}
		
		public void exportData(ICollection<StringData> data_p)
		{
			var strings = new List<StringData>(data_p);
			
			strings.ForEach(writeData);
			output.Flush();
		}
		
		private void writeData(StringData data_p)
		{
			output.WriteLine("{0}\t{1}\t{2}", data_p.Id, data_p.OrgValue, data_p.Comment);
		}
	}
}
