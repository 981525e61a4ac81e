using System.Collections.Generic;
using ParametersManager.Descriptors.Loaders.File;

namespace ParametersManager.Descriptors.File
{
    //Interface of a file descriptor: a named and versioned list of model references
    public interface IFileDescriptor
    {
        //Name of the file
        string GetName();

        //Version of the file
        string GetVersion();

        //References whose values make the content of the file
        IEnumerable<ReferenceDescription> GetContent();
    }
}
