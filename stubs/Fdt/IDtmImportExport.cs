// Stand-in for the FDT interop interface IDtmImportExport (the DTM implements it; the frame calls its export and import with a stream of its own).
using System.Runtime.InteropServices;

namespace Jigfdt.Fdt100
{
    public interface IDtmImportExport
    {
        bool Export(UCOMIStream stream);
        bool Import(UCOMIStream stream);
    }
}
