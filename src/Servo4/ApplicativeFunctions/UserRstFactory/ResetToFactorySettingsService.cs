using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Valorizations.Attributes;

namespace Servo4.ApplicativeFunctions.UserRstFactory
{
    /// <summary>
    /// Service permettant de réinitialiser les paramètres utilisateurs aux valeurs d'usine.
    /// </summary>
    public class ResetToFactorySettingsService : SynchronousService
    {
        /// <summary>
        /// Path du service d'upload pour gérer les dépendances.
        /// </summary>
        private const string _ArgumentFirstUpload = "MDL#DeviceParameters|GRP#PM.Group.DRIVE";
        /// <summary>
        /// Identifiant du service de sauvegarde en EEPROM.
        /// </summary>
        private const string _SaveToEEPROMServiceId = "SaveToEEPROM";
        /// <summary>
        /// Identifiant du service d'upload MSM.
        /// </summary>
        private const string _UploadMSMServiceId = "UploadMSM";
        /// <summary>
        /// Identifiant du service d'upload du paramset.
        /// </summary>
        private const string _UploadParameterSetServiceId = "UploadParameterSet";
        /// <summary>
        /// Attribut du paramètre PARUSERRESET.
        /// </summary>
        private IAttribute PARAM_PARUSERRESET_Attribute;
        /// <summary>
        /// Drive sur lequel se déroule la réinitialisation.
        /// </summary>
        private DeviceBrick drive;

        public ResetToFactorySettingsService(IServiceOwner serviceOwner)
            : base("UserRstFactoryService", serviceOwner)
        {
        }

        /// <summary>
        /// Sets PARUSERRESET, downloads it, reloads the drive group and saves to EEPROM, in that
        /// order. The result is true only if all four steps succeed, and false when the drive or
        /// the attribute cannot be found.
        /// </summary>
        protected override object[] DoExecute(params object[] arguments)
        {
            // Valeur du résultat.
            object[] result = new object[] { false };
            if (this.drive == null)
            {
                this.drive = this.owner as DeviceBrick;
            }
            if (this.drive != null)
            {
                // Récupération de l'attribut.
                this.PARAM_PARUSERRESET_Attribute = this.drive.parametersManager.GetAttribute("MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_PARAM_PARUSERRESET|ATB#Value");
            }
           // The attribute is looked up again on every call, so if this fails the method returns
           // false without touching the drive.
           if (this.PARAM_PARUSERRESET_Attribute != null)
           {
               // mettre le paramètre PARUSERRESET à 0xFFFF
               result[0] = PARAM_PARUSERRESET_Attribute.ChangeFrom(this, 0xFFFF);

               // The new value only reaches the drive once its parent parameter is downloaded; the
               // later steps still run if this fails.
               object[] tempResult = this.drive.ExecuteSynchronousDeviceService("DownloadParameter", new object[] { this.PARAM_PARUSERRESET_Attribute.Parent });
               if (tempResult != null)
               {
                   // Each step is ANDed into the result, so one failure keeps the final value
                   // false while the remaining steps are still attempted.
                   result[0] = (bool)result[0] && (bool)tempResult[0];
               }
               else
               {
                   // A null reply from a step counts as a failure.
                   result[0] = false;
               }

               // upload ParSet sur le Drive
               tempResult = this.drive.ExecuteSynchronousDeviceService(_UploadParameterSetServiceId, new object[] { ResetToFactorySettingsService._ArgumentFirstUpload });
               // The drive group is uploaded back so the tool holds the values the drive produced
               // after the reset.
               if (tempResult != null)
               {
                   result[0] = (bool)result[0] && (bool)tempResult[0];
               }
               else
               {
                   result[0] = false;
               }

               // Sauvegarder les paramètres en EEPROM
               tempResult = this.drive.ExecuteSynchronousDeviceService(_SaveToEEPROMServiceId, new object[0]);
               // EEPROM is written last, so what is stored is the drive's state after the reset
               // and reload.
               if (tempResult != null)
               {
                   result[0] = (bool)result[0] && (bool)tempResult[0];
               }
               else
               {
                   result[0] = false;
               }
           }

            // Retourne le résultat.
           return result;
        }
    }
}
