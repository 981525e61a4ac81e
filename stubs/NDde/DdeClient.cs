// Stands in for the NDde DDE client (not served by NuGet): no DDE server answers on this machine, so Connect fails with a DdeException and the caller takes its fallback.
using System;

namespace NDde.Client
{
    public class DdeClient : IDisposable
    {
        public DdeClient(string service, string topic)
        {
            Service = service;
            Topic = topic;
        }

        public string Service { get; private set; }

        public string Topic { get; private set; }

        public bool IsConnected { get; private set; }

        public void Connect()
        {
            throw new DdeException("No DDE server " + Service + "|" + Topic + " is running.");
        }

        public void Execute(string command, int timeout)
        {
            if (!IsConnected)
                throw new DdeException("The client is not connected.");
        }

        public void Disconnect()
        {
            IsConnected = false;
        }

        public void Dispose()
        {
            Disconnect();
        }
    }
}
