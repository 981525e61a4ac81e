/*
 * Describes a data type: it keeps a default value string under a lock on the instance and matches
 * other types by equal Id. Subclasses supply the range text, attribute creation and parse checks.
 * Unless overridden, Initialize does nothing, GetDefaultRange returns null, and CreateValueRange
 * and ParseStringValue throw NotImplementedException.
 */
using System.Xml;
using ParametersManager.Descriptors.Attributes;
using ParametersManager.Descriptors.Loaders.File;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Ranges;

namespace ParametersManager.Descriptors.DataTypes
{
    public abstract class DataType : Descriptor, IDataType
    {
        /// <summary>
        /// Starts empty, so a type built with only an Id reports an empty default until
        /// SetDefaultValue or Initialize changes it.
        /// </summary>
        private string defaultValue = string.Empty;

        protected DataType(string myId)
            : base(myId)
        {}

        protected DataType(string myId, string myDefaultValue, string myRange)
            : base(myId)
        {
            lock (this)
            {
                defaultValue = myDefaultValue;
            }
        }

        public string GetDefaultValue()
        {
            lock (this)
            {
                return defaultValue;
            }
        }

        public virtual void Initialize(XmlElement dataTypeElement)
        {
            lock (this)
            {
                //Default does nothing
            }
        }

        /// <summary>
        /// Compares Ids only, so a type supports just the types that share its Id; subclasses
        /// override this to accept wider families.
        /// </summary>
        public virtual bool SupportsType(IDataType targetType)
        {
            lock (this)
            {
                return Id.Equals(targetType.Id);
            }
        }

        public void SetDefaultValue(string defaultValue)
        {
            lock (this)
            {
                this.defaultValue = defaultValue;
            }
        }

        public abstract string GetRange();

        /// <summary>
        /// Subclasses that support numeric ranges must override this, since the base call always
        /// throws.
        /// </summary>
        public virtual NumericRange CreateValueRange(object minValue, object maxValue)
        {
            throw new System.NotImplementedException("Range has no default implementation.");
        }

        /// <summary>
        /// A null result means the type has no default range.
        /// </summary>
        public virtual Range GetDefaultRange()
        {
            return null;
        }

        public abstract Attribute InstantiateAttribute(string attributeId, bool asConstant, string initialValue);

        public abstract bool CanParse(string value);

        public virtual object ParseStringValue(string valueToParse)
        {
            throw new System.NotImplementedException("Parse has no default implementation.");
        }
    }
}
