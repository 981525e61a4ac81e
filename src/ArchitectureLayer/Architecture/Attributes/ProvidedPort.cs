using System;

namespace ArchitectureLayer.Architecture.Attributes
{
    /// <summary>
    /// ProvidedPort decoracter used to declare/describe the provided ports in a functional block.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, Inherited = false, AllowMultiple = false)]
    public class ProvidedPort : FunctionalPortAttribute
    {
        /// <summary>
        /// Initializes a new instance of the ProvidedPort.
        /// </summary>
        /// <param name="publishedPortId">Literraly name of the port produces by this.</param>
        public ProvidedPort(string publishedPortId) : base(publishedPortId){}
    }
}
