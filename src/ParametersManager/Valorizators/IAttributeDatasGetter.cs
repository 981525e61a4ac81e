using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Descriptors.RemoteAccess;

namespace ParametersManager.Valorizators
{
    /// <summary>
    /// Interface regroupant les méthodes de récupération des valeurs par défaut, des plages de valeurs, etc
    /// Cette interface est liée à l'interface IValorizator 
    /// </summary>
    interface IAttributeDatasGetter
    {
        /// <summary>
        /// Default value of the attribute, looked up by its identifier; the result is returned as a
        /// string whatever the data type.
        /// </summary>
        string GetAttributeDefaultValue(string attributeId);

        string GetAttributeRange(string attributeId);

        IDataType GetDataType(string attributeId);

        /// <summary>
        /// Link parameters used when the attribute is connected to an external data source.
        /// </summary>
        ExternalLinkData GetExternalLinkData(string attributeId);

        string GetAttributePropertyDefaultValue(string attributeId, string propertyId);

        string GetAttributePropertyRange(string attributeId, string propertyId);

    }
}
