using System;

namespace ArchitectureLayer.Architecture.Attributes
{
    /// <summary>
    ///Attribut indiquant qu'un service est un service par défaut, qui peut ou non être surchargé
    /// </summary>
    public class DefaultServiceAttribute : Attribute
    {
        private readonly bool canBeOverriden;

        /// <summary>
        /// True means a replacement service may override this default.
        /// </summary>
        public DefaultServiceAttribute(bool canBeOverriden)
        {
            this.canBeOverriden = canBeOverriden;
        }

        public bool CanBeOverriden()
        {
            return canBeOverriden;
        }
    }
}
