using System;
using System.IO;
using System.Diagnostics;
using System.Collections.Generic;
using System.Xml;

using CommonTools.Application;

namespace Tools
{

    /// <summary>
    /// Log class for performance
    /// </summary>
    public static class LogPerfo
    {
        private const string _APP_DATA_KEY = "Data";
        private const string _DEFAULT_VENDOR_NAME = "Zallanex Electric";

        /// <summary>
        /// List of all sequences launch
        /// </summary>
        private static List<Sequence> loggedSequences;

        /// <summary>
        /// Dictionnaire to retrieve sequence to stop
        /// </summary>
        private static Dictionary<string, Sequence> LogIdInProgress;

        private static StreamWriter writer;

        #region Log settings

        /// <summary>
        /// File path to write performance tests
        /// </summary>
        private static string filePath;

        /// <summary>
        /// Level of log which could be logged between 1min to 3 max
        /// </summary>
        private static ushort perfoLevelSupported;

        private static string appId;

        private static ushort initRamComsuption;
        #endregion Log settings

        /// <summary>
        /// Initialization of log
        /// </summary>
        [Conditional("LOGPERFO")]
        public static void InitializeLog(string dtmName)
        {
            appId = dtmName;
            // Working set in KB cast to ushort, so anything above 65535 KB wraps around; for
            // example 70000 KB is stored as 4464.
            initRamComsuption = (ushort)(Environment.WorkingSet / 1024);

            loggedSequences = new List<Sequence>();
            LogIdInProgress = new Dictionary<string, Sequence>();

            XmlDocument doc = new XmlDocument();
            // No resolver, so the config file cannot load outside entities or DTDs.
            doc.XmlResolver = null;

            string appdataPath = ApplicationInformation.GetAppInformation(_DEFAULT_VENDOR_NAME, appId, _APP_DATA_KEY);
            // The data path is joined with the file name directly, so it must end with a
            // separator.
            doc.Load(String.Format("{0}logConfig.xml", appdataPath));

            XmlNode configRootNode = doc.SelectSingleNode("Configuration");

            XmlNode logFileNode = configRootNode.SelectSingleNode("File");
            LogPerfo.filePath = logFileNode.Attributes["path"].Value;


            XmlNode logLevelNode = configRootNode.SelectSingleNode("PerfoLevel");
            string levelStr = logLevelNode.Attributes["level"].Value;
            // A missing or bad level leaves the value at 0, so only level 0 entries get logged.
            UInt16.TryParse(levelStr, out perfoLevelSupported);
        }

        /// <summary>
        /// Dispose log
        /// </summary>
        [Conditional("LOGPERFO")]
        public static void DisposeLog()
        {
            if (loggedSequences != null)
            {
                // The report is only written at dispose, so nothing reaches the file if the
                // process ends first.
                InitAndWriteHeader();
                if (writer != null)
                {
                    WriteInFileNoDeep();
                }
                loggedSequences = null;
                // If opening the file failed the writer is null, and no rows are written.
                if (writer != null)
                {
                    writer.Close();
                    writer = null;
                }
            }

        }

        [Conditional("LOGPERFO")]
        public static void LogUCEntry(string UCName, ushort level, string remarks)
        {
            // These overloads without an Id log nothing.
            return;
        }

        [Conditional("LOGPERFO")]
        public static void LogUCEntry(string UCName, ushort level)
        {
            return;
        }


        /// <summary>
        /// Log an entry as Id
        /// </summary>
        /// <param name="Id"></param>
        /// <param name="UCName"></param>
        /// <param name="level"></param>
        [Conditional("LOGPERFO")]
        public static void LogUCEntry(string Id, string UCName, ushort level)
        {
            LogUCEntry(Id, UCName, level, string.Empty);
        }

        /// <summary>
        /// Log an entry as Id
        /// </summary>
        /// <param name="Id"></param>
        /// <param name="UCName"></param>
        /// <param name="level"></param>
        /// <param name="remarks"></param>
        [Conditional("LOGPERFO")]
        public static void LogUCEntry(string Id, string UCName, ushort level, string remarks)
        {
        
            Object thisLock = Id;
            // Locking on the Id string only serializes callers that share the same string
            // instance; the shared list and dictionary are not guarded across different Ids.
            lock (thisLock)
            {
                try
                {
                    if (level <= perfoLevelSupported)
                    {
                        // The depth is the number of sequences open right now, so nesting follows
                        // open order, not any call tree.
                        Sequence seq = new Sequence(Id, UCName, level, remarks, (ushort)LogIdInProgress.Count);

                        if (!LogIdInProgress.ContainsKey(Id))
                        {
                            loggedSequences.Add(seq);
                            LogIdInProgress.Add(Id, seq);

                            // Get the deep of calls
                            if (deepMax < LogIdInProgress.Count)
                            {
                                deepMax = (ushort)LogIdInProgress.Count;
                            }
                        }
                        else
                        {
                            // A duplicate Id is not stored, so this remark is never written to the
                            // report.
                            seq.remarks = "A timer with the same Id was already launch, conflict during stop may occurs";
                        }


                    }
                }

                catch (Exception) // no check is done if an Id is called several time before the ending
                {
                }
            }
        }

        /// <summary>
        /// Log out of use case
        /// </summary>
        /// <param name="Id"></param>
        [Conditional("LOGPERFO")]
        public static void LogUCExit(string Id)
        {
            Object thisLock = Id;
            lock (thisLock)
            {
                try
                {
                    if (LogIdInProgress.ContainsKey(Id))
                    {
                        // Stopped sequences leave the dictionary but stay in the list, which is
                        // what the report reads.
                        LogIdInProgress[Id].StopSequence();
                        LogIdInProgress.Remove(Id);
                    }
                    
                }
                catch (Exception) // no check is done if an Id is called several time before the ending or Id does not exist
                {
                }
            }
        }


        #region Files manipulation

        /// <summary>
        /// Create the file and set the header
        /// </summary>
        private static void InitAndWriteHeader()
        {
            try
            {
                // Overwrites any file at that path each time the log is disposed.
                writer = new StreamWriter(filePath);

                writer.WriteLine("----------------------------------------");
                writer.WriteLine("    ");
                writer.WriteLine("Test Performance start at :" + DateTime.Now);
                writer.WriteLine("Machine Name : " + Environment.MachineName);
                writer.WriteLine("Number of Processors : " + Environment.ProcessorCount);
                writer.WriteLine("OS Version : " + Environment.OSVersion);
                writer.WriteLine("DTM : "+ appId);
                writer.WriteLine("    ");
                writer.WriteLine("Process RAM comsuption : " + initRamComsuption + " KB");
                writer.WriteLine("    ");
                writer.WriteLine("----------------------------------------");
                writer.WriteLine("    ");
            }
            catch (Exception)
            {
            }
        }

        private static ushort deepMax=0;

        /// <summary>
        /// Update the file regarding the list sequence in the dictionnary
        /// </summary>
        private static void WriteInFileNoDeep()
        {
            // create the head div
            string headDiv = "\tFunction\t";
            headDiv += "Remarks\tRAM Comsuption (KB)\tDuration (ms)";
            writer.WriteLine(headDiv);


            foreach (Sequence seq in loggedSequences)
            {
                string tab = "\t";// 1 tab following "ligne prefix"

                string div = String.Empty;
                for (UInt16 i = 0; i < seq.deep; i++)
                {
                    div += "       ";
                }

                if (seq.state == State.Stop)
                {
                    // Depth, name, remarks, RAM in KB, duration cast to ushort (so over 65535 ms
                    // it wraps), then the start time as seconds and milliseconds of the minute,
                    // without padding.
                    writer.WriteLine(seq.deep + tab + div + seq.name + "\t" + seq.remarks + "\t" + seq.RAMComsuption / 1024 + "\t" + (UInt16)seq.duration + "\t" + seq.time.Second + "." + seq.time.Millisecond);
                }
                else
                {
                    // Sequences never closed with LogUCExit are reported without timing or memory.
                    writer.WriteLine(seq.deep + tab + div + seq.name + "\tSequence started but never stopped");
                }

            }
        }
        #endregion
    }

}
