// Stand-in for the FDT interop interface IDtmDiagnosis.
namespace Jigfdt.Fdt100
{
    public interface IDtmDiagnosis
    {
        bool InitCompare(string systemTag);
        bool Compare();
        bool ReleaseCompare();
    }
}
