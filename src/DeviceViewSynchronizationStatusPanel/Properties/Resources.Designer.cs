using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;

namespace DeviceViewSynchronizationStatusPanel.Properties
{
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [DebuggerNonUserCode]
    internal class Resources
    {
        private static ResourceManager resourceMan;

        private static CultureInfo resourceCulture;

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    ResourceManager resourceManager = (resourceMan = new ResourceManager("DeviceViewSynchronizationStatusPanel.Properties.Resources", typeof(Resources).Assembly));
                }
                return resourceMan;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        internal static Bitmap DataNonSynchronized
        {
            get
            {
                object objectValue = ResourceManager.GetObject("DataNonSynchronized", resourceCulture);
                return (Bitmap)objectValue;
            }
        }

        internal static Bitmap DataSynchronized
        {
            get
            {
                object objectValue = ResourceManager.GetObject("DataSynchronized", resourceCulture);
                return (Bitmap)objectValue;
            }
        }

        internal Resources()
        {
        }
    }
}
