namespace ParametersManager.Descriptors.DataTypes
{
	/// <summary>Usine qui instancie un type de donnée déterminé statiquement.</summary>
	internal class StaticDataTypeFactory : DataTypeFactory
	{
		private readonly IDataType typeInstance;

		#region constructor
		/// <summary>Construit une instance de cette classe</summary>
		public StaticDataTypeFactory(IDataType staticInstance)
			: base(staticInstance.Id)
		{
			// The base takes its id from the instance, so staticInstance must not be null.
			lock (this)
			{
				this.typeInstance = staticInstance;
			}
		}
		#endregion

		/// <summary>Instancie un type de données pour un identifiant de type donné.</summary>
		/// <param name="dataTypeId">Identifiant de type de donnée.</param>
		/// <returns> Instance du type de donnée.</returns>
		public override IDataType InstantiateDataType(string dataTypeId)
		{
            IDataType dataTypeInstance;
			lock (this)
			{
				// The same instance is returned on every call whatever dataTypeId is passed, so
				// all callers share it.
				dataTypeInstance = this.typeInstance;
			}
			return dataTypeInstance;
		}
	}
}
