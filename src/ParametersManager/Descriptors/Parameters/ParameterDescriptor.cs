/*
 * Describes a parameter that may derive from a template descriptor, which is also passed to the
 * attribute-set base. It holds a write-once reference to the parameter that owns its static
 * attributes. It also carries a persistence flag that starts as true.
 */
using ParametersManager.Descriptors.Attributes;
using ParametersManager.Valorizations.Parameters;

namespace ParametersManager.Descriptors.Parameters
{
    /// <summary>
    /// Summary description for ParameterDescriptor.
    /// </summary>
    internal class ParameterDescriptor : AttributeSetDescriptor, IParameterDescriptor
    {
        private readonly ParameterDescriptor template;
        private IParameter ownerOfStaticAttributes;
        private bool persistent = true;

        public ParameterDescriptor(string myId, ParameterDescriptor myTemplate)
            : base(myId, myTemplate)
        {
            lock (this)
            {
                template = myTemplate;
            }
        }

        #region IParameterDescriptor Members

        public IParameterDescriptor GetTemplate()
        {
            lock (this)
            {
                return template;
            }
        }

        public IParameter OwnerOfStaticAttributes
        {
            get
            {
                lock (this)
                {
                    return ownerOfStaticAttributes;
                }
            }
            // The first non-null assignment wins: later assignments are ignored while a value is
            // held, and assigning null leaves the field unchanged.
            set
            {
                lock (this)
                {
                    if (ownerOfStaticAttributes == null)
                    {
                        ownerOfStaticAttributes = value;
                    }
                }
            }
        }

        public bool IsPersistent
        {
            // Defaults to true through the field initializer.
            get { return persistent; }

            set { persistent = value; }
        }

        #endregion
    }
}
