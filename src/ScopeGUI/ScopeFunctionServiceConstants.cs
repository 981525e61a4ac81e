/*
 * String constants that name the scope functions and services. Each value equals its constant's
 * name, except ScopeOscilloscope, whose value is "Oscilloscope". Because they are const, the
 * values are compiled into the code that uses them, so changing one only takes effect there after
 * that code is rebuilt.
 */
namespace ScopeGUI
{
    public class ScopeFunctionServiceConstants
    {
        public const string SystemFunctions = "SystemFunctions";
        public const string ScopeSlowService = "ScopeSlowService";
        public const string ScopeFastService = "ScopeFastService";
        public const string ScopeImportService = "ScopeImportService";
        public const string ScopeExportService = "ScopeExportService";
        public const string ScopeChannelService = "ScopeChannelService";
        public const string ScopeTriggerService = "ScopeTriggerService";
        public const string ScopeParameterSettingsService = "ScopeParameterSettingsService";
        public const string ScopeCaptureDataService = "ScopeCaptureDataService";
        public const string ScopeSaveConfigurationService = "ScopeSaveConfigurationService";
        public const string ScopeOpenConfigurationService = "ScopeOpenConfigurationService";
        public const string ScopeAddTraceCommentService = "ScopeAddTraceCommentService";
        public const string ScopeCopyTraceImageService = "ScopeCopyTraceImageService";
        public const string ScopeFFTConfigurationService = "ScopeFFTConfigurationService";

        public const string ScopeOscilloscope= "Oscilloscope";
    }
}
