// Stand-in for the FDT interop interface IFdtCommunicationEvents (the DTM lists it without answering any member, so the answers are in IFdtCommunicationEvents2).
namespace Jigfdt.Fdt100
{
    public interface IFdtCommunicationEvents
    {
    }
}
