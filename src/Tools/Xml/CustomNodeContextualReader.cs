/*
 * Adds to CustomNodeReader a context value that is fixed at construction and read by subclasses
 * through the protected Context property. The constructor is protected, so only derived readers
 * can create one, and the context is stored as given without any null check.
 */
using System.Xml;

namespace Tools.Xml
{
    public class CustomNodeContextualReader<ContextType> : CustomNodeReader
    {
        #region Constants for Methods' names
        protected const string _FunctionNameCustomNodeContextualReader = "CustomNodeContextualReader";
        #endregion
        #region Constants for Parameters' names
        protected const string _ParameterNameMyLoadingContext = "myLoadingContext";
        #endregion

        #region Attributes
        private readonly ContextType context = default(ContextType);
        #endregion

        #region Constructors
        protected CustomNodeContextualReader(string myName, ContextType myReaderContext) : base(myName)
        {
            this.context = myReaderContext;
        }
        #endregion
        #region Properties
        protected ContextType Context
        {
            get { return this.context; }
        }
        #endregion
    }
}
