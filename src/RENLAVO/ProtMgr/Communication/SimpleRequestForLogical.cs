using System.Linq;
using ArchitectureLayer.Architecture;
                
namespace RENLAVO.ProtMgr.Communication
{
    /// <summary>
    /// Logical protocol request
    /// </summary>
    public abstract class SimpleRequestForLogical : Request
    {
        #region Constructor
        
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="id">request id</param>
        /// <param name="kernel">kernel</param>
        /// <param name="ownerProtocol">owner protocol</param>
        protected SimpleRequestForLogical(string id, IKernel kernel, Protocol ownerProtocol)
            : base(id, ownerProtocol, kernel)
        {
        }

        #endregion Constructor
        /// <summary>
        /// Execute the request
        /// </summary>
        /// <param name="arguments">request's arguments</param>
        /// <returns>Reponse arguments from request execution, null if there's no data transmitted</returns>
        public override object[] Execute(params object[] arguments)
        {
            // Sends through the owner, whose chain wraps the frame on the way down and unwraps the
            // reply on the way up.
            return requestOwner.SendData(this, arguments);
        }
    }
}
