/*
 * Returns only the group descriptors marked as root, by filtering the inherited list through a
 * validator that checks IsRoot.
 */
using System.Collections.Generic;

namespace ParametersManager.Descriptors.Groups {
    /// <summary>
    /// Liste des descripteurs de groupes
    /// </summary>
    internal sealed class GroupDescriptors : DescriptorsList<IGroupDescriptor> {
        public List<IGroupDescriptor> GetRootDescriptors() {
            lock (lockObject) {
                var descriptorValidator = new RootGroupValidator();

                return BuildCustomDescriptorsList(descriptorValidator);
            }
        }

        /// <summary>
        /// Holds no state; a new instance is created on each GetRootDescriptors call.
        /// </summary>
        private class RootGroupValidator : IDescriptorValidator {
            #region IDescriptorValidator Membres

            public bool IsValid(IGroupDescriptor descriptor) {
                return descriptor.IsRoot;
            }

            #endregion
        }
    }
}
