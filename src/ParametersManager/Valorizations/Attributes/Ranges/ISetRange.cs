using System.Collections.Generic;

namespace ParametersManager.Valorizations.Attributes.Ranges
{
    //Interface of a set of values
    public interface ISetRange : IValueRange
    {
        //The values of the set, in insertion order
        List<object> Values { get; }
    }
}
