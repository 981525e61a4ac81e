using System;
namespace RENLAVO.SystemProtocol.Requests.FileTransfert
{
    class FileResponseData
    {
        private readonly bool success;

        /// <summary>
        /// Success is fixed at construction; Data holds the values of the request that built this
        /// object.
        /// </summary>
        public FileResponseData(bool success)
        {
            this.success = success;
        }

        public bool Success
        {
            get { return success; }
        }

        public object ErrorObject
        {
            get;
            set;
        }
        public Object[] Data
        {
            get;
            private set;
        }

        /// <summary>
        /// Called by the FileRequest class to add the data limbs
        /// </summary>
        /// <param name="data"></param>
        public void SetData(params Object[] data)
        {
            this.Data = data;
        }
    }
}
