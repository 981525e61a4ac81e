namespace Servo4.ApplicativeFunctions.ReleaseHoldingBrake
{
    /// <summary>
    /// Enumération représentant les différentes états d'un frein de maintien.
    /// </summary>
   public enum BrakeStates
    {
       /// <summary>
        /// Le frein est serré.
       /// </summary>
       Applied,

       /// <summary>
        /// Le frein est desserré. 
       /// </summary>
       Released,

       /// <summary>
       /// Etat non défini.
       /// </summary>
       Undefined
    }
}
