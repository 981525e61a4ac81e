/*
 * A plain list of file descriptors; List<T> supplies all of its behavior.
 */
namespace ParametersManager.Descriptors.File
{
    using System.Collections.Generic;

    internal sealed class FileDescriptors : List<IFileDescriptor>
    {
        public FileDescriptors()
            : base()
        { }
    }
}
