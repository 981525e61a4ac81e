/*
 * Exposes the HMI's screen provider and files manager through a COM-visible dual interface
 * identified by a fixed GUID.
 */
using System.Runtime.InteropServices;
using CommonTools.IO;
using TechnologicalKernel.Functions;

namespace TechnologicalKernel.DtmCore
{
    /// <summary>
    ///   Entry point of the HMI.
    /// </summary>
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [ComVisible(true)]
    [Guid("C0C0B9D1-8FAD-460e-B738-5E717DBF5F03")]
    public interface IHMIEntryPoint
    {
        IScreenProvider GetScreenProvider();

        IFilesManager GetFilesManager();
    }
}
