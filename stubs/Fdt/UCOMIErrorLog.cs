// Stand-in for the COM interop interface IErrorLog (UCOMIErrorLog) of the FDT interop assembly.
namespace Jigfdt.COMInterop
{
    public interface UCOMIErrorLog
    {
    }
}
