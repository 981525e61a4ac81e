/*
 * Carries, for a keep-trace change event, the affected channel's data together with the new
 * keep-trace flag; both are fixed at construction and only readable afterwards.
 */
using System;

namespace ScopeGUI.Architecture.ScopeModel {
    public class KeepTraceChangedEventArgs : EventArgs {
        private readonly ChannelData channelInfoData;
        private readonly bool keepTraceActive;

        public KeepTraceChangedEventArgs(ChannelData channelData, bool keepTrace) {
            channelInfoData = channelData;
            keepTraceActive = keepTrace;
        }

        public ChannelData ChannelInfoData {
            get { return channelInfoData; }
        }

        public bool KeepTraceActive {
            get { return keepTraceActive; }
        }
    }
}
