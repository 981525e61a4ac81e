using System;

namespace Servo4utils.Import
{
    /// <summary>
    /// A step of an import: what is being done and the percentage reached.
    /// </summary>
    public class ProgressEventArgs : EventArgs
    {
        public ProgressEventArgs(string progressState, int progressValue)
        {
            ProgressState = progressState;
            ProgressValue = progressValue;
        }

        public string ProgressState { get; private set; }

        public int ProgressValue { get; private set; }
    }
}
