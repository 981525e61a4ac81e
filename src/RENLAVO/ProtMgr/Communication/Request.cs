using System.Linq;
using ArchitectureLayer.Architecture;

namespace RENLAVO.ProtMgr.Communication
{
    /// <summary>
    /// Communication request
    /// </summary>
    public abstract class Request
    {
        #region Attributs
        /// <summary>
        /// The protocol whose SendData this request uses.
        /// </summary>
        protected Protocol requestOwner;
        private readonly string requestId;
        protected IKernel kernel;
        #endregion Attributs

        #region Properties
        /// <summary>
        /// Request Id
        /// </summary>
        public string Id
        {
            get { return requestId; }
        }
        #endregion Properties

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="requestId">Request Id</param>
        /// <param name="owner">Request owner</param>
        /// <param name="kernel">Kernel</param>
        protected Request(string requestId, Protocol owner, IKernel kernel)
        {
            requestOwner = owner;
            this.requestId = requestId;
            this.kernel = kernel;
        }


        /// <summary>
        /// Execute the request
        /// </summary>
        /// <param name="arguments">Request's arguments</param>
        /// <returns>Reponse arguments from request execution</returns>
        public abstract object[] Execute(params object[] arguments);

        /// <summary>
        /// Encode request in native format of protocol
        /// </summary>
        /// <param name="arguments">Arguments to convert</param>
        /// <returns>Arguments convert in native protocol format</returns>
        public abstract byte[] EncodeInNativeFormat(params object[] arguments);

        /// <summary>
        /// Decode request from native format of protocol
        /// </summary>
        /// <param name="response">Arguments to convert</param>
        /// <returns>Arguments convert from native protocol format, null if response is null </returns>
        public abstract object[] DecodeFromNativeFormat(byte[] response); 
        /// <summary>
        /// Routes through the owner's SendData, which may be the PhysicalProtocol override with its
        /// lock.
        /// </summary>
        protected object[] SendData(Request request, object[] arguments)
        {
            return requestOwner.SendData(request, arguments);
        }
    }
}
