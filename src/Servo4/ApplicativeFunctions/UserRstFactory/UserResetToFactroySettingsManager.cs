using System;
using RENLAVO.FM.Architecture;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.Device;
using Servo4.ApplicativeFunctions.Interfaces;
using Servo4Debug;
using ArchitectureLayer.Architecture;

namespace Servo4.ApplicativeFunctions.UserRstFactory
{
    /// <summary>
    /// Classe chargée de déclancher la boîte de dialogue demandant confirmation pour la réinitialisation.
    /// </summary>
    internal class UserResetToFactroySettingsManager : FunctionService, ISpecificFunction
    {
        /// <summary>
        /// Identifiant de la fonction métier.
        /// </summary>
        private const string _FunctionId = "RstUserFactoryFunction";
        
        /// <summary>
        /// Path du paramètre ID_PARAM_PARUSERRESET.
        /// </summary>
        private const string _RelatedParameterLongLabelPath = "MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_PARAM_PARUSERRESET|ATB#LongLabel";
        /// <summary>
        /// Identifiant du service.
        /// </summary>
        private const string _ServiceId = "RstUserFactoryFunction";
        /// <summary>
        /// Identifiant du service du service de réinitialisation.
        /// </summary>
        private const string _UserRstToFactoryServiceId = "UserRstFactoryService";

        /// <summary>
        /// Drive.
        /// </summary>
        private readonly IDeviceBrick deviceBrick;
        /// <summary>
        /// Le device système parent.
        /// </summary>
        private readonly RENLAVO.SysDev.Architecture.SystemDeviceBrick systemDeviceBrick;

        public UserResetToFactroySettingsManager(IArchitectureElement serviceOwner)
            : base(_FunctionId, _ServiceId, serviceOwner)
        {
            // The owner must be an IDeviceBrick, otherwise this cast throws during construction.
            this.deviceBrick = (IDeviceBrick)serviceOwner;
            // This is null when the parent device is not a SystemDeviceBrick; ShowDialog then
            // shows nothing.
            this.systemDeviceBrick = this.deviceBrick.ParentDevice as SystemDeviceBrick;
        }

        /// <summary>
        /// Obtient le paramètre lié au service spécifique.
        /// </summary>
        public string RelatedServiceParameterLongLabelPath
        {
            get
            {
                return _RelatedParameterLongLabelPath;
            }
        }

        /// <summary>
        /// Obtient l'identifiant du service à lancer.
        /// </summary>
        public string ServiceToLaunch
        {
            get
            {
                return _UserRstToFactoryServiceId; 
            }
        }

        /// <summary>
        /// Returns the dialog's result, or null if there is no function manager or the dialog
        /// throws. The deviceBrick and ServiceToLaunchId arguments are used instead of the fields,
        /// although ServiceToLaunchId itself is not used.
        /// </summary>
        public object[] ShowDialog(IDeviceBrick deviceBrick, string ServiceToLaunchId)
        {
            object[] result = null;

            try
            {
                // The function manager is taken from the parent system device, because this brick
                // does not open dialogs itself.
                IFunctionsProvider functionsProvider = this.systemDeviceBrick!=null ? this.systemDeviceBrick.FunctionManager : null;
                if (functionsProvider != null)
                {
                    // Utilisation du MessagePanel.
                    result = functionsProvider.DisplayComplexDialogBox("MessagePanelId", new object[] { deviceBrick, ServiceToLaunch, RelatedServiceParameterLongLabelPath });
                }
            }
            catch (Exception ex)
            {
                // Exceptions are only logged, so a dialog failure never reaches ExecuteFunction.
                DebugOutput.WriteException(ex);
            }

            return result;
        }

        /// <summary>
        /// Exécute la fonction.
        /// </summary>
        protected override bool ExecuteFunction()
        {
            // Affichage de la boîte de dialogue de confirmation de la réinitialisation utilisateur.
            this.ShowDialog(this.deviceBrick, ServiceToLaunch);

            // Reports success whether or not the dialog appeared or the reset ran; the reset
            // service is launched from the dialog, not from here.
            return true;
        }
    }
}
