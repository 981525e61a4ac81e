using System;

namespace RENLAVO.SystemProtocol.Requests.FileTransfert
{
    /// <summary>
    ///     This class contains all of the data usable by a FileRequest object.
    /// </summary>
    internal class FileRequestData
    {
        private readonly byte destinationAddress;
        private readonly byte portId;
        private readonly byte socketId;
        private readonly byte sourceAddress;

        /// <summary>
        ///     Initialize a FileRequestData.
        /// </summary>
        /// <param name="destinationAddress">Address of the IOC that receive the request.</param>
        /// <param name="sourceAddress">Address of the IOC that send the request.</param>
        /// <param name="socketId">ScoketId to use by the messaging protocol.</param>
        /// <param name="portId">PortId to use by the messaging protocol.</param>
        public FileRequestData(byte destinationAddress, byte sourceAddress, byte socketId, byte portId)
        {
            this.destinationAddress = destinationAddress;
            this.sourceAddress = sourceAddress;
            this.socketId = socketId;
            this.portId = portId;
        }

        /// <summary>
        ///     Address of the IOC that receive the request.
        /// </summary>
        public byte DestinationAddress
        {
            get { return destinationAddress; }
        }

        /// <summary>
        ///     Address of the IOC that send the request.
        /// </summary>
        public byte SourceAddress
        {
            get { return sourceAddress; }
        }

        /// <summary>
        ///     ScoketId to use by the messaging protocol.
        /// </summary>
        public byte SocketId
        {
            get { return socketId; }
        }

        /// <summary>
        ///     PortId to use by the messaging protocol.
        /// </summary>
        public byte PortId
        {
            get { return portId; }
        }

        /// <summary>
        ///     Data of the file.
        /// </summary>
        public byte[] Data { get; private set; }

        /// <summary>
        ///     Set the data of the file.
        /// </summary>
        /// <param name="data">New data of the file.</param>
        public void SetData(params byte[] data)
        {
            Data = data;
        }

        /// <summary>
        ///     Add data at the end of the current file data content.
        /// </summary>
        /// <param name="data">Data to add at the of end of the file data content.</param>
        public void AddData(params byte[] data)
        {
            // Adds the new bytes to the end by building a new array. A null Data counts as empty,
            // and a null argument throws.
            int initialSize = 0;
            int offset = 0;
            if (Data != null)
            {
                offset = Data.Length;
                initialSize += offset;
            }
            initialSize += data.Length;
            // For example, 3 existing bytes plus 2 new ones give a 5-byte array, with the new
            // bytes at offsets 3 and 4.
            byte[] result = new byte[initialSize];
            if (Data != null)
            {
                Data.CopyTo(result, 0);
            }
            data.CopyTo(result, offset);
            Data = result;
        }
    }
}
