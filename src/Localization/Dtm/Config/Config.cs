/*
 * Names shared by the localization tools: property names, a resource delimiter, path fragments for
 * language folders, a placeholder prefix and a drive parameter label.
 */
namespace Localization.Dtm.Config
{
    /// <summary>
    /// Class targeted to List the config
    /// </summary>
    public static class Config
    {
        public const string CATEGORY_DRIVE_VALUE = "Drive";       
        public const string CATEGORY_PROP        = "Category";
        public const string DESCR_PROP = "Description";
        public const string LOCALIZABLE_PROP     = "IsLocalizable";
        public const string RES_DELIMITER        = "_ResourceFilter_";

        /// <summary>
        /// Language folders are wrapped in backslashes so they match only a whole folder segment
        /// inside a Windows path; "\zh\" does not match inside "\zh-chs\".
        /// </summary>
        public const string LANG_CHINOIS = @"\zh-chs\";
        public const string LANG_CHINOIS2 = @"\zh\";
        public const string LANG_DIRECTORY = @"\lang\";

        public const string LANG_ENGLISH = @"\en\";
        public const string LANG_FRENCH = @"\fr\";
        public const string LANG_GERMAN = @"\de\";
        public const string LANG_ITALIAN = @"\it\";
        public const string LANG_SPANISH = @"\es\";

        /// <summary>
        /// This is the same text that DefaultValuedAttributeFilter writes in front of blank
        /// attribute values.
        /// </summary>
        public const string NOT_DEFINE = "not_Def_";

        public const string DRIVE_PARAMETER = "Drive Parameter";
    }
}
