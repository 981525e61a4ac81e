// Stand-in for the FDT interop interface IFdtContainer: the frame services a DTM asks for.
namespace Jigfdt.Fdt100
{
    public interface IFdtContainer
    {
        bool SaveRequest(string systemTag);
        bool LockDataSet(string systemTag);
        bool UnlockDataSet(string systemTag);
    }
}
