using System;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Services;

namespace DeviceDomain.FactorySettingsDefaultServices.Services
{
    /// <summary>
    /// Permet de léguer les paramètres d'usine à un équipement, de manière à pouvoir assurer une gestion identique
    /// et centralisée du positionnement de ces paramètres quelque soit le mode de connexion à l'équipement.
    /// </summary>
    [DefaultService(true)]
    public class ApplyFactorySettingsOnlineService : SynchronousService
    {
        /// <summary>
        /// Same argument layout as the offline service: device, hierarchy, version.
        /// </summary>
        public enum ServiceArg
        {
            Device, //Current device
            Hierarchy, //Path to the factory setting group from the root of the parameters manager
            Version //Model version
        }

        #region Private members

        /// <summary>
        /// Must match the id that ApplyFactorySettingsService uses to dispatch to this service.
        /// </summary>
        public const String _ServiceId = "ApplyFactorySettingsOnlineService";
        // Nom des fonctions.
        private const String _FunctionNameDoExecute = "DoExecute";

        // Messages d'erreur.
        private const String _ErrorMsgBadArgumentsCountForFunction = @"{0}-{1} : Bad arguments count : found {2} and should be {3}.";

        #endregion

        #region Construction d'un "DefaultFactorySettingsService"

        /// <summary>
        /// Permet de léguer les paramètres d'usine à un équipement, de manière à pouvoir assurer une gestion identique
        /// et centralisée du positionnement de ces paramètres quelque soit le mode de connexion à l'équipement.
        /// </summary>
        public ApplyFactorySettingsOnlineService(IArchitectureElement serviceOwner)
            : base(_ServiceId, serviceOwner)
        {

        }

        #endregion


        #region Service dependent part

        /// <summary>
        /// Execute le service.
        /// </summary>
        /// <param name="arguments">Liste des éléments permettant de configurer le service en fonction de ses arguments.</param>
        /// <returns>Rien.</returns>
        protected override Object[] DoExecute(params Object[] arguments)
        {
            // Returns null and touches neither the device nor the file. In online mode the
            // settings come from the offline service that runs after this one.
            return null;
        }
        #endregion
    }
}
