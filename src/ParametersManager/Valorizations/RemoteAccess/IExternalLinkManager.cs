using System;
using ParametersManager.Descriptors.RemoteAccess;

namespace ParametersManager.Valorizations.RemoteAccess
{
    // Interface for management of external key connections
    interface IExternalLinkManager
    {
        // Type of connection
        ExternalLinkData.LinkType LinkType { get; }

        //External link connection parameters
        ExternalLinkData LinkData { get; }

        // Construction of an external connection
        void Build(Attributes.Attribute linkedAttribute);

        // End of external connection
        void Release();

        // Returns true if an external connection has been established
        bool IsLinked { get; }
    }
}
