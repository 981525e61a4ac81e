using RENLAVO.FM;
using ScopeGUI.Architecture;
using ScopeGUI.Architecture.ScopeModel;
using ScopeGUI.IView;
using ScopeGUI.ScopeData;
using ScopeGUI.Services;
namespace ScopeGUI.Controller
{
using System;
using System.Collections.Generic;
using System.Windows.Forms;

/// <summary>
    /// Controller gérant l'onglet capture de données, responsable de l'initialisation des
    /// phyisques de capture et de la capture des mesures
    /// </summary>
    public class CaptureDataController : Controller<ICaptureView>
    {
        #region Constant Field
        /// <summary>
        /// Path segments carry a four-character prefix such as "CFG#", and the tree builder strips
        /// that prefix with Substring(4, ...). A segment containing CFGMAIN is skipped even though
        /// it also contains CFG.
        /// </summary>
        private const string CFG = "CFG";
        private const string CFGMAIN = "CFG#Main";
        private const string MDL = "MDL";
        private const string PRM = "PRM";
        /// <summary>
        /// Separator between the segments of a capture parameter path. "MDL#Scope|CFG#Gain|PRM#X"
        /// splits into three segments, which are read in that order.
        /// </summary>
        private const char SPLITTER = '|';
        #endregion

        /// <summary>
        /// Source de données du capture data: elenco de ParameterInfo
        /// </summary>
        private readonly ScopeData.CaptureData captureData;

        /// <summary>
        /// Service de Scope
        /// </summary>
        private readonly IDeviceParameterService iDeviceParameterService;

        /// <summary>
        /// Service de Scope
        /// </summary>
        private readonly IScopeConfiguration iScopeConfiguration;

        /// <summary>
        /// Constructeur de la classe
        /// </summary>
        /// <param name="captureData">
        /// Source de données du capture data: elenco de ParameterInfo
        /// </param>
        /// <param name="servicesManager">
        /// Gestionnaire de services partagé entre les différents composants
        /// </param>
        public CaptureDataController(ScopeData.CaptureData captureData, ServiceManager servicesManager)
            : base(servicesManager)
        {
            // On sauvegarde les données en entrée
            this.captureData = captureData;

            // On récupère les services nécessaires
            this.iDeviceParameterService
                = servicesManager.GetService<IDeviceParameterService>();
            // Both services are resolved once, here. Every later call goes through these
            // references, so a service registered after construction is never seen.
            this.iScopeConfiguration
                = servicesManager.GetService<IScopeConfiguration>();
        }

        /// <summary>
        /// Cette méthode est appelée lorsque l'on souhaite obtenir la vue
        /// </summary>
        protected override void OnViewSet()
        {
            // On effectue un premier chargement des datas
            View.LoadData(this.captureData, this.iScopeConfiguration);

            // On lance l'exécution de la méthode de base
            base.OnViewSet();
        }

        /// <summary>
        /// Méthode publique appelée pour obtenir la liste des parametres
        /// </summary>
        /// <returns>
        /// treeNode correspondant à la liste des parametres du TreeView
        /// </returns>
        public TreeNode GetParameterList()
        {
            // On retourne le résultat
            return GetParameterListFromDevice();
        }

        /// <summary>
        /// Méthode privée appelée pour mettre à jour la liste des parametres
        /// </summary>
        /// <returns>
        /// treeNode correspondant à la liste des parametres du TreeView
        /// </returns>
        private TreeNode GetParameterListFromDevice()
        {
            // On crée un treenode racine pour naviger dans l'arbre
            TreeNode deviceParameterNode = new TreeNode();

            // On remplit l'arbre
            LoadDataCaptureparameter(this.iDeviceParameterService.RootDeviceModel, deviceParameterNode);

            // On supprime les noeuds vides
            RemoveEmtyConfigNode(deviceParameterNode);

            // On retourne l'arbre
            return deviceParameterNode;
        }

        /// <summary>
        /// Méthode privée appelée pour mettre à jour la liste des parametres
        /// </summary>
        /// <param name="iDeviceModel">
        /// Le modèle fonctionnel à traiter
        /// </param>
        /// <param name="parent">
        /// Le noeud à mettre à jour
        /// </param>
        private void LoadDataCaptureparameter(IDeviceModel iDeviceModel, TreeNode parent)
        {
            // On renseigne le texte du noeud avec le device label
            parent.Text = iDeviceModel.DeviceLabel;
            // Holds the model's capture parameters for the current device. It is renamed by the
            // MDL segment and attached to the parent only when at least one child was added.
            TreeNode scopeData = new TreeNode();

            // On parcourt la liste des paramètres de capture de données du modèle
            foreach (var item in iDeviceModel.ActiveScopeSettings.DataCapture.CaptureDataParameters)
            {
                // On crée le noeud correspondant au path
                TreeNode node = new TreeNode();

                // On découpe le path à l'aide du caractère délimitateur
                foreach (string path in item.Path.Split(SPLITTER))
                {
                    // Si le path contient le modèle
                    if (path.Contains(MDL))
                    {
                        // On renomme le noeud
                        scopeData.Text = path.Substring(4, path.Length - 4);
                    }

                    // Si le path contient la configuration
                    else if (!path.Contains(CFGMAIN) && path.Contains(CFG))
                    {
                        // On ajoute le noeud et on stocke une référence sur le noeud ajouté
                        node = AddConfig(scopeData, path.Substring(4, path.Length - 4));
                    }
                    else if (!path.Contains(CFGMAIN) && path.Contains(PRM))
                    {
                        // On rajoute le noeud paramètre à la fin de l'arbre
                        string paramText = item.ParameterCaption(0);
                        // The caption is "first" or "first : second". For example, "Gain" with
                        // "dB" gives "Gain : dB", while an empty second caption leaves just
                        // "Gain".
                        paramText += string.IsNullOrEmpty(item.ParameterCaption(1))
                                           ? string.Empty
                                           : " : " + item.ParameterCaption(1);
                        // The Tag keeps the capture parameter object, so a selected leaf maps
                        // straight back to the item without parsing its text.
                        TreeNode nodeInfo = new TreeNode(paramText) { Tag = item };
                        node.Nodes.Add(nodeInfo);
                    }
                }
            }

            // A device whose model has no capture parameters gets no scope group. Only its child
            // device nodes appear under it.
            if (scopeData.Nodes.Count > 0)
            {
                parent.Nodes.Add(scopeData);
            }

            // Pour tous les fils de DeviceModel, on rappel la fonction
            foreach (IDeviceModel model in iDeviceModel.DeviceModels)
            {
                // On crée le noeud correspondant au device courant que l'on ajoute aux noeuds parents
                TreeNode node = new TreeNode(model.DeviceLabel);
                // The child node is attached before the recursion fills it. Recursion overwrites
                // its Text with the same DeviceLabel and may append the scope group and
                // grandchildren.
                parent.Nodes.Add(node);

                // On relance la fonction avec le model enfant
                LoadDataCaptureparameter(model, node);
            }
        }

        /// <summary>
        /// Méthode privée appelée pour mettre à jour la liste des parametres
        /// </summary>
        /// <param name="deviceParameterNode">
        /// Le treenode en cours d'itération
        /// </param>
        /// <param name="nodeName">
        /// Le nom du noeud à ajouter
        /// </param>
        /// <returns>
        /// Retourne le treenode crée
        /// </returns>
        private TreeNode AddConfig(TreeNode deviceParameterNode, string nodeName)
        {
            // Pour tous les noeuds de deviceParameterNode
            foreach (TreeNode node in deviceParameterNode.Nodes)
            {
                // Si il y a déjà une configuration du même nom
                if (node.Text.Equals(nodeName))
                {
                    // On retourne directement le noeud existant
                    return node;
                }
            }

            // Si il n'y a pas de noeud configuration de même nom déjà ajouté, on en ajoute un
            TreeNode treeNodeConfig = new TreeNode(nodeName);
            // Matching is exact and case-sensitive on the stripped name. "Gain" and "gain" give
            // two separate configuration nodes.
            deviceParameterNode.Nodes.Add(treeNodeConfig);

            // On retourne le noeud créé
            return treeNodeConfig;
        }

        /// <summary>
        /// Méthode privée appelée pour mettre à jour la liste des parametres
        /// </summary>
        /// <param name="rootNode">
        /// La racine de l'arbre contenant les noeuds à supprimer
        /// </param>
        private void RemoveEmtyConfigNode(TreeNode rootNode)
        {
            // On sauvegarde l'enfant et le parent dans un dictionnaire
            Dictionary<TreeNode, TreeNode> childToParent = new Dictionary<TreeNode, TreeNode>();

            // On parcourt chaque noeud fils
            foreach (TreeNode node in rootNode.Nodes)
            {
                // On parcourt chaque fils des fils
                foreach (TreeNode childNode in node.Nodes)
                {
                    // Empty configuration nodes of the root device sit at this level
                    if (childNode.Nodes.Count == 0 && childNode.Tag == null && !childToParent.ContainsKey(childNode))
                    {
                        childToParent.Add(childNode, node);
                    }

                    // On parcourt chaque noeud final
                    foreach (TreeNode configNode in childNode.Nodes)
                    {
                        // On vérifie si le noeud ne comporte plus de fils et n'a pas déjà été ajouté au dico
                        if (configNode.Nodes.Count == 0 && configNode.Tag == null && !childToParent.ContainsKey(configNode))
                        {
                            // On ajoute au dico l'enfant et le parent
                            childToParent.Add(configNode, childNode);
                        }
                    }
                }
            }

            // On parcourt chaque couple fils-parent
            foreach (KeyValuePair<TreeNode, TreeNode> pair in childToParent)
            {
                // On supprime les noeuds fils selon leurs parents
                pair.Value.Nodes.Remove(pair.Key);
            }
        }

        /// <summary>
        /// Obtenir la liste des paramètres de capture de données sélectionnés
        /// </summary>
        /// <returns>
        /// Renvoi la liste des informations sur les paramètres sélectionnés
        /// </returns>
        public List<ParameterInfo> GetSelectedParameters()
        {
            // On retourne le résultat
            return this.iScopeConfiguration.ActiveScope.Capture.ParametersList;
        }

        /// <summary>
        /// Ajoute un paramètre à la liste des paramètres sélectionnés
        /// </summary>
        /// <param name="parameterInfo">
        /// Les informations concernant le paramètre à ajouter
        /// </param>
        /// <returns>
        /// True si l'ajout du paramètre a bien eu lieu, false sinon
        /// </returns>
        public bool AddParameter(CaptureDataParameterInfo parameterInfo)
        {
            // On vérifie que le parameterInfo n'est pas null
            if (parameterInfo == null)
            {
                // A null argument is rejected before the active scope is touched, so neither the
                // capture flag nor the scope configuration changes.
                throw new ArgumentNullException("parameterInfo");
            }

            // On vérifie si l'acquisition est désactivée
            if (this.iScopeConfiguration.ActiveScope.Capture.ParametersList.Count == 0)
            {
                // Adding the first parameter to an empty list switches capture on. The flag is set
                // before the add, so it stays on even if the add then returns false.
                this.iScopeConfiguration.ActiveScope.Capture.CaptureEnable = true;
            }

            // On tente d'ajouter le paramètre
            bool res = this.iScopeConfiguration.ActiveScope.Capture.AddParameter(parameterInfo);

            // On réinitialise le scope
            ConfigureScopeService();

            // On retourne la variable
            return res;
        }

        /// <summary>
        /// Supprime un paramètre à la liste des paramètres capturés
        /// </summary>
        /// <param name="parameterInfo">
        /// Les informations concernant le paramètre à supprimer
        /// </param>
        /// <returns>
        /// True si le paramètre est bien supprimé de la liste, false sinon
        /// </returns>
        public bool RemoveParameter(CaptureDataParameterInfo parameterInfo)
        {
            // On vérifie que le parameterInfo n'est pas null
            if (parameterInfo == null)
            {
                // A null argument is rejected before anything is changed, so no reconfiguration
                // happens.
                throw new ArgumentNullException("parameterInfo");
            }

            // On tente de supprimer le paramètre
            bool res = this.iScopeConfiguration.ActiveScope.Capture.RemoveParameter(parameterInfo);

            // On réinitialise le scope
            ConfigureScopeService();

            // On retourne la variable
            return res;
        }

        /// <summary>
        /// Obtenir un paramètre  de la liste des paramètres capturés
        /// </summary>
        /// <param name="path">
        /// Le path du paramètre à retourner
        /// </param>
        /// <param name="deviceName">
        /// Le DeviceName du paramètre à retourner
        /// </param>
        /// <returns>
        /// Le paramètre de la liste
        /// </returns>
        public CaptureDataParameterInfo GetParameter(string path, string deviceName)
        {
            // A null or empty path or device name raises ArgumentNullException. The exception
            // always names "path", even when it is the device name that is missing.
            if (string.IsNullOrEmpty(path) || string.IsNullOrEmpty(deviceName))
            {
                throw new ArgumentNullException("path");
            }

            // On retourne le paramètre
            return this.iScopeConfiguration.ActiveScope.Capture.GetParameter(path, deviceName);
        }

        /// <summary>
        /// Modifie un paramètre présent dans la liste des paramètres capturés
        /// </summary>
        /// <param name="oldParameterInfo">
        /// Les informations concernant l'ancien paramètre à modifier
        /// </param>
        /// <param name="newParameterInfo">
        /// Les informations concernant le nouveau paramètre
        /// </param>
        /// <returns>
        /// True si le paramètre est bien modifié, false sinon
        /// </returns>
        public bool ModifyParameter(
            CaptureDataParameterInfo oldParameterInfo, CaptureDataParameterInfo newParameterInfo)
        {
            // The check throws if either argument is null, before any change or reconfiguration.
            // The exception names "oldParameterInfo" in both cases.
            if (oldParameterInfo == null | newParameterInfo == null)
            {
                throw new ArgumentNullException("oldParameterInfo");
            }

            // On tente de modifier le paramètre
            bool res = this.iScopeConfiguration.ActiveScope.Capture.ModifyParameter(oldParameterInfo, newParameterInfo);

            // On réinitialise le scope
            ConfigureScopeService();

            // On retourne la variable
            return res;
        }

        /// <summary>
        /// Permet de recharger la vue
        /// </summary>
        public void ReloadData()
        {
            // On relance le chargement des données dans la vue
            this.View.LoadData(captureData, this.iScopeConfiguration);
        }
    }
}
