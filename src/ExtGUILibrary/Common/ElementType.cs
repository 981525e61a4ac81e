using System;

using ParametersManager.Valorizations.Attributes;

namespace ExtGUILibrary.Common
{
    /// <summary>
    /// Represents the source of the information to display on the column
    /// </summary>
    public sealed class ElementType
    {
        #region Constructor
        private ElementType()
        {
        }
        #endregion Constructor

        #region Public methods
        /// <summary>
        /// Parse the attribute element and look for a type of element
        /// </summary>
        /// <param name="element">Attribute element</param>
        /// <returns>Element type</returns>
        public static eElementType Parse(IAttribute element)
        {
            // This Property default is never returned, because any parse failure throws below.
            eElementType eType = eElementType.Property;

            try
            {
                // Enum.Parse is case sensitive and also accepts numeric strings. A null AsString
                // result throws and is then wrapped.
                eType = (eElementType)Enum.Parse(typeof(eElementType), element.AsString());
            }
            catch (Exception ex)
            {
                throw new ExtGUILibraryException("ElementType::Parse()", "The '%1' attribute cannot be parsed! (%2)", element.Path, ex.Message);
            }

            return eType;
        }
        #endregion Public methods
    }
}
