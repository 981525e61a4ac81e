// Stand-in for the FDT interop interface IDtmOnlineDiagnosis (the DTM implements it; no member is called yet).
namespace Jigfdt.Fdt100
{
    public interface IDtmOnlineDiagnosis
    {
    }
}
