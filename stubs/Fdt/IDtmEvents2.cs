// Stand-in for the FDT interop interface IDtmEvents2.
namespace Jigfdt.Fdt100
{
    public interface IDtmEvents2
    {
        void OnStateChanged(string systemTag, string stateTransition);
    }
}
