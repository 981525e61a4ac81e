using System;

namespace ArchitectureLayer.Architecture.Attributes
{
    /// <summary>
    /// ConsumedPort decoracter used to declare/describe the Consumed ports in a functionnal block.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, Inherited = false, AllowMultiple = false)]
    public class ConsumedPort : FunctionalPortAttribute
    {
        /// <summary>
        /// Tests if a this Port have to be initialized before all FBs
        /// Therefore the flag of configured attribute is memorised.
        /// </summary>
        private bool initializationRequired;

        /// <summary>
        /// Initializes a new instance of the ConsumedPort.
        /// </summary>
        /// <param name="publishedPortId">Literraly name of the port wich is consumed by this.</param>
        public ConsumedPort(string publishedPortId, InitializationRequired initializationIsRequired = InitializationRequired.YES)
            : base (publishedPortId)
        {
            // Any value other than InitializationRequired.YES yields false, so only YES (also
            // when the value is left out) marks the port as needing initialization before all FBs.
            initializationRequired = initializationIsRequired.Equals(InitializationRequired.YES);
        }

        /// <summary>
        /// Gets a value indicating whether a this Port have to be initialized before all FBs
        /// </summary>
        public bool InitializationIsRequired
        {
            // Fixed at construction. The attribute exposes no setter, so the flag cannot change
            // after the field is decorated.
            get { return initializationRequired; }
        }
    }
}
