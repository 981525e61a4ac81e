namespace GUIDeviceLibrary.src.TopologyPanel
{
    using System.Reflection;
    using System.Resources;

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class TopologyPanel {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal TopologyPanel() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("GUIDeviceLibrary.src.TopologyPanel.TopologyPanel", typeof(TopologyPanel).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        public static global::System.Windows.Forms.DockStyle panelTopologyActions_Dock {
            get {
                object obj = ResourceManager.GetObject("panelTopologyActions.Dock", resourceCulture);
                return ((global::System.Windows.Forms.DockStyle)(obj));
            }
        }

        public static global::System.Drawing.Point panelTopologyActions_Location {
            get {
                object obj = ResourceManager.GetObject("panelTopologyActions.Location", resourceCulture);
                return ((global::System.Drawing.Point)(obj));
            }
        }

        public static global::System.Drawing.Size panelTopologyActions_Size {
            get {
                object obj = ResourceManager.GetObject("panelTopologyActions.Size", resourceCulture);
                return ((global::System.Drawing.Size)(obj));
            }
        }

        public static int panelTopologyActions_TabIndex {
            get {
                object obj = ResourceManager.GetObject("panelTopologyActions.TabIndex", resourceCulture);
                return ((int)(obj));
            }
        }

        public static global::System.Windows.Forms.ImeMode psButtonCancel_ImeMode {
            get {
                object obj = ResourceManager.GetObject("psButtonCancel.ImeMode", resourceCulture);
                return ((global::System.Windows.Forms.ImeMode)(obj));
            }
        }

        public static global::System.Drawing.Point psButtonCancel_Location {
            get {
                object obj = ResourceManager.GetObject("psButtonCancel.Location", resourceCulture);
                return ((global::System.Drawing.Point)(obj));
            }
        }

        public static global::System.Drawing.Size psButtonCancel_Size {
            get {
                object obj = ResourceManager.GetObject("psButtonCancel.Size", resourceCulture);
                return ((global::System.Drawing.Size)(obj));
            }
        }

        public static int psButtonCancel_TabIndex {
            get {
                object obj = ResourceManager.GetObject("psButtonCancel.TabIndex", resourceCulture);
                return ((int)(obj));
            }
        }

        public static string psButtonCancel_Text {
            get {
                return ResourceManager.GetString("psButtonCancel.Text", resourceCulture);
            }
        }

        public static global::System.Windows.Forms.ImeMode psButtonHelp_ImeMode {
            get {
                object obj = ResourceManager.GetObject("psButtonHelp.ImeMode", resourceCulture);
                return ((global::System.Windows.Forms.ImeMode)(obj));
            }
        }

        public static global::System.Drawing.Point psButtonHelp_Location {
            get {
                object obj = ResourceManager.GetObject("psButtonHelp.Location", resourceCulture);
                return ((global::System.Drawing.Point)(obj));
            }
        }

        public static global::System.Drawing.Size psButtonHelp_Size {
            get {
                object obj = ResourceManager.GetObject("psButtonHelp.Size", resourceCulture);
                return ((global::System.Drawing.Size)(obj));
            }
        }

        public static int psButtonHelp_TabIndex {
            get {
                object obj = ResourceManager.GetObject("psButtonHelp.TabIndex", resourceCulture);
                return ((int)(obj));
            }
        }

        public static string psButtonHelp_Text {
            get {
                return ResourceManager.GetString("psButtonHelp.Text", resourceCulture);
            }
        }

        public static global::System.Windows.Forms.ImeMode psButtonOK_ImeMode {
            get {
                object obj = ResourceManager.GetObject("psButtonOK.ImeMode", resourceCulture);
                return ((global::System.Windows.Forms.ImeMode)(obj));
            }
        }

        public static global::System.Drawing.Point psButtonOK_Location {
            get {
                object obj = ResourceManager.GetObject("psButtonOK.Location", resourceCulture);
                return ((global::System.Drawing.Point)(obj));
            }
        }

        public static global::System.Drawing.Size psButtonOK_Size {
            get {
                object obj = ResourceManager.GetObject("psButtonOK.Size", resourceCulture);
                return ((global::System.Drawing.Size)(obj));
            }
        }

        public static int psButtonOK_TabIndex {
            get {
                object obj = ResourceManager.GetObject("psButtonOK.TabIndex", resourceCulture);
                return ((int)(obj));
            }
        }

        public static string psButtonOK_Text {
            get {
                return ResourceManager.GetString("psButtonOK.Text", resourceCulture);
            }
        }
    }
}
