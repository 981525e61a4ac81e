using System.Linq;
using ArchitectureLayer.Architecture;

namespace RENLAVO.ProtMgr.Communication
{
    /// <summary>
    /// Request specific for physical protocol
    /// </summary>
    public abstract class SimpleRequestForPhysical : Request
    {
        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="id">Request id</param>
        /// <param name="kernel">Kernel</param>
        /// <param name="protocolOwner">Owner protocol</param>
        protected SimpleRequestForPhysical(string id, IKernel kernel, Protocol protocolOwner)
            : base(id, protocolOwner, kernel)
        { }

        #endregion Constructor

        /// <summary>
        /// Execute the request
        /// </summary>
        /// <param name="arguments">Request's arguments</param>
        /// <returns>Reponse arguments from request execution, null if there's no data transmitted</returns>
        public override object[] Execute(params object[] arguments)
        {
            // When the owner is a physical protocol without a sub, this goes to the external
            // "ComRequest" service using the PS3 string encoders below.
            return SendData(this, arguments);
        }
        
        /// <summary>
        /// Used only when the physical protocol has no sub; the result is the string passed to the
        /// communication service.
        /// </summary>
        public abstract string EncodeInPS3Format(object[] arguments);

        public abstract object[] DecodePS3Format(string response);

        /// <summary>
        /// A physical request has no native frame of its own: it goes out in PS3 format, so the
        /// encoder yields null and nothing is encapsulated.
        /// </summary>
        public override byte[] EncodeInNativeFormat(params object[] arguments)
        {
            return null;
        }

        public override object[] DecodeFromNativeFormat(byte[] response)
        {
            return null;
        }
    }
}
