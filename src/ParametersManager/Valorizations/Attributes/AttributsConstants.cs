namespace ParametersManager.Valorizations.Attributes
{
    /// <summary>
    /// ConstApp commun pour les attributs et types de donnée.
    /// </summary>
    public class AttributsConstants
    {
        /// <summary>
        /// Caractère utilisé pour autoriser une valeur.
        /// </summary>
        public const char RANGE_ALLOWED = '+';

        /// <summary>
        /// Caractère utilisé pour interdire une valeur.
        /// </summary>
        public const char RANGE_FORBIDDEN = '-';

        /// <summary>
        /// Caractère délineant le début d'une range de valeur.
        /// </summary>
        public const char RANGE_RANGEVALUES_START = '[';

        /// <summary>
        /// Caractère délineant la fin d'une range de valeur.
        /// </summary>
        public const char RANGE_RANGEVALUES_END = ']';

        /// <summary>
        /// Caractère délineant le début d'un ensemble de valeur.
        /// </summary>
        public const char RANGE_SETVALUES_START = '{';

        /// <summary>
        /// Caractère délineant la fin d'un ensemble de valeur.
        /// </summary>
        public const char RANGE_SETVALUES_END = '}';

        /// <summary>
        /// Identifiant d'une descriptor externe pour les attribut techniques du Services.
        /// </summary>
        public const string PARAMETERS_MANAGER_SERVICES_ID = "ParametersManagerServices";

        /// <summary>
        /// Caractères de séparation des valeurs dans une liste de valeurs.
        /// </summary>
        public static char[] rangeValueSep = new char[] { ';' };

        /// <summary>
        /// Caractères de séparation des valeurs dans une collection de valeurs.
        /// </summary>
        public static char[] setValueSep = new char[] { '§' };

    }
}
