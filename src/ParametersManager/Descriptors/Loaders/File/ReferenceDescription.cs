/*
 * Base for descriptions that create file content elements for a model through CreateNew.
 * Subclasses share a protected object for locking.
 */
using System.Collections.Generic;
using ParametersManager.Valorizations.Files;
using ParametersManager.Valorizations.Model;

namespace ParametersManager.Descriptors.Loaders.File
{
    public abstract class ReferenceDescription
    {
        protected object lockObject = new object();

        protected ReferenceDescription()
        {}

        public abstract IEnumerable<FileContentElement> CreateNew(IModel model);
    }
}
