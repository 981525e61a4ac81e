namespace HMIManager.HelpManager
{
    /// <summary>
    /// Structure containing Help information context comprised of Help File path,
    /// Navigation Type, Help Context and MIME Type
    /// </summary>
    public struct HelpContext
    {
        public string FilePath;
        /// <summary>
        /// Zero also results when the stored value did not parse.
        /// </summary>
        public int    NavigationType;
        public string Context;
        public string MimeType;
    }
}
