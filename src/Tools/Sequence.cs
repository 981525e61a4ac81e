/*
 * Times one logged step. The constructor starts a stopwatch and stamps the start time, and
 * StopSequence later stops the stopwatch and stores the elapsed time and the process working set.
 * Fields are public, so callers read the results directly.
 */
using System;
using System.Diagnostics;

namespace Tools
{
    /// <summary>
    /// Sequence logger for performance
    /// </summary>
    public class Sequence
    {
        public string Id;
        public State state;
        public string name;
        public int startTime;
        public int stopTime;
        public double duration;

        public double RAMComsuption;

        public ushort level;
        public ushort deep;
        public string remarks;
        public DateTime time;

        private Stopwatch sw;


        public Sequence(string Id, string name, ushort level, string remark, ushort deep)
        {
            this.Id = Id;
            this.name = name;
            this.level = level;
            this.deep = deep;
            this.sw = Stopwatch.StartNew();
            this.state = State.Start;
            this.remarks = remark;
            this.time = DateTime.Now;

        }

        /// <summary>
        /// Stop sequence
        /// </summary>
        public void StopSequence()
        {
            state = State.Stop;
            sw.Stop();
            // ElapsedMilliseconds is whole milliseconds, so a 0.7 ms step is stored as 0.
            duration = (double)sw.ElapsedMilliseconds;
            // Holds the whole working set in bytes at stop time, not a difference from the start.
            RAMComsuption = Environment.WorkingSet;
        }
    }
}
