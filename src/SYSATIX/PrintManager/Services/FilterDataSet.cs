/*
 * Holds a filter attribute and its value, which only the constructor can assign because both
 * setters are private.
 */
using System;

namespace SYSATIX.PrintManager.Services
{
    public class FilterDataSet
    {
        public String FilterAttribute { get; private set; }
        public String FilterValue { get; private set; }

        public FilterDataSet(String filterAttribute, String filterValue)
        {
            FilterAttribute = filterAttribute;
            FilterValue = filterValue;
        }
    }
}
