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
            sw.AutoFlush = true;
        }

        #region ILog Members

        public void Log(string message)
        {
            // The writer flushes after each write, so every line reaches the file.
            sw.WriteLine(message);
        }

        #endregion
    }
}
