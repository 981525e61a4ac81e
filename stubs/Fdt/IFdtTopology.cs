// Stand-in for the FDT interop interface IFdtTopology: the frame project tree.
namespace Jigfdt.Fdt100
{
    public interface IFdtTopology
    {
        string GetParentNodes(string systemTag);
        IDtm GetDtmForSystemTag(string systemTag);
        bool ReleaseDtmForSystemTag(string systemTag);
    }
}
