namespace Servo4.ApplicativeFunctions.Properties {
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Servo4.ApplicativeFunctions.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
        
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static System.Drawing.Bitmap ExclamBlack {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("ExclamBlack", resourceCulture)));
            }
        }

        internal static System.Drawing.Bitmap ExclamWhite {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("ExclamWhite", resourceCulture)));
            }
        }

        internal static string RstFactory_AskConfirmation_Text {
            get {
                return ResourceManager.GetString("RstFactory_AskConfirmation_Text", resourceCulture);
            }
        }

        internal static string RstFactoryFailed_Text {
            get {
                return ResourceManager.GetString("RstFactoryFailed_Text", resourceCulture);
            }
        }

        internal static string RstFactorySuccessed_Text {
            get {
                return ResourceManager.GetString("RstFactorySuccessed_Text", resourceCulture);
            }
        }
    }
}
