using System.Collections.Generic;

namespace ParametersManager.Architecture
{
    //Handler called when data types are added to or removed from a parameters manager
    public delegate void SupportedTypesHandler(IParametersManagerPort sender, IList<string> dataTypes);
}
