namespace Servo4TopologyPanel.Properties
{


    // Cette classe a été générée automatiquement par la classe StronglyTypedResourceBuilder
    // à l'aide d'un outil, tel que ResGen ou Visual Studio.
    // Pour ajouter ou supprimer un membre, modifiez votre fichier .ResX, puis réexécutez ResGen
    // avec l'option /str ou régénérez votre projet VS.
    /// <summary>
    ///   Une classe de ressource fortement typée destinée, entre autres, à la consultation des chaînes localisées.
    /// </summary>
    // Cette classe a été générée automatiquement par la classe StronglyTypedResourceBuilder
    // à l'aide d'un outil, tel que ResGen ou Visual Studio.
    // Pour ajouter ou supprimer un membre, modifiez votre fichier .ResX, puis réexécutez ResGen
    // avec l'option /str ou régénérez votre projet VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources
    {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources()
        {
        }

        /// <summary>
        ///   Retourne l'instance ResourceManager mise en cache utilisée par cette classe.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Servo4TopologyPanel.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        /// <summary>
        ///   Remplace la propriété CurrentUICulture du thread actuel pour toutes
        ///   les recherches de ressources à l'aide de cette classe de ressource fortement typée.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        /// <summary>
        ///   Recherche une chaîne localisée semblable à File does not exist.
        /// </summary>
        internal static string FILE_NOT_EXIST_Text
        {
            get
            {
                return ResourceManager.GetString("FILE_NOT_EXIST_Text", resourceCulture);
            }
        }

        /// <summary>
        ///   Recherche une chaîne localisée semblable à Motor continuous current.
        /// </summary>
        internal static string LABEL_CONTINUOUS_CURRENT_Text
        {
            get
            {
                return ResourceManager.GetString("LABEL_CONTINUOUS_CURRENT_Text", resourceCulture);
            }
        }

        /// <summary>
        ///   Recherche une chaîne localisée semblable à Motor continuous velocity.
        /// </summary>
        internal static string LABEL_CONTINUOUS_VELOCITY_Text
        {
            get
            {
                return ResourceManager.GetString("LABEL_CONTINUOUS_VELOCITY_Text", resourceCulture);
            }
        }

        /// <summary>
        ///   Recherche une chaîne localisée semblable à Feedback Type: .
        /// </summary>
        internal static string LABEL_FEEDBACK_TYPE_Text
        {
            get
            {
                return ResourceManager.GetString("LABEL_FEEDBACK_TYPE_Text", resourceCulture);
            }
        }

        /// <summary>
        ///   Recherche une chaîne localisée semblable à FieldBus Interface: .
        /// </summary>
        internal static string LABEL_FIELDBUS_INTERFACE_Text
        {
            get
            {
                return ResourceManager.GetString("LABEL_FIELDBUS_INTERFACE_Text", resourceCulture);
            }
        }

        /// <summary>
        ///   Recherche une chaîne localisée semblable à Motor maximal velocity.
        /// </summary>
        internal static string LABEL_MAXIMAL_VELOCITY_Text
        {
            get
            {
                return ResourceManager.GetString("LABEL_MAXIMAL_VELOCITY_Text", resourceCulture);
            }
        }

        /// <summary>
        ///   Recherche une chaîne localisée semblable à Motor rated power.
        /// </summary>
        internal static string LABEL_NOMINAL_POWER_Text
        {
            get
            {
                return ResourceManager.GetString("LABEL_NOMINAL_POWER_Text", resourceCulture);
            }
        }

        /// <summary>
        ///   Recherche une chaîne localisée semblable à Motor rated torque.
        /// </summary>
        internal static string LABEL_NOMINAL_TORQUE_Text
        {
            get
            {
                return ResourceManager.GetString("LABEL_NOMINAL_TORQUE_Text", resourceCulture);
            }
        }

        /// <summary>
        ///   Recherche une chaîne localisée semblable à Drive peak current.
        /// </summary>
        internal static string LABEL_PEAK_CURRENT_Text
        {
            get
            {
                return ResourceManager.GetString("LABEL_PEAK_CURRENT_Text", resourceCulture);
            }
        }

        /// <summary>
        ///   Recherche une chaîne localisée semblable à Supply voltage.
        /// </summary>
        internal static string LABEL_VOLTAGE_Text
        {
            get
            {
                return ResourceManager.GetString("LABEL_VOLTAGE_Text", resourceCulture);
            }
        }

        /// <summary>
        ///   Recherche une chaîne localisée semblable à Message.
        /// </summary>
        internal static string MESSAGE_TITLE_Text
        {
            get
            {
                return ResourceManager.GetString("MESSAGE_TITLE_Text", resourceCulture);
            }
        }

        /// <summary>
        ///   Recherche une chaîne localisée semblable à Servo4TopologyPanel.
        /// </summary>
        internal static string MYNAMESPACE
        {
            get
            {
                return ResourceManager.GetString("MYNAMESPACE", resourceCulture);
            }
        }

        /// <summary>
        ///   Recherche une chaîne localisée semblable à ---.
        /// </summary>
        internal static string NoInfoAvailable_Text
        {
            get
            {
                return ResourceManager.GetString("NoInfoAvailable_Text", resourceCulture);
            }
        }

        /// <summary>
        ///   Recherche une chaîne localisée semblable à Open topology.
        /// </summary>
        internal static string OPEN_DIALOG_TITLE_Text
        {
            get
            {
                return ResourceManager.GetString("OPEN_DIALOG_TITLE_Text", resourceCulture);
            }
        }

        /// <summary>
        ///   Recherche une chaîne localisée semblable à The selected topology is not compatible with your DTM. Please select a compatible topology.
        /// </summary>
        internal static string TOPOLOGY_INCOMPATIBILITY_Text
        {
            get
            {
                return ResourceManager.GetString("TOPOLOGY_INCOMPATIBILITY_Text", resourceCulture);
            }
        }

        /// <summary>
        ///   Recherche une chaîne localisée semblable à The selected topology is not a Lexium 32 topology. Please select a valid topology.
        /// </summary>
        internal static string TOPOLOGY_NOT_COMPLAINT_Text
        {
            get
            {
                return ResourceManager.GetString("TOPOLOGY_NOT_COMPLAINT_Text", resourceCulture);
            }
        }
    }
}
