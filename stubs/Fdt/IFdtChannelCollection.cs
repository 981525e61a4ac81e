// Stand-in for the FDT interop interface IFdtChannelCollection.
namespace Jigfdt.Fdt100
{
    public interface IFdtChannelCollection
    {
        int Count { get; }
    }
}
