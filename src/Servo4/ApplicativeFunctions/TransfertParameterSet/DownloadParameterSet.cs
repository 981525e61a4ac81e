using System.Collections.Generic;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Valorizations.Parameters;

namespace Servo4.ApplicativeFunctions.TransfertParameterSet
{
    /// <summary>
    /// Service permettant de(s) paramètre(s) spécifié(s) sur un drive.
    /// </summary>
    public class DownloadParameterSet : SynchronousService
    {
        /// <summary>
        /// DeviceBrick correspondant au drive.
        /// </summary>
        private DeviceBrick deviceBrick;
        /// <summary>
        /// Tableau contenant la valeur des paramètres à télécharger.
        /// </summary>
        private IEnumerable <IParameter> parametersToDownload;

        public DownloadParameterSet(IServiceOwner serviceOwner)
            : base("DownloadParameterSet", serviceOwner)
        {
        }

        /// <summary>
        /// Returns a one-element array holding true only if every parameter downloaded and reported
        /// success; an empty list, or no DeviceBrick owner, also yields true.
        /// </summary>
        protected override object[] DoExecute(params object[] arguments)
        {
            // Résultat du service.
            bool result = true;
 
            // Liste de paramètre a télécharger.
            if (arguments[0] is IEnumerable<IParameter>)
            {
                // If the first argument is not a parameter list, the list from the previous call
                // is reused.
                parametersToDownload = arguments[0] as IEnumerable<IParameter>;
            }

            if (this.deviceBrick == null)
            {
                // The owner is resolved once and cached; a non-DeviceBrick owner leaves this null,
                // so every call would then skip the downloads.
                this.deviceBrick = this.owner as DeviceBrick;
            }
            if (this.deviceBrick != null)
            {
                // télécharger les paramètres
                foreach (var param in parametersToDownload)
                {
                    // Every parameter is still sent after an earlier failure, because the loop
                    // does not stop on a false result.
                    object[] downloadResult = this.deviceBrick.ExecuteSynchronousDeviceService("DownloadParameter", new object[] { param });
                    if (downloadResult != null)
                    {
                        // Si un téléchargement échoue c'est que tout le service a foiré.
                        result = result && (bool)(downloadResult[0]);
                    }
                    else
                    {
                        // A null reply from the device service counts as a failure of the whole
                        // set.
                        result = false;
                    }
                }
            }

            return new object[] { result };
        }
    }
}
