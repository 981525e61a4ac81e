using System;

namespace ParametersManager.Architecture
{
    #region Classe NbPmBrick

    /// <summary>
    /// Holds a public mutable count with no default other than 0; code that assigns it sets the
    /// value every reader sees.
    /// </summary>
    public static class NbPmBrick
    {
        /// <summary>
        /// Nombre de composants de l'architecture ParametersManager
        /// </summary>
        public static Int32 NUMBER_OF_PM_BRICKS;

        /// <summary>
        /// Constructeur statique
        /// </summary>
        static NbPmBrick()
        {
        }
    }

    #endregion
}
