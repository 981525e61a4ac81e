namespace DeviceView.ControlPanel.Common
{
    /// <summary>
    /// Paths use the form MDL#module|CFG#config|PRM#parameter|ATB#attribute, separated by '|', and
    /// are resolved against the extra-data parameter model.
    /// </summary>
    internal class Constants
    {
        /// <summary>
        /// Attribute name that carries a panel's identifier.
        /// </summary>
        public const string PANELID_ATTRIBUTE = "panelId";

        /// <summary>
        /// Identifiers of the background command service and its loop manager; both are referenced
        /// by these exact strings.
        /// </summary>
        public const string BACKGROUND_SERVICE_ID = "CommandBackgroundService";
        public const string BACKGROUND_SERVICE_LOOP_ID = "CommandBackGroundManager";


        /// <summary>
        /// Configuration node that lists the command panel zones.
        /// </summary>
        public const string CONF_ZONES_PATH = "MDL#ExtraDataPM|CFG#CommandPanelZones";

        #region Paths
        /// <summary>
        /// Synchronized parameter
        /// </summary>
        public const string SYNCHRONIZED_PARAM_PATH = "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#Synchronized|ATB#value";

        /// <summary>
        /// Configuration des donnes du panel ATV de description ainsi que des etats d'initialisation
        /// </summary>
        public const string ATV_COMMAND_STATES_CONF = "MDL#Environment|CFG#ATVCommandState";

        #region Common
        /// <summary>
        /// Acces a la flag Allowed pour la commande & connexion & deconnexion
        /// </summary>
        public const string STATE_ACTIVE_COMMAND_ALLOWED = "MDL#Environment|CFG#ATVCommandState|PRM#State_ActiveCommandAllowed|ATB#command.state";
        #endregion

        #region Connection Command
            /// <summary>
        /// Fonction de connection au drives
        /// </summary>
        public const string COMMAND_CONNECT = "MDL#Environment|CFG#ATVCommandState|PRM#Command_Connect|ATB#command.state";

        /// <summary>
        /// Fonction de déconnection du drives
        /// </summary>
        public const string COMMAND_DISCONNECT = "MDL#Environment|CFG#ATVCommandState|PRM#Command_Disconnect|ATB#command.state";

        /// <summary>
        /// Acces a l'etat de la connexion
        /// </summary>
        public const string STATE_IS_CONNECTED = "MDL#Environment|CFG#ATVCommandState|PRM#State_IsConnected|ATB#command.state";
        #endregion

        #region Run Command
        /// <summary>
        /// Fonction de Run
        /// </summary>
        public const string COMMAND_RUN = "MDL#Environment|CFG#ATVCommandState|PRM#Command_Run|ATB#command.state";

        /// <summary>
        /// Acces a l'etat la flag Allowed pour la commande RUN
        /// </summary>
        public const string STATE_RUN_ALLOOWED = "MDL#Environment|CFG#ATVCommandState|PRM#State_RunAllowed|ATB#command.state";

        /// <summary>
        /// Acces a l'etat de la flag run pour command ATV
        /// </summary>
        public const string STATE_RUN_COMMAND_ENABLED = "MDL#Environment|CFG#ATVCommandState|PRM#State_RunCommandEnabled|ATB#command.state";
        #endregion

        #region Stop Command
        /// <summary>
        /// Acces au TOP de la commande d'arret du drives
        /// </summary>
        public const string COMMAND_STOP = "MDL#Environment|CFG#ATVCommandState|PRM#Command_Stop|ATB#command.state";

        /// <summary>
        /// Acces a l'etat Running
        /// </summary>
        public const string STATE_RUNNING = "MDL#Environment|CFG#ATVCommandState|PRM#State_Running|ATB#command.state";
        #endregion

        #region Forward/Reverse Command
        /// <summary>
        /// TOP command pour le forward
        /// </summary>
        public const string COMMAND_FORWARD = "MDL#Environment|CFG#ATVCommandState|PRM#Command_Forward|ATB#command.state";

        /// <summary>
        /// Acces a l'etat de la flag allowed pour la commande forward
        /// </summary>
        public const string STATE_FORWARD_ALLOWED = "MDL#Environment|CFG#ATVCommandState|PRM#State_ForwardAllowed|ATB#command.state";

        /// <summary>
        /// TOP command pour le reverse
        /// </summary>
        public const string COMMAND_REVERSE = "MDL#Environment|CFG#ATVCommandState|PRM#Command_Reverse|ATB#command.state";

        /// <summary>
        /// Acces a l'etat du Forward
        /// </summary>
        public const string STATE_FORWARD_STATE = "MDL#Environment|CFG#ATVCommandState|PRM#State_ForwardState|ATB#command.state";
        #endregion

        #region Value command
        /// <summary>
        /// Value command acces
        /// </summary>
        public const string COMMAND_VALUE = "MDL#Environment|CFG#ATVCommandState|PRM#Command_Value|ATB#command.value";

        /// <summary>
        /// Acces a la flag allowed pour la commande 
        /// </summary>
        public const string STATE_VALUE_ALLOWED = "MDL#Environment|CFG#ATVCommandState|PRM#State_ValueAllowed|ATB#command.state";
        #endregion

        #region Reset command 
        /// <summary>
        /// Acces a la top de la command Reset
        /// </summary>
        public const string COMMAND_RESET = "MDL#Environment|CFG#ATVCommandState|PRM#Command_Reset|ATB#command.state";

        /// <summary>
        /// Acces a la flag Allowed pour la commande de Reset
        /// </summary>
        public const string STATE_RESET_ALLOWED = "MDL#Environment|CFG#ATVCommandState|PRM#State_ResetAllowed|ATB#command.state";
        #endregion

        /// <summary>
        /// Acces a l'etat d'activation du forcage local
        /// </summary>
        public const string STATE_LOCAL_FORCING_ACTIVE = "MDL#Environment|CFG#ATVCommandState|PRM#State_LocalForcingActive|ATB#command.state";

        /// <summary>
        /// Acces a l'etat d'activation du local stop
        /// </summary>
        public const string STATE_LOCAL_STOPPED_ACTIVE = "MDL#Environment|CFG#ATVCommandState|PRM#State_LocalStopActive|ATB#command.state";

        /// <summary>
        /// Acces a la valeur minimum du control 
        /// </summary>
        public const string STATE_MIN_VALUE = "MDL#Environment|CFG#ATVCommandState|PRM#State_MinValue|ATB#command.value";

        /// <summary>
        /// Acces a la value du label de la value min
        /// </summary>
        public const string STATE_MIN_VALUE_LABEL = "MDL#Environment|CFG#ATVCommandState|PRM#State_MinValueLabel|ATB#command.label";

        /// <summary>
        /// Acces a la valeur maximum du control 
        /// </summary>
        public const string STATE_MAX_VALUE = "MDL#Environment|CFG#ATVCommandState|PRM#State_MaxValue|ATB#command.value";

        /// <summary>
        /// Acces a la value du label de la value max
        /// </summary>
        public const string STATE_MAX_VALUE_LABEL = "MDL#Environment|CFG#ATVCommandState|PRM#State_MaxValueLabel|ATB#command.label";

        /// <summary>
        /// Acces a la valeur courant du control 
        /// </summary>
        public const string STATE_VALUE_LABEL = "MDL#Environment|CFG#ATVCommandState|PRM#State_ValueLabel|ATB#command.label";


        /// <summary>
        /// Acces au fault courant
        /// </summary>
        public const string STATE_CURRENT_FAULT = "MDL#Environment|CFG#ATVCommandState|PRM#State_CurrentFaultLabel|ATB#command.label";

        /// <summary>
        /// Acces au status courant
        /// </summary>
        public const string STATE_CURRENT_STATUS = "MDL#Environment|CFG#ATVCommandState|PRM#State_CurrentStatusLabel|ATB#command.label";

        /// <summary>
        /// Acces au fault en cours
        /// </summary>
        public const string STATE_MAIN_FAULT = "MDL#Environment|CFG#ATVCommandState|PRM#State_FaultLabel|ATB#command.label";

        /// <summary>
        /// Acces au status en cours
        /// </summary>
        public const string STATE_MAIN_STATUS = "MDL#Environment|CFG#ATVCommandState|PRM#State_StatusLabel|ATB#command.label";

        /// <summary>
        /// Unlike the other state paths, this one lives under CFG#States|CFG#DeviceStates and reads
        /// ATB#value, not ATB#command.state.
        /// </summary>
        public const string STATE_IN_FAULT = "MDL#Environment|CFG#States|CFG#DeviceStates|PRM#InFault|ATB#value";

        #endregion

    }
}
