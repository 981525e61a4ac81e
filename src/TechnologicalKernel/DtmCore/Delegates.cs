/*
 * Declares the delegate signatures the DTM core uses for callbacks: saving and loading data as
 * strings, getting the information, service and UI messenger providers, initializing with or
 * without stored data, and preparing to release.
 */
using KernelInterfaces.Architecture;
using KernelInterfaces.Techno;

namespace TechnologicalKernel.DtmCore
{
    internal delegate string GetDataToSave();

    internal delegate IInformationsProvider GetInformationProviderDel();

    internal delegate IInternalServicesProvider GetServiceProviderDel();

    internal delegate IAKUIMessaging GetUIMessengerProviderDel();

    internal delegate bool InitFromDataDel(ITechnoLayer technoLayer, IRemoteInformationProvider remoteInfoProvider, string storedData, string pathToArchitecture);

    internal delegate bool InitializeDel(ITechnoLayer technoLayer, IRemoteInformationProvider remoteInfoProvider, string pathToArchitecture);

    internal delegate void PrepareToReleaseDel();

    internal delegate bool SetDataToSave(string dataToLoad);
}
