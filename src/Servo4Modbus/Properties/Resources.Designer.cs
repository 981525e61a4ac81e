namespace Servo4Modbus.Properties
{
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources()
        {
        }

        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Servo4Modbus.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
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

        internal static string BUNDLE_DRIVE_MOTOR_NOT_SUPPORTED_IN_DTM_Text
        {
            get { return ResourceManager.GetString("BUNDLE_DRIVE_MOTOR_NOT_SUPPORTED_IN_DTM_Text", resourceCulture); }
        }

        internal static string BUNDLE_DRIVE_MOTOR_SUPPORTED_IN_DTM_Text
        {
            get { return ResourceManager.GetString("BUNDLE_DRIVE_MOTOR_SUPPORTED_IN_DTM_Text", resourceCulture); }
        }

        internal static string BUNDLE_TITLE_Text
        {
            get { return ResourceManager.GetString("BUNDLE_TITLE_Text", resourceCulture); }
        }

        internal static string Connection_Lost_Message_Text
        {
            get { return ResourceManager.GetString("Connection_Lost_Message_Text", resourceCulture); }
        }

        internal static string Connection_Lost_Title_Text
        {
            get { return ResourceManager.GetString("Connection_Lost_Title_Text", resourceCulture); }
        }

        internal static string DOWNLOAD_CONFIGURATION_WITH_ERRORS_Text
        {
            get { return ResourceManager.GetString("DOWNLOAD_CONFIGURATION_WITH_ERRORS_Text", resourceCulture); }
        }

        internal static string DOWNLOAD_DRIVE_REFERENCE_ARE_DIFFERENT_Text
        {
            get { return ResourceManager.GetString("DOWNLOAD_DRIVE_REFERENCE_ARE_DIFFERENT_Text", resourceCulture); }
        }

        internal static string DOWNLOAD_DRIVE_VERSION_NOT_COMPATIBLE_Text
        {
            get { return ResourceManager.GetString("DOWNLOAD_DRIVE_VERSION_NOT_COMPATIBLE_Text", resourceCulture); }
        }

        internal static string DOWNLOAD_MOTOR_ARE_DIFFERENT_Text
        {
            get { return ResourceManager.GetString("DOWNLOAD_MOTOR_ARE_DIFFERENT_Text", resourceCulture); }
        }

        internal static string DOWNLOAD_POWERSTAGE_ENABLED_Text
        {
            get { return ResourceManager.GetString("DOWNLOAD_POWERSTAGE_ENABLED_Text", resourceCulture); }
        }

        internal static string DOWNLOAD_VERSION_NOT_FOUND_Text
        {
            get { return ResourceManager.GetString("DOWNLOAD_VERSION_NOT_FOUND_Text", resourceCulture); }
        }

        internal static string DOWNLOADABORTED_HEADER_Text
        {
            get { return ResourceManager.GetString("DOWNLOADABORTED_HEADER_Text", resourceCulture); }
        }

        internal static string DOWNLOADABORTED_TITLE_Text
        {
            get { return ResourceManager.GetString("DOWNLOADABORTED_TITLE_Text", resourceCulture); }
        }

        internal static string DownloadMotionSequences_AvailableCountMismatchMessage_Line1_Text
        {
            get { return ResourceManager.GetString("DownloadMotionSequences_AvailableCountMismatchMessage_Line1_Text", resourceCulture); }
        }

        internal static string DownloadMotionSequences_AvailableCountMismatchMessage_Line2_Text
        {
            get { return ResourceManager.GetString("DownloadMotionSequences_AvailableCountMismatchMessage_Line2_Text", resourceCulture); }
        }

        internal static string DownloadMotionSequences_AvailableCountMismatchMessage_Line3_Text
        {
            get { return ResourceManager.GetString("DownloadMotionSequences_AvailableCountMismatchMessage_Line3_Text", resourceCulture); }
        }

        internal static string DownloadMotionSequences_AvailableCountMismatchMessage_Title_Text
        {
            get { return ResourceManager.GetString("DownloadMotionSequences_AvailableCountMismatchMessage_Title_Text", resourceCulture); }
        }

        internal static string DRIVE_TITLE_Text
        {
            get { return ResourceManager.GetString("DRIVE_TITLE_Text", resourceCulture); }
        }

        internal static string DRIVE_TOPOLOGY_NOT_SUPPORTED_IN_DTM_Text
        {
            get { return ResourceManager.GetString("DRIVE_TOPOLOGY_NOT_SUPPORTED_IN_DTM_Text", resourceCulture); }
        }

        internal static string DRIVE_TOPOLOGY_SUPPORTED_IN_DTM_Text
        {
            get { return ResourceManager.GetString("DRIVE_TOPOLOGY_SUPPORTED_IN_DTM_Text", resourceCulture); }
        }

        internal static string EMPTY_SLOT_Text
        {
            get { return ResourceManager.GetString("EMPTY_SLOT_Text", resourceCulture); }
        }

        internal static string ERROR_DOWNLOAD_Text
        {
            get { return ResourceManager.GetString("ERROR_DOWNLOAD_Text", resourceCulture); }
        }

        internal static string ModifyTopology_STATEMENT_OF_AVOIDANCE_Text
        {
            get { return ResourceManager.GetString("ModifyTopology_STATEMENT_OF_AVOIDANCE_Text", resourceCulture); }
        }

        internal static string ModifyTopology_STATEMENT_OF_CONSEQUENCE_Text
        {
            get { return ResourceManager.GetString("ModifyTopology_STATEMENT_OF_CONSEQUENCE_Text", resourceCulture); }
        }

        internal static string ModifyTopology_STATEMENT_OF_HAZARD_Text
        {
            get { return ResourceManager.GetString("ModifyTopology_STATEMENT_OF_HAZARD_Text", resourceCulture); }
        }

        internal static string MOTOR_TITLE_Text
        {
            get { return ResourceManager.GetString("MOTOR_TITLE_Text", resourceCulture); }
        }

        internal static string MYNAMESPACE
        {
            get { return ResourceManager.GetString("MYNAMESPACE", resourceCulture); }
        }

        internal static string SUPPORTED_MODULE_Text
        {
            get { return ResourceManager.GetString("SUPPORTED_MODULE_Text", resourceCulture); }
        }

        internal static string UNKNOWN_MODULE_Text
        {
            get { return ResourceManager.GetString("UNKNOWN_MODULE_Text", resourceCulture); }
        }

        internal static string UpdateTopologyFromPhysical_Motor_ShowErrorMessageBox_Text
        {
            get { return ResourceManager.GetString("UpdateTopologyFromPhysical_Motor_ShowErrorMessageBox_Text", resourceCulture); }
        }

        internal static string UpdateTopologyFromPhysical_Motor_Text
        {
            get { return ResourceManager.GetString("UpdateTopologyFromPhysical_Motor_Text", resourceCulture); }
        }

        internal static string UpdateTopologyFromPhysical_Motor_Warning_Text
        {
            get { return ResourceManager.GetString("UpdateTopologyFromPhysical_Motor_Warning_Text", resourceCulture); }
        }

        internal static string UpdateTopologyFromPhysical_ShowErrorMessageBox_TextHeader_Text
        {
            get { return ResourceManager.GetString("UpdateTopologyFromPhysical_ShowErrorMessageBox_TextHeader_Text", resourceCulture); }
        }

        internal static string UpdateTopologyFromPhysical_ShowErrorMessageBox_Title_Text
        {
            get { return ResourceManager.GetString("UpdateTopologyFromPhysical_ShowErrorMessageBox_Title_Text", resourceCulture); }
        }
    }
}
