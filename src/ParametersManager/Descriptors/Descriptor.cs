namespace ParametersManager.Descriptors
{
    /// <summary>
    /// Base class for all the structures that need a unique identification.
    /// </summary> 
    public class Descriptor : Identifiable
    {
        /// <summary>
        /// All Descriptors are initialized with a valid unique id.
        /// </summary>
        /// <param name="myId">Unique identifier.</param>
        public Descriptor(string myId) :
            base(myId)
        {
        }
    }
}
