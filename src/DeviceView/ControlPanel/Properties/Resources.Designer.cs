using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Resources;

namespace DeviceView.ControlPanel.Properties
{
	//
	// Summary:
	//     A strongly-typed resource class, for looking up localized strings, etc.
	[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
	[DebuggerNonUserCode]
	//
	// Summary:
	//     To manage propertyResources
	internal class Resources
	{
		//
		// Summary:
		//     To manage propertyResources
		private static ResourceManager resourceMan;

		//
		// Summary:
		//     To manage propertyResources
		private static CultureInfo resourceCulture;

		internal Resources()
		{
		}

		//
		// Summary:
		//     To manage propertyResources
		//
		// Returns:
		//     Returns the cached ResourceManager instance used by this class.
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static ResourceManager ResourceManager
		{
			get
			{
				if (object.ReferenceEquals(resourceMan, null))
				{
					ResourceManager resourceManager = new ResourceManager("DeviceView.ControlPanel.Properties.Resources", typeof(Resources).Assembly);
					resourceMan = resourceManager;
				}
				return resourceMan;
			}
		}

		//
		// Summary:
		//     To manage propertyResources
		//
		// Returns:
		//     Overrides the current thread's CurrentUICulture property for all resource lookups
		//     using this strongly typed resource class.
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

		//
		// Summary:
		//     To manage propertyResources
		internal static string COMMAND_PANEL_TITLE_DIALOGBOX
		{
			get
			{
				return ResourceManager.GetString("COMMAND_PANEL_TITLE_DIALOGBOX", resourceCulture);
			}
		}

		//
		// Summary:
		//     To manage propertyResources
		internal static Bitmap DisabledDownLever
		{
			get
			{
				object @object = ResourceManager.GetObject("DisabledDownLever", resourceCulture);
				return (Bitmap)@object;
			}
		}

		//
		// Summary:
		//     To manage propertyResources
		internal static Bitmap DisabledLight
		{
			get
			{
				object @object = ResourceManager.GetObject("DisabledLight", resourceCulture);
				return (Bitmap)@object;
			}
		}

		//
		// Summary:
		//     To manage propertyResources
		internal static Bitmap DisabledUpLever
		{
			get
			{
				object @object = ResourceManager.GetObject("DisabledUpLever", resourceCulture);
				return (Bitmap)@object;
			}
		}

		//
		// Summary:
		//     To manage propertyResources
		internal static Bitmap EnabledDownLever
		{
			get
			{
				object @object = ResourceManager.GetObject("EnabledDownLever", resourceCulture);
				return (Bitmap)@object;
			}
		}

		//
		// Summary:
		//     To manage propertyResources
		internal static Bitmap EnabledUpLever
		{
			get
			{
				object @object = ResourceManager.GetObject("EnabledUpLever", resourceCulture);
				return (Bitmap)@object;
			}
		}

		//
		// Summary:
		//     To manage propertyResources
		internal static Bitmap GrayLight
		{
			get
			{
				object @object = ResourceManager.GetObject("GrayLight", resourceCulture);
				return (Bitmap)@object;
			}
		}

		//
		// Summary:
		//     To manage propertyResources
		internal static Bitmap GreenLight
		{
			get
			{
				object @object = ResourceManager.GetObject("GreenLight", resourceCulture);
				return (Bitmap)@object;
			}
		}

		//
		// Summary:
		//     To manage propertyResources
		internal static Bitmap Img_Warning_White_64x56
		{
			get
			{
				object @object = ResourceManager.GetObject("Img_Warning_White_64x56", resourceCulture);
				return (Bitmap)@object;
			}
		}

		//
		// Summary:
		//     To manage propertyResources
		internal static Bitmap Information
		{
			get
			{
				object @object = ResourceManager.GetObject("Information", resourceCulture);
				return (Bitmap)@object;
			}
		}

		//
		// Summary:
		//     To manage propertyResources
		internal static Bitmap OrangeLight
		{
			get
			{
				object @object = ResourceManager.GetObject("OrangeLight", resourceCulture);
				return (Bitmap)@object;
			}
		}

		//
		// Summary:
		//     To manage propertyResources
		internal static Bitmap Start
		{
			get
			{
				object @object = ResourceManager.GetObject("Start", resourceCulture);
				return (Bitmap)@object;
			}
		}

		//
		// Summary:
		//     To manage propertyResources
		internal static Bitmap Stop
		{
			get
			{
				object @object = ResourceManager.GetObject("Stop", resourceCulture);
				return (Bitmap)@object;
			}
		}

		//
		// Summary:
		//     To manage propertyResources
		internal static string String1
		{
			get
			{
				return ResourceManager.GetString("String1", resourceCulture);
			}
		}

		//
		// Summary:
		//     To manage propertyResources
		internal static Icon Warning
		{
			get
			{
				object @object = ResourceManager.GetObject("Warning", resourceCulture);
				return (Icon)@object;
			}
		}
	}
}
