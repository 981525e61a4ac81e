
using ArchitectureLayer.Architecture;

namespace DeviceView.CommandPanel.Commands.Generic.Component
{
    ////////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// implémentation du pattern de composant portant une valeur.
    /// </summary>
    public abstract class ValueDataComponentBase<DataType> : DataComponentBase<DataType>
    {
		public ValueDataComponentBase(IKernel kernel) : base(kernel)
		{}
		
		/// <summary>
        /// Copie la valeur du component dans la valeur de retour.
        /// </summary>
        /// <param name="value">valeur du composant à copier.</param>
        /// <returns>Valeur copiée.</returns>
        protected override DataType ExternalCopyValue(DataType value)
        {
            // The value is returned as is: a value type like bool is already a copy, so no deep
            // copy is made for callers.
            return value;
        }
        /// <summary>
        /// Copie la valeur du component dans la valeur interne.
        /// </summary>
        /// <param name="value">valeur du composant à copier.</param>
        /// <param name="internalValue">valeur interne.</param>
        /// <returns>Valeur copiée.</returns>
        protected override DataType InternalCopyValue(DataType value, DataType internalValue)
        {
			// The incoming value replaces the internal one outright; internalValue is ignored
			// because a value-type copy needs no existing storage.
			return value;
        }
    }
}
