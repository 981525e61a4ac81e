/*
 * States a DTM can be in. Values are implicit from 0, so Null is the default.
 */
namespace TechnologicalKernel.DtmCore
{
    /// <summary>
    ///   State of the DTM.
    /// </summary>
    internal enum DtmState
    {
        Null,
        CommunicationSet,
        Configured,
        Destroyed,
        NewCreated,
        ExistingCreated,
        GoingOnline,
        GoingOffline,
        NewEnabled,
        Online,
        Running,
        Up,
        Zombie
    }
}
