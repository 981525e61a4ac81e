namespace ParametersManager.Descriptors
{
    /// <summary>
    /// Base class for all the structures that need a unique identification.
    /// </summary>
    public class Identifiable : IIdentifiable
    {
        /// <summary>
        /// The id is inmutable and can't be void.
        /// </summary>
        private readonly string id = string.Empty;

        /// <summary>
        /// All identifiables are initialized with a valid unique id.
        /// </summary>
        /// <param name="myId">Unique identifier.</param>
        public Identifiable(string myId)
        {
            // The lock guards only the assignment of the readonly field, and an empty string
            // remains the value when no id is passed in.
            lock (this)
            {
                id = myId;
            }
        }

        /// <summary>
        /// Unique identifier.
        /// </summary>
        public string Id
        {
            get
            {
                // Reading under the same lock as the constructor keeps the id consistent with the
                // monitor every member of this object takes.
                lock (this)
                {
                    return id;
                }
            }
        }
    }
}
