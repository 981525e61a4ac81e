using System;
using System.IO;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Services;
using CommonTools.IO;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Architecture;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Model;
using Tools.Xml;

namespace DeviceDomain.FactorySettingsDefaultServices.Services
{
    /// <summary>
    /// Permet de léguer les paramètres d'usine à un équipement, de manière à pouvoir assurer une gestion identique
    /// et centralisée du positionnement de ces paramètres quelque soit le mode de connexion à l'équipement.
    /// </summary>
    [DefaultService(true)]
    public class ApplyFactorySettingsService : SynchronousService
    {
        #region Enum

        /// <summary>
        /// Argument positions for this entry point. It takes one more argument than the online and
        /// offline services: the connection state at index 1.
        /// </summary>
        public enum ServiceArg
        {
            Device, //Current device
            OnlineState, //Current device connection status
            Hierarchy, //Path to the factory setting group from the root of the parameters manager
            Version //Model version
        }

        #endregion

        #region Private members

        /// <summary>
        /// Ids of the two internal services to dispatch to. They must match the _ServiceId
        /// constants declared by those services.
        /// </summary>
        private const String _ApplyFactorySettingsOfflineServiceId = "ApplyFactorySettingsOfflineService";
        private const String _ApplyFactorySettingsOnlineServiceId = "ApplyFactorySettingsOnlineService";
        public const String _ServiceId = "ApplyFactorySettingsService";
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
        public ApplyFactorySettingsService(IArchitectureElement serviceOwner)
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
            IDeviceBrick myDevice = (IDeviceBrick)arguments[(Int32)ServiceArg.Device];
            // True means the device is connected. A non-boolean value throws on this unbox.
            Boolean myState = (Boolean)arguments[(Int32)ServiceArg.OnlineState];
            String myFilename = (String)arguments[(Int32)ServiceArg.Hierarchy];
            Version myVersion = (Version)arguments[(Int32)ServiceArg.Version];

            // When online, the online service runs first and the offline service then applies the
            // same file. Both modes therefore end with the offline settings applied.
            if (myState)
            {
                kernel.ServicesManager.ExecuteInternalService(_ApplyFactorySettingsOnlineServiceId, myDevice, myDevice, myFilename, myVersion);
                kernel.ServicesManager.ExecuteInternalService(_ApplyFactorySettingsOfflineServiceId, myDevice, myDevice, myFilename, myVersion);
            }
            else
            {
                // When offline, only the offline service runs.
                kernel.ServicesManager.ExecuteInternalService(_ApplyFactorySettingsOfflineServiceId, myDevice, myDevice, myFilename, myVersion);
            }
            // No result is returned to the caller in either mode.
            return null;
        }
        #endregion
    }
}
