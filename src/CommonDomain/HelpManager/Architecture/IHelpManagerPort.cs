using ArchitectureLayer.Architecture;

namespace CommonDomain.HelpManager.Architecture
{
    /// <summary>
    /// "HelpManagerPort": the bricks register their help model with it, and the GUI manager reads
    /// the help data of an element: file path, navigator, context and MIME type.
    /// </summary>
    public interface IHelpManagerPort : IFunctionalPort
    {
        void RegisterHelp(IArchitectureElement owner, string helpModel, string helpProvider);

        object[] GetHelpData(string deviceID);
    }
}
