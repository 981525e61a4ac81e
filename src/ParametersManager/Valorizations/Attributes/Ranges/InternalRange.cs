/*
 * Holds the two lists a Range works on, allowed value ranges and forbidden value ranges, and can
 * clone itself into a copy that shares no list with the original.
 */
using System.Collections.Generic;

namespace ParametersManager.Valorizations.Attributes.Ranges
{
    public class InternalRange : Tools.Cloneable<InternalRange>
    {
        private List<IValueRange> allowedValues = new List<IValueRange>();
        private List<IValueRange> forbiddenValues = new List<IValueRange>();

        public List<IValueRange> AllowedValues
        {
            get { return allowedValues; }
            set { allowedValues = value; }
        }

        public List<IValueRange> ForbiddenValues
        {
            get { return forbiddenValues; }
            set { forbiddenValues = value; }
        }

        /// <summary>
        /// Builds fresh lists and clones every entry, so a Range that copies a shared default
        /// before changing it leaves the default's lists and entries untouched.
        /// </summary>
        protected override void DeepCopyFrom(InternalRange toCopy)
        {
            allowedValues = new List<IValueRange>();
            foreach (IValueRange range in toCopy.AllowedValues)
                allowedValues.Add(range.Clone());

            forbiddenValues = new List<IValueRange>();
            foreach (IValueRange range in toCopy.ForbiddenValues)
                forbiddenValues.Add(range.Clone());
        }
    }
}
