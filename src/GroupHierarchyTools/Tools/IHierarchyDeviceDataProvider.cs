namespace GroupHierarchyTools.Tools
{
	/// <summary>
	/// Supplies label values and change notifications for one device; it holds state and must be
	/// released with the device client it wraps.
	/// </summary>
	public interface IHierarchyDeviceDataProvider
	{
		#region public management methods

		/// <summary>
		/// Subscriptions are keyed by labelId, so unsubscribing needs the same labelId and delegate
		/// that were passed here.
		/// </summary>
		void SubscribeToLabelValueChanged(string labelId, HierarchyLabelValueChangedDelegate labelValueChangedDelegate);
		void UnSubscribeToLabelValueChanged(string labelId, HierarchyLabelValueChangedDelegate labelValueChangedDelegate);
		#endregion
		#region device properties

		/// <summary>
		/// Identifies the device whose labels this provider serves.
		/// </summary>
		string DeviceId
		{
			get;
		}
		#endregion

		#region data access directly through device client API
		// this device data provider should be considered statefull !
		// as we planned to wrap a device client api, we need to be coherent with life time of the device client 
		// => this data provider have to be released when the device client API is released
		/// <summary>
		/// Reads the value of a device label.
		/// </summary>
		/// <param name="labelId">the labelId of the label to read</param>
		/// <returns>the value of requested device label</returns>
		string GetLabel(string labelId);
		#endregion



		#region management of data provider
		// this device data provider should be considered statefull !
		// as we planned to wrap a device client api, we need to be coherent with life time of the device client 
		// => this data provider have to be released when the device client API is released
		void Release();
		#endregion
	}
}
