/*
 * Empty abstract base; PhysicalProtocol.Connect compares instances with Equals to reuse
 * connections.
 */
namespace RENLAVO.ProtMgr.Communication
{
    public abstract class ConnectionParams
    {
        protected ConnectionParams()
        {
        }
    }
}
