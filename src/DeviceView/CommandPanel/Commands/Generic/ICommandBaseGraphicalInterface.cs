/*
 * Contract for the graphical side of a command: title colors and picture, separate pictures for
 * the enabled and disabled command with an auto-update switch, a title, enabled and visible flags,
 * the hosted Control and Initialize/Release.
 */
using System.Drawing;
using System.Windows.Forms;

namespace DeviceView.CommandPanel.Commands.Generic
{
    public interface ICommandBaseGraphicalInterface
    {
        Color TitleBackColor { get;set;}
        Color TitleForeColor { get;set;}

        bool TitlePictureVisible { get;set;}
        Image TitlePicture { get;set;}
        Image CommandEnabledTitlePicture { get;set;}
        Image CommandDisabledTitlePicture { get;set;}
        bool TitlePictureAutoUpdate { get;set;}

        string Title { get;set;}

        bool Enabled { get;set;}
        bool Visible { get;set;}

        // Used to display the graphical part in the host command panel.
        Control Control { get; }

        void Initialize();
        void Release();
    }
}
