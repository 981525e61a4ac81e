using System.IO;

namespace LocalizationTools
{
    public class FileLog : ILog
    {
        private StreamWriter sw;


        public FileLog(string file_p)
        {
            // FileMode.Create truncates an existing file.
            FileStream file = new FileStream(file_p, FileMode.Create);
            sw = new StreamWriter(file);
        }

        #region ILog Members

        public void Log(string message)
        {
            // Lines are buffered and reach the file only when the writer is flushed.
            sw.WriteLine(message);
        }

        #endregion
    }
}
