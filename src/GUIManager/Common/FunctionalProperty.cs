namespace GUIManager.Common
{
    /// <summary>
    /// FunctionalProperty struct
    /// save the information of a functional property 
    /// </summary>
    public struct FunctionalProperty
    {
        /// <summary>
        /// name of the functional property 
        /// </summary>
        public string Name;

        /// <summary>
        /// value of the functional property 
        /// </summary>
        public readonly object Value;

        /// <summary>
        /// Check if the functional property is supported by the view
        /// </summary>
        public readonly bool CheckProperty;


        /// <summary>
        /// Initialize a new instance of the <see cref="FunctionalProperty"/> structure
        /// </summary>
        /// <param name="propertyName">name of the property</param>
        /// <param name="propertyValue">value of the property</param>
        public FunctionalProperty(string propertyName, object propertyValue, bool checkIfPropertySupported)
        {
            // Name stays writable because StoreFunctionnalProperty rewrites it on its by-value
            // copy, and that rewritten copy is never stored.
            this.Name = propertyName;
            this.Value = propertyValue;
            // CheckProperty is only stored here; none of the code shown reads it, so any "check if
            // supported" behaviour belongs to whoever reads the value.
            this.CheckProperty = checkIfPropertySupported;
        }
    }
}
