// Stand-in for the FDT interop interface IDtmOnlineDiagnosis: the online compare of the project with the device.
namespace Jigfdt.Fdt100
{
    public interface IDtmOnlineDiagnosis
    {
        string Compare();
    }
}
