using System.Drawing;
using System.Globalization;
using System.Resources;

namespace DeviceView.CommandPanel.Properties
{
    /// <summary>
    /// A strongly-typed resource class of the command panel (Resources.resx beside it).
    /// </summary>
    internal class Resources
    {
        private static ResourceManager resourceMan;

        private static CultureInfo resourceCulture;

        internal Resources()
        {
        }

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    resourceMan = new ResourceManager("DeviceView.CommandPanel.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string COMMAND_PANEL_TITLE_DIALOGBOX
        {
            get { return ResourceManager.GetString("COMMAND_PANEL_TITLE_DIALOGBOX", resourceCulture); }
        }

        internal static Bitmap DisabledDownLever
        {
            get { return (Bitmap)ResourceManager.GetObject("DisabledDownLever", resourceCulture); }
        }

        internal static Bitmap DisabledLight
        {
            get { return (Bitmap)ResourceManager.GetObject("DisabledLight", resourceCulture); }
        }

        internal static Bitmap DisabledUpLever
        {
            get { return (Bitmap)ResourceManager.GetObject("DisabledUpLever", resourceCulture); }
        }

        internal static Bitmap EnabledDownLever
        {
            get { return (Bitmap)ResourceManager.GetObject("EnabledDownLever", resourceCulture); }
        }

        internal static Bitmap EnabledUpLever
        {
            get { return (Bitmap)ResourceManager.GetObject("EnabledUpLever", resourceCulture); }
        }

        internal static Bitmap GrayLight
        {
            get { return (Bitmap)ResourceManager.GetObject("GrayLight", resourceCulture); }
        }

        internal static Bitmap GreenLight
        {
            get { return (Bitmap)ResourceManager.GetObject("GreenLight", resourceCulture); }
        }

        internal static Bitmap OrangeLight
        {
            get { return (Bitmap)ResourceManager.GetObject("OrangeLight", resourceCulture); }
        }

        internal static Bitmap Start
        {
            get { return (Bitmap)ResourceManager.GetObject("Start", resourceCulture); }
        }

        internal static Bitmap Stop
        {
            get { return (Bitmap)ResourceManager.GetObject("Stop", resourceCulture); }
        }

        internal static string String1
        {
            get { return ResourceManager.GetString("String1", resourceCulture); }
        }
    }
}
