/*
 * Holds the shared keys and codes used by the help code: port and attribute identifiers, the four
 * navigation type codes, help file MIME strings, the HHID marker with its separators, format
 * strings for commands sent over DDE to a PDF reader, and grid column mapping names. Everything is
 * a compile-time constant, so values are copied into each referencing assembly when it is built.
 */
namespace CommonDomain.HelpManager.Common
{
    public class Constants
    {
        public const string _GUIMANAGER_PORT_ID            = "GUIManagerPort";
        public const string _PARAMETER_MANAGER_PORT_ID     = "ParametersManager";
        public const string _HELP_MANAGER_PORT_ID          = "HelpManagerPort";
        public const string _EXCEPTION_OWNER               = "owner";
        public const string _EXCEPTION_PARAMETERPORT       = "IParameterPort";
        public const string _HELPFILE_ATTRIBUTE_ID         = "HelpFile";
        public const string _HELPCONTEXT_ATTRIBUTE_ID      = "HelpContext";
        public const string _NAVIGATION_TYPE_ATTRIBUTE_ID  = "NavigationType";
        public const string _HELP_IDENTIFIER               = "Help::HelpIdentifier";
        public const string _HELP_FULLINFORMATION_ID       = "HelpContext::HelpTopic::";
        public const string _HELPMODEL_ID                  = "Help";
        /// <summary>
        /// HelpContext.NavigationType is compared with these codes. For CHM files, 0 opens a topic
        /// by id and 1 passes the context as a keyword. For PDF files, 2 jumps to a named
        /// destination and 3 to a page number. Any other code opens nothing.
        /// </summary>
        public const uint   _NAVIGATION_TYPE_TOPICID       = 0;
        public const uint   _NAVIGATION_TYPE_TOPIC         = 1;
        public const uint   _NAVIGATION_TYPE_NAMEDDEST     = 2;
        public const uint   _NAVIGATION_TYPE_PAGENO        = 3;
        public const string _MIME_TYPE                     = "application/octetstream";
        /// <summary>
        /// "Content Type" is the value name under which Windows records a file extension's MIME
        /// type in the registry.
        /// </summary>
        public const string _MIME_TYPE_REGISTRYKEY         = "Content Type";

        public const string _ACROBAT_EXE                   = "AcroRd32.exe";

        // HHID
        public const string _HHID                          = "HHID";

        /// <summary>
        /// These are compared with the lowercased HelpContext.MimeType, so help data may spell them
        /// in any case; any other MIME type shows no help.
        /// </summary>
        public const string _FILE_TYPE_PDF                 = "application/pdf";
        public const string _FILE_TYPE_CHM                 = "application/chm";

        public const string _MENU_ELEMENT_DEVICE             = "Device";
        public const string _MENU_ELEMENT_ID                 = "ID";
        public const string _MENU_ELEMENT_DISPLAYNAME        = "DisplayName";
        public const string _MENU_ELEMENT_MIMETYPE           = "MimeType";
        public const string _MENU_ELEMENT_PATH               = "Path";
        public const string _MENU_ELEMENT_LANGUAGECODE       = "LanguageCode";
        public const string _MENU_ELEMENT_LOCALIZEDINFO      = "LocalizedInfo";       

        // "::"
        public const string _HHID_SPLITTER                 = "::";

        // Semicolon
        public const char   _HHID_DELIMITER                = ';';

        //Extended HHID
        public const string DDE_SERVICE_ID = "Acroview";
        public const string DDE_TOPIC_ID = "Control";
        /// <summary>
        /// Command templates are composite format strings with escaped quotes around each argument.
        /// For example, formatting CMD_GOTO_PAGENO with C:\a.pdf and 5 gives
        /// [DocGoTo("C:\a.pdf","5")].
        /// </summary>
        public const string CMD_DOC_OPEN = "[DocOpen(\"{0}\")]";  // param1-Absolute Document path
        public const string CMD_GOTO_NAMEDDEST = "[DocGoToNameDest(\"{0}\",\"{1}\")]";  // param1-Absolute Document path, param2-Named Dest
        public const string CMD_GOTO_PAGENO = "[DocGoTo(\"{0}\",\"{1}\")]";  // param1-Absolute Document path, param2-Page No

        public const string EXTRA_DATA_PM_MODEL = "ExtraDataPM";

        public const string GRID_COLUMN_ATTRIBUTE_MAPPING_CONFIG = "GridColumnAttributeMapping";
        public const string MAPPED_HELP_CONTEXT_COLUMN = "MappedHelpContext";
        public const string MAPPED_CODE_COLUMN = "MappedCode";

        #region Windows Messages
        public enum WindowsMessages
        {
            /// <summary>
            /// This is the Win32 key-press message number (0x100 = 256), so it can be compared with
            /// a Windows Forms Message.Msg.
            /// </summary>
            WM_KEYDOWN = 0x100
        }

        #endregion
    }
}
