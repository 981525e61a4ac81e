namespace Oscilloscope.Graph.Components
{
	using System;

	/// <summary>
	/// Names the trace (and its channel, when known) that a chart event is about.
	/// </summary>
	public class TraceEventArgs : EventArgs
	{
		public TraceEventArgs(string channelId, string traceId)
		{
			ChannelId = channelId;
			TraceId = traceId;
		}

		public string ChannelId { get; private set; }

		public string TraceId { get; private set; }
	}
}
