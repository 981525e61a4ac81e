namespace ParametersManager.Descriptors.Configurations
{
    using System.Collections.Generic;

    using global::Tools.Collection;

    /// <summary>
    /// Stores all config descriptors existing in the system.
    /// </summary>
    internal sealed class ConfigurationDescriptors : DescriptorsList<IConfigurationDescriptor>
    {
        /// <summary>
        /// Get the root descriptors.
        /// </summary>
        /// <returns>The root descriptors.</returns>
        public List<IConfigurationDescriptor> GetRootDescriptors()
        {
            // Holds the list lock while filtering, so the selection sees a consistent set of
            // descriptors.
            lock (this.lockObject)
            {
                // Define the validator used to select root descriptors.
                RootConfigurationValidator myValidator = new RootConfigurationValidator();

                // Select descriptors.
                List<IConfigurationDescriptor> myDescriptors = BuildCustomDescriptorsList(myValidator);

                // The result holds only the descriptors whose IsRoot is true; it is empty when
                // there are none.
                return myDescriptors;
            }
        }

        /// <summary>
        /// Describes object which allows to know if a root descriptor has been selected.
        /// </summary>
        private class RootConfigurationValidator : DescriptorsList<IConfigurationDescriptor>.IDescriptorValidator
        {
            /// <summary>
            /// Indicates if a descriptor is valid or not.
            /// </summary>
            /// <param name="descriptor">Descriptor to see if it is valid.</param>
            /// <returns>True if the descriptor is valid, false otherwise.</returns>
            public bool IsValid(IConfigurationDescriptor descriptor)
            {
                // The root flag is the only selection rule used.
                return descriptor.IsRoot;
            }
        }
    }
}
