using System;
using Localization.Tools.Filter;
using ParametersManager.Valorizations.Attributes;

namespace LocalizationTools
{
    /// <summary>
    /// Attribute filter that extract attributes flagged with IsLocalizable = true.
    /// If the attribute has also a category set to "Drive", then nothing is extracted.
    /// </summary>
    public class LocalizableAttributeFilter : IAttributeFilter
    {
        #region IAttributeFilter Members

        /// <summary>
        /// Virtual so that subclasses can narrow the selection; the attribute must not be null.
        /// </summary>
        public virtual bool accepts(IExtendedAttribute attribute_p, object customData_p)
        {
            IAttribute localizableAttribute = attribute_p.GetProperty("IsLocalizable");
            bool isLocalizable = (null != localizableAttribute) && localizableAttribute.AsBoolean();

            if(isLocalizable)
            {                                
                IAttribute categoryAttribute = attribute_p.GetProperty("Category");
                

                // Do not translate drives which don't have a drive area menu yet...
                if (null != categoryAttribute && "Drive".Equals(categoryAttribute.AsString()))
                {
                    isLocalizable = false;
                }
            }

            return isLocalizable;
        }

        #endregion
    }
}
