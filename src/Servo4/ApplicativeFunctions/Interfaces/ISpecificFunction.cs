namespace Servo4.ApplicativeFunctions.Interfaces
{
    /// <summary>
    /// Interface pour les fonctions demandant une confirmation de fonction avant de lancer le service.
    /// </summary>
    internal interface ISpecificFunction
    {
        /// <summary>
        /// Obtient l'identifiant du paramètre de la fonction.
        /// </summary>
        string RelatedServiceParameterLongLabelPath { get; }

        /// <summary>
        /// Obtient le service à lancer.
        /// </summary>
        string ServiceToLaunch { get; }
    }
}
