/*
 * Plain containers for a named template and its attributes, each attribute marked as localizable
 * or not. Templates can be merged by copying another template's attribute list.
 */
using System.Collections.Generic;

namespace Localization.Tools.src.PM
{
    public class PMAttribute
    {
        public string name = "";
        public bool localizable = false;

        public PMAttribute()
        {
        }

        public PMAttribute(string n, bool _localizable)
        {
            name = n;
            localizable = _localizable;
        }
    }

    public class PMTemplate
    {
        public string name;
        public List<PMAttribute> Attributes = new List<PMAttribute>();

        public PMTemplate(string n)
        {
            name = n;
        }

        public void AddAttribute(PMAttribute att)
        {
            Attributes.Add(att);
        }

        public void AddTemplate(PMTemplate temp)
        {
            // The same PMAttribute objects are shared with the source template rather than copied,
            // and attributes with the same name are not checked for.
            foreach (PMAttribute att in temp.Attributes)
                Attributes.Add(att);
        }
    }
}
