namespace ParametersManager.Valorizations
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Tableau de décription des éléments.
    /// </summary>
    /// <typeparam name="element">Element's description (type of the parameter's element).</typeparam>
    public sealed class ElementDictionary<element> : Dictionary<String, element> where element : class, IElement
    {
        /// <summary>
        /// Add items in the dictionary.
        /// </summary>
        /// <param name="item">Item to add in the dictionary.</param>
        public void Add(element item)
        {
            // Null items and items whose id is already present are ignored, so the first item
            // added with an id is kept.
            if (item != null)
            {
                bool containsKey = this.ContainsKey(item.Id);
                if (!containsKey)
                {
                    this.Add(item.Id, item);
                }
            }
        }

        /// <summary>
        /// Remplace de la methode ContainsKey pour un élément.
        /// </summary>
        /// <param name="item">Element testé.</param>
        /// <returns>Vrai si l'element est dans la liste.</returns>
        public bool ContainsKey(element item)
        {
            // Throws NullReferenceException on a null item.
            return this.ContainsKey(item.Id);
        }
    }
}
