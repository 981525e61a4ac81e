namespace ParametersManager.Valorizators
{
    /// <summary>
    /// Property-level lookups for attributes connected by an external key; these two methods share
    /// their signatures with the matching pair in IAttributeDatasGetter, so one class can serve
    /// both.
    /// </summary>
    interface IPropertyExternalDataAccessor
    {
        /// <summary>
        /// Récupérer la valeur par défaut de la propriété connectée par d'une clé externe
        /// </summary>
        /// <param name="attributeId">Identifiant de l'attribut</param>
        /// <param name="propertyId">Identifiant de la propriété</param>
        /// <returns>La valeur par défaut</returns>
        string GetAttributePropertyDefaultValue(string attributeId, string propertyId);

        /// <summary>
        /// Récupérer la valeur de la plage de données de la propriété connectée par d'une clé externe
        /// </summary>
        /// <param name="attributeId">Identifiant de l'attribut</param>
        /// <param name="propertyId">Identifiant de la propriété</param>
        /// <returns>La plage de valeurs</returns>
        string GetAttributePropertyRange(string attributeId, string propertyId);
    }
}
