using System.Collections.Generic;
using ParametersManager.Descriptors.Loaders.File;

namespace ParametersManager.Descriptors.File
{
    /// <summary>
    /// Describes a file of the model: its name, its version and the references (attributes,
    /// configurations, groups) whose values it holds, in order.
    /// </summary>
    public sealed class FileDescriptor : IFileDescriptor
    {
        private readonly string name;
        private readonly string version;
        private readonly List<ReferenceDescription> content = new List<ReferenceDescription>();

        public FileDescriptor(string name, string version)
        {
            this.name = name;
            this.version = version;
        }

        public void AddContent(ReferenceDescription reference)
        {
            lock (content)
            {
                content.Add(reference);
            }
        }

        public string GetName()
        {
            return name;
        }

        public string GetVersion()
        {
            return version;
        }

        public IEnumerable<ReferenceDescription> GetContent()
        {
            lock (content)
            {
                return new List<ReferenceDescription>(content);
            }
        }
    }
}
