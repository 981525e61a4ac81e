namespace RENLAVO.SysDev.Architecture
{
    /// <summary>Handler called when the system device has applied a topology. </summary>
    public delegate void TopologyApplied();
}
