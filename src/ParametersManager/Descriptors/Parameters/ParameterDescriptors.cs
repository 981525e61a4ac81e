using System.Collections.Generic;

namespace ParametersManager.Descriptors.Parameters
{
    /// <summary>
    /// List of Parameter Descriptors
    /// </summary>
    internal class ParameterDescriptors : DescriptorsList<IParameterDescriptor>
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ParameterDescriptors()
            : base()
        {
        }
    }
}
