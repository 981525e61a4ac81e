/*
 * Abstract base for writers of file contents. Derived classes encode content to bytes, report
 * whether given data can be written and write it, and they receive the kernel through a set-only
 * property.
 */
using ArchitectureLayer.Architecture;

namespace ParametersManager.Valorizations.Files
{
    public abstract class FileEncoder
    {
        protected IKernel kernel;

        public IKernel Kernel
        {
            set
            {
                this.kernel = value;
            }
        }

        abstract public byte[] EncodeContent(IFileContent fileToEncode);

        abstract public bool CanWriteData(IFileContent fileToWriteOn, byte[] fileData);

        abstract public void WriteInFile(IFileContent fileToEncode, byte[] fileData);             
    }
}
