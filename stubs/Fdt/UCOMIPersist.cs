// Stand-in for the COM interop interface IPersist (UCOMIPersist) of the FDT interop assembly.
using System;

namespace Jigfdt.COMInterop
{
    public interface UCOMIPersist
    {
        void GetClassID(out Guid pClassID);
    }
}
