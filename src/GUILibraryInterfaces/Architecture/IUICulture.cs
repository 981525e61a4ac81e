/*
 * Contract to switch the UI culture and to suspend or resume the UI.
 */
using System.Globalization;

namespace GUILibraryInterfaces.Architecture
{
    public interface IUICulture
    {
        void ChangeUICulture(CultureInfo newCulture);
        void SuspendUI();
        void ResumeUI();
    }
}
