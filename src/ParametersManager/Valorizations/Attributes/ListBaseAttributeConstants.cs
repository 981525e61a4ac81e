namespace ParametersManager.Valorizations.Attributes
{
    /// <summary>
    /// Class Defining the constants for the list base attribute subclasses.
    /// </summary>
    public class ListBaseAttributeConstants
    {
        #region PublicConstantsValues

        /// <summary>
        /// Default list append format value.
        /// </summary>
        public const string _ListAppendFormatDefault = "+";

        /// <summary>
        /// Default list end format value.
        /// </summary>
        public const string _ListEndFormatDefault = "}";

        /// <summary>
        /// Default list item separator value.
        /// </summary>
        public const string _ListItemSeparatorDefault = "§";

        /// <summary>
        /// Default list start format value.
        /// </summary>
        public const string _ListStartFormatDefault = "{";

        #endregion PublicConstantsValues
    }
}
