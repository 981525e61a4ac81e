namespace ScopePanel.Properties {
    using System;
    
    
    /// <summary>
    ///   Classe de ressources fortement typée destinée, entre autres, à la consultation des chaînes localisées.
    /// </summary>
    // Cette classe a été générée automatiquement par la classe StronglyTypedResourceBuilder
    // à l'aide d'un outil, tel que ResGen ou Visual Studio.
    // Pour ajouter ou supprimer un membre, modifiez votre fichier .ResX, puis relancez ResGen
    // avec l'option /str ou régénérez votre projet VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Retourne l'instance ResourceManager mise en cache utilisée par cette classe.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ScopePanel.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Remplace la propriété CurrentUICulture du thread actuel pour toutes
        ///   les recherches de ressources à l'aide de cette classe de ressource fortement typée.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static System.Drawing.Bitmap add {
            get {
                object obj = ResourceManager.GetObject("add", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap addcomment {
            get {
                object obj = ResourceManager.GetObject("addcomment", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap AutoScale {
            get {
                object obj = ResourceManager.GetObject("AutoScale", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à {0} is primary trace, and cannot be deleted. Please select another trace to delete |How to delete a trace
        /// </summary>
        internal static string CANNOT_DELETE_PRIMARY_TRACE {
            get {
                return ResourceManager.GetString("CANNOT_DELETE_PRIMARY_TRACE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Trace removal error.
        /// </summary>
        internal static string CANNOT_DELETE_PRIMARY_TRACE_TITLE {
            get {
                return ResourceManager.GetString("CANNOT_DELETE_PRIMARY_TRACE_TITLE", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap capturedata1 {
            get {
                object obj = ResourceManager.GetObject("capturedata1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap capturedata2 {
            get {
                object obj = ResourceManager.GetObject("capturedata2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap channel {
            get {
                object obj = ResourceManager.GetObject("channel", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap channel_disable {
            get {
                object obj = ResourceManager.GetObject("channel_disable", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap channel_enable {
            get {
                object obj = ResourceManager.GetObject("channel_enable", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap close_button {
            get {
                object obj = ResourceManager.GetObject("close_button", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap close_sampling {
            get {
                object obj = ResourceManager.GetObject("close_sampling", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Note: Below trace(s) are also changed on clicking Apply button, Do you want to proceed?.
        /// </summary>
        internal static string Command_KeepTrace_Apply {
            get {
                return ResourceManager.GetString("Command_KeepTrace_Apply", resourceCulture);
            }
        }
        
        internal static string Command_Parameter_Add {
            get {
                return ResourceManager.GetString("Command_Parameter_Add", resourceCulture);
            }
        }
        
        internal static string Command_Parameter_Select {
            get {
                return ResourceManager.GetString("Command_Parameter_Select", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap copy_trace {
            get {
                object obj = ResourceManager.GetObject("copy_trace", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Saved traces (*.ston) | *.ston | Comma Seperated Values(*.csv)|*.csv|All Files|*.*.
        /// </summary>
        internal static string CopyTrace_Filter {
            get {
                return ResourceManager.GetString("CopyTrace_Filter", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap cursors {
            get {
                object obj = ResourceManager.GetObject("cursors", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap delete {
            get {
                object obj = ResourceManager.GetObject("delete", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap DeleteAllTrace {
            get {
                object obj = ResourceManager.GetObject("DeleteAllTrace", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à The ScopePanel: Select Parameter dialog must contain a two panels, one containing a tree view that displays list of parameters and another containing the dialog buttons.
        /// </summary>
        internal static string Exception_DialogPanelNotDefined {
            get {
                return ResourceManager.GetString("Exception_DialogPanelNotDefined", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Failed to export the traces.
        /// </summary>
        internal static string Exception_ExportTrace_Failed {
            get {
                return ResourceManager.GetString("Exception_ExportTrace_Failed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Failed to import the traces.
        /// </summary>
        internal static string Exception_ImportTrace_Failed {
            get {
                return ResourceManager.GetString("Exception_ImportTrace_Failed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Invalid trace file.
        /// </summary>
        internal static string Exception_ImportTrace_InvalidFile {
            get {
                return ResourceManager.GetString("Exception_ImportTrace_InvalidFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Device Mismatch.
        /// </summary>
        internal static string Exception_OpenConfig_DeviceMisMatch {
            get {
                return ResourceManager.GetString("Exception_OpenConfig_DeviceMisMatch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Failed to open the configuration file.
        /// </summary>
        internal static string Exception_OpenConfig_Failed {
            get {
                return ResourceManager.GetString("Exception_OpenConfig_Failed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Invalid configuration file.
        /// </summary>
        internal static string Exception_OpenConfig_InvalidFile {
            get {
                return ResourceManager.GetString("Exception_OpenConfig_InvalidFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Failed to save the configuration file.
        /// </summary>
        internal static string Exception_SaveConfig_Failed {
            get {
                return ResourceManager.GetString("Exception_SaveConfig_Failed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Error: Unauthorized file access.
        /// </summary>
        internal static string Exception_UnAuthorisedFileAccess {
            get {
                return ResourceManager.GetString("Exception_UnAuthorisedFileAccess", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap export_trace {
            get {
                object obj = ResourceManager.GetObject("export_trace", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap find_next {
            get {
                object obj = ResourceManager.GetObject("find_next", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap force_trigger {
            get {
                object obj = ResourceManager.GetObject("force_trigger", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap forward_alt {
            get {
                object obj = ResourceManager.GetObject("forward_alt", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Frequency {
            get {
                object obj = ResourceManager.GetObject("Frequency", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap fullscreen {
            get {
                object obj = ResourceManager.GetObject("fullscreen", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap help {
            get {
                object obj = ResourceManager.GetObject("help", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap import_trace {
            get {
                object obj = ResourceManager.GetObject("import_trace", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap keep_trace {
            get {
                object obj = ResourceManager.GetObject("keep_trace", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap legend {
            get {
                object obj = ResourceManager.GetObject("legend", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Level H(Volt).
        /// </summary>
        internal static string LEVELH_LABEL {
            get {
                return ResourceManager.GetString("LEVELH_LABEL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Level L(Volt).
        /// </summary>
        internal static string LEVELL_LABLE {
            get {
                return ResourceManager.GetString("LEVELL_LABLE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Mask.
        /// </summary>
        internal static string MASK_LABEL {
            get {
                return ResourceManager.GetString("MASK_LABEL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Please select another color.
        /// </summary>
        internal static string Message_ChooseAnotherColor {
            get {
                return ResourceManager.GetString("Message_ChooseAnotherColor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à The file already exist. Do you want to overwrite it?.
        /// </summary>
        internal static string Message_ConfigOverwrite {
            get {
                return ResourceManager.GetString("Message_ConfigOverwrite", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Are you sure you wish to Delete all the traces?.
        /// </summary>
        internal static string Message_DeleteAllTraces {
            get {
                return ResourceManager.GetString("Message_DeleteAllTraces", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Invalid Level H value.Valid Range is [-2, 3].
        /// </summary>
        internal static string Message_LevelHValuesValidation {
            get {
                return ResourceManager.GetString("Message_LevelHValuesValidation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Invalid Level L value.Valid Range is [-3, 2].
        /// </summary>
        internal static string Message_LevelLValuesValidation {
            get {
                return ResourceManager.GetString("Message_LevelLValuesValidation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à The display trace has been changed. Do you wish to save the new traces?.
        /// </summary>
        internal static string Message_Save_Scope_Configuration_Trace {
            get {
                return ResourceManager.GetString("Message_Save_Scope_Configuration_Trace", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Delete All Trace.
        /// </summary>
        internal static string Message_Title_DeleteAllTrace {
            get {
                return ResourceManager.GetString("Message_Title_DeleteAllTrace", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Error.
        /// </summary>
        internal static string Message_Title_Error {
            get {
                return ResourceManager.GetString("Message_Title_Error", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Information.
        /// </summary>
        internal static string Message_Title_Information {
            get {
                return ResourceManager.GetString("Message_Title_Information", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Warning.
        /// </summary>
        internal static string Message_Title_Warning {
            get {
                return ResourceManager.GetString("Message_Title_Warning", resourceCulture);
            }
        }
        
        internal static string Message_TriggerViewChange {
            get {
                return ResourceManager.GetString("Message_TriggerViewChange", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap modify {
            get {
                object obj = ResourceManager.GetObject("modify", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap multiview {
            get {
                object obj = ResourceManager.GetObject("multiview", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static string NotImplementedMessage {
            get {
                return ResourceManager.GetString("NotImplementedMessage", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap OKexport {
            get {
                object obj = ResourceManager.GetObject("OKexport", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap OKimport {
            get {
                object obj = ResourceManager.GetObject("OKimport", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap open_config {
            get {
                object obj = ResourceManager.GetObject("open_config", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap open_sampling {
            get {
                object obj = ResourceManager.GetObject("open_sampling", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap pan {
            get {
                object obj = ResourceManager.GetObject("pan", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Save_All {
            get {
                object obj = ResourceManager.GetObject("Save_All", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap save_config {
            get {
                object obj = ResourceManager.GetObject("save_config", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à ConfigurationFile (*.xml) | *.xml | All Files|*.*.
        /// </summary>
        internal static string ScopeConfig_FileFilter {
            get {
                return ResourceManager.GetString("ScopeConfig_FileFilter", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap scopesettings {
            get {
                object obj = ResourceManager.GetObject("scopesettings", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap selector {
            get {
                object obj = ResourceManager.GetObject("selector", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Untitled Configuration.
        /// </summary>
        internal static string Setting_Untitled_FileName {
            get {
                return ResourceManager.GetString("Setting_Untitled_FileName", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap settings {
            get {
                object obj = ResourceManager.GetObject("settings", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap show_grid {
            get {
                object obj = ResourceManager.GetObject("show_grid", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap start_trace {
            get {
                object obj = ResourceManager.GetObject("start_trace", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap stop_trace {
            get {
                object obj = ResourceManager.GetObject("stop_trace", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à String1.
        /// </summary>
        internal static string String1 {
            get {
                return ResourceManager.GetString("String1", resourceCulture);
            }
        }
        
        internal static string Switch_Trigger_View {
            get {
                return ResourceManager.GetString("Switch_Trigger_View", resourceCulture);
            }
        }
        
        internal static string Title_AddComment {
            get {
                return ResourceManager.GetString("Title_AddComment", resourceCulture);
            }
        }
        
        internal static string Title_Capture_Data {
            get {
                return ResourceManager.GetString("Title_Capture_Data", resourceCulture);
            }
        }
        
        internal static string Title_Channels {
            get {
                return ResourceManager.GetString("Title_Channels", resourceCulture);
            }
        }
        
        internal static string Title_Fft_Configuration_Dialog {
            get {
                return ResourceManager.GetString("Title_Fft_Configuration_Dialog", resourceCulture);
            }
        }
        
        internal static string Title_ModifyComment {
            get {
                return ResourceManager.GetString("Title_ModifyComment", resourceCulture);
            }
        }
        
        internal static string Title_Select_Scope_Parameter_Dialog {
            get {
                return ResourceManager.GetString("Title_Select_Scope_Parameter_Dialog", resourceCulture);
            }
        }
        
        internal static string Title_Settings {
            get {
                return ResourceManager.GetString("Title_Settings", resourceCulture);
            }
        }
        
        internal static string Title_Trace_Comment_Dialog {
            get {
                return ResourceManager.GetString("Title_Trace_Comment_Dialog", resourceCulture);
            }
        }
        
        internal static string Title_Trigger {
            get {
                return ResourceManager.GetString("Title_Trigger", resourceCulture);
            }
        }
        
        internal static string Tooltip_Command_CaptureData_Add {
            get {
                return ResourceManager.GetString("Tooltip_Command_CaptureData_Add", resourceCulture);
            }
        }
        
        internal static string Tooltip_Command_CaptureData_Edit {
            get {
                return ResourceManager.GetString("Tooltip_Command_CaptureData_Edit", resourceCulture);
            }
        }
        
        internal static string Tooltip_Command_CaptureData_Help {
            get {
                return ResourceManager.GetString("Tooltip_Command_CaptureData_Help", resourceCulture);
            }
        }
        
        internal static string Tooltip_Command_CaptureData_Remove {
            get {
                return ResourceManager.GetString("Tooltip_Command_CaptureData_Remove", resourceCulture);
            }
        }
        
        internal static string Tooltip_Command_Channel_Add {
            get {
                return ResourceManager.GetString("Tooltip_Command_Channel_Add", resourceCulture);
            }
        }
        
        internal static string Tooltip_Command_Channel_Edit {
            get {
                return ResourceManager.GetString("Tooltip_Command_Channel_Edit", resourceCulture);
            }
        }
        
        internal static string Tooltip_Command_Channel_Help {
            get {
                return ResourceManager.GetString("Tooltip_Command_Channel_Help", resourceCulture);
            }
        }
        
        internal static string Tooltip_Command_Channel_Remove {
            get {
                return ResourceManager.GetString("Tooltip_Command_Channel_Remove", resourceCulture);
            }
        }
        
        internal static string Tooltip_Command_Find_Next {
            get {
                return ResourceManager.GetString("Tooltip_Command_Find_Next", resourceCulture);
            }
        }
        
        internal static string Tooltip_Command_KeepTrace_Apply {
            get {
                return ResourceManager.GetString("Tooltip_Command_KeepTrace_Apply", resourceCulture);
            }
        }
        
        internal static string Tooltip_Command_SettingsAdd {
            get {
                return ResourceManager.GetString("Tooltip_Command_SettingsAdd", resourceCulture);
            }
        }
        
        internal static string Tooltip_Command_SettingsEdit {
            get {
                return ResourceManager.GetString("Tooltip_Command_SettingsEdit", resourceCulture);
            }
        }
        
        internal static string Tooltip_Command_SettingsHelp {
            get {
                return ResourceManager.GetString("Tooltip_Command_SettingsHelp", resourceCulture);
            }
        }
        
        internal static string Tooltip_Command_SettingsRemove {
            get {
                return ResourceManager.GetString("Tooltip_Command_SettingsRemove", resourceCulture);
            }
        }
        
        internal static string Tooltip_Command_Trace_ForceTrigger {
            get {
                return ResourceManager.GetString("Tooltip_Command_Trace_ForceTrigger", resourceCulture);
            }
        }
        
        internal static string Tooltip_Command_Trace_KeeTrace {
            get {
                return ResourceManager.GetString("Tooltip_Command_Trace_KeeTrace", resourceCulture);
            }
        }
        
        internal static string Tooltip_Command_Trace_RemainingTimeStatus {
            get {
                return ResourceManager.GetString("Tooltip_Command_Trace_RemainingTimeStatus", resourceCulture);
            }
        }
        
        internal static string Tooltip_Command_Trace_StartTrace {
            get {
                return ResourceManager.GetString("Tooltip_Command_Trace_StartTrace", resourceCulture);
            }
        }
        
        internal static string Tooltip_Command_Trace_StopTrace {
            get {
                return ResourceManager.GetString("Tooltip_Command_Trace_StopTrace", resourceCulture);
            }
        }
        
        internal static string Tooltip_Command_Trace_ToggleFullScreen {
            get {
                return ResourceManager.GetString("Tooltip_Command_Trace_ToggleFullScreen", resourceCulture);
            }
        }
        
        internal static string Tooltip_Command_Trace_ToggleGridLine {
            get {
                return ResourceManager.GetString("Tooltip_Command_Trace_ToggleGridLine", resourceCulture);
            }
        }
        
        internal static string Tooltip_Command_Trace_ToggleMultiView {
            get {
                return ResourceManager.GetString("Tooltip_Command_Trace_ToggleMultiView", resourceCulture);
            }
        }
        
        internal static string Tooltip_Command_TraceRecordingStatus {
            get {
                return ResourceManager.GetString("Tooltip_Command_TraceRecordingStatus", resourceCulture);
            }
        }
        
        internal static string Tooltip_Command_Trigger_Add {
            get {
                return ResourceManager.GetString("Tooltip_Command_Trigger_Add", resourceCulture);
            }
        }
        
        internal static string Tooltip_Command_Trigger_Delete {
            get {
                return ResourceManager.GetString("Tooltip_Command_Trigger_Delete", resourceCulture);
            }
        }
        
        internal static string Tooltip_Command_Trigger_Edit {
            get {
                return ResourceManager.GetString("Tooltip_Command_Trigger_Edit", resourceCulture);
            }
        }
        
        internal static string Tooltip_Command_Trigger_Help {
            get {
                return ResourceManager.GetString("Tooltip_Command_Trigger_Help", resourceCulture);
            }
        }
        
        internal static string Tooltip_Command_Widget_Close {
            get {
                return ResourceManager.GetString("Tooltip_Command_Widget_Close", resourceCulture);
            }
        }
        
        internal static string TraceExport_FileFilter {
            get {
                return ResourceManager.GetString("TraceExport_FileFilter", resourceCulture);
            }
        }
        
        internal static string TraceImage_FileName {
            get {
                return ResourceManager.GetString("TraceImage_FileName", resourceCulture);
            }
        }
        
        internal static string TraceImport_FileFilter {
            get {
                return ResourceManager.GetString("TraceImport_FileFilter", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap trigger {
            get {
                object obj = ResourceManager.GetObject("trigger", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap trigger_disable {
            get {
                object obj = ResourceManager.GetObject("trigger_disable", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap trigger_enable {
            get {
                object obj = ResourceManager.GetObject("trigger_enable", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Changing the Type of the trace will lead to erase your captured data.Do you wish to change the trace type?.
        /// </summary>
        internal static string USER_CONFIRMATION_ON_TYPE_CHANGE {
            get {
                return ResourceManager.GetString("USER_CONFIRMATION_ON_TYPE_CHANGE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Warning.
        /// </summary>
        internal static string USER_CONFIRMATION_ON_TYPE_CHANGE_TITLE {
            get {
                return ResourceManager.GetString("USER_CONFIRMATION_ON_TYPE_CHANGE_TITLE", resourceCulture);
            }
        }
        
        internal static string VALUE_LABEL {
            get {
                return ResourceManager.GetString("VALUE_LABEL", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap zoom_area {
            get {
                object obj = ResourceManager.GetObject("zoom_area", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap zoom_in {
            get {
                object obj = ResourceManager.GetObject("zoom_in", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap zoom_out {
            get {
                object obj = ResourceManager.GetObject("zoom_out", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}
