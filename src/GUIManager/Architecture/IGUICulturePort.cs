using System.Globalization;
using ArchitectureLayer.Architecture;

namespace GUIManager.Architecture
{
    /// <summary>
    /// Port through which the languages manager suspends, re-translates and resumes the screens.
    /// </summary>
    public interface IGUICulturePort : IFunctionalPort
    {
        void SupendUI();

        void ResumeUI();

        void ChangeUICulture(CultureInfo newCulture);
    }
}
