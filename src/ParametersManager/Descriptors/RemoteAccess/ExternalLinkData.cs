/*
 * Base for the link between an attribute and an external attribute, holding a link type that is
 * fixed at construction and readable through Type. Equals forwards to the abstract GetEquals, so
 * each subclass defines equality. _GetLinkTypeFromString turns the type string read from XML into
 * a LinkType, mapping null or unparseable text to None.
 */
namespace ParametersManager.Descriptors.RemoteAccess
{
    using ParametersManager.Valorizations;

    /// <summary>
    /// Defines the data characterizing a link between an attribute and an external attribute  accessible.
    /// </summary>
    public abstract class ExternalLinkData
    {
        public enum LinkType
        {
            /// <summary>
            /// The fallback for absent or unparseable type strings; the loader builds no link for
            /// it.
            /// </summary>
            None,
            Public,
            Remote,
        }

        #region Constants

        protected const string _DebugErrorMsgLinkTypeNotAllowed = "{0}-{1} : argument \"{2}\" must not be \"{3}\".";

        protected const string _FunctionNameExternalLinkData = "ExternalLinkData";

        protected const string _ParameterNameMyLinkType = "myLinkType";

        #endregion

        #region Members

        /// <summary>
        /// Attribute link type.
        /// </summary>
        private readonly LinkType linkType;

        #endregion

        #region Constructor

        /// <summary>
        /// Sets the type once under a lock on the instance; Type reads it under the same lock.
        /// </summary>
        protected ExternalLinkData(LinkType myLinkType)
        {
            lock (this)
            {
                this.linkType = myLinkType;
            }
        }

        #endregion

        #region Properties

        public LinkType Type
        {
            get { lock (this) { return this.linkType; } }
        }

        #endregion

        #region Methods

        public abstract bool GetEquals(object obj);

        /// <summary>
        /// Equality is decided entirely by the subclass's GetEquals.
        /// </summary>
        public override bool Equals(object obj)
        {
            return GetEquals(obj);
        }

        public static LinkType _GetLinkTypeFromString(string linkTypeString)
        {
            LinkType ret = LinkType.None;

            if (null != linkTypeString)
            {
                try
                {
                    // Enum.Parse is case-sensitive here: "Remote" gives Remote, while "remote" or
                    // "" throws ArgumentException and yields None; a number string such as "1"
                    // gives Public without throwing.
                    ret = (LinkType)System.Enum.Parse(typeof(LinkType), linkTypeString);
                }
                catch (System.ArgumentException)
                {
                    ret = LinkType.None;
                }
            }

            return ret;
        }

        #endregion
    }
}
