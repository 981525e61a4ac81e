using System;
using DeviceView.CommandPanel.Commands.Generic.InterfaceComponent;
using ArchitectureLayer.Architecture;


namespace DeviceView.CommandPanel.Commands.Generic.Trigger
{
    /// <summary>
    /// Représente la classe de base des gestionnaires de commandes dont les composants de commandes se comportent comme des états. Ils sont associés à un attribut booléen du conteneur de paramètres qui symbolise l'état "actif" du composant et lancent un service sur entrée et sortie d'état. Les composants de commandes liés à des services effectuent des tâches définies par l'utilisateur.
    /// </summary>
    public class TriggerCommandStateInterfaceComponentBase : CommandBooleanStateInterfaceComponentBase
	{
		/// <summary>
		/// Constructeur usuel.
		/// </summary>
		/// <param name="rootXmlNodeName">nom de la racine du fichier de configuration associé au gestionnaire de commande.</param>
		/// <param name="kernel">  référence sur le kernel.</param>
        public TriggerCommandStateInterfaceComponentBase( String rootXmlNodeName, IKernel kernel)
            :base(kernel)
        {
            // The root node name is set after the base constructors have run, so those
            // constructors cannot use it.
            ConfigurationRootNodeName = rootXmlNodeName;
        }
    }
}
