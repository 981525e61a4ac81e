using System;
using System.ComponentModel;
using Attribute = System.Attribute;

namespace GUILibraryInterfaces.Common
{
    /// <summary>
    /// Makes a property browsable while the boolean property it names is true.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class DynamicBrowsableAttribute : DependsOnPropertyAttribute
    {
        public DynamicBrowsableAttribute(string property)
            : base(property)
        {
        }

        protected override Attribute OnEvaluateCoplete(object value)
        {
            return (value is bool && (bool)value) ? BrowsableAttribute.Yes : BrowsableAttribute.No;
        }
    }
}
