using System;
using ArchitectureLayer.Architecture;

namespace ArchitectureLayer.Informations
{
	/// <summary>
	/// Base class defining informations available for other architectures.
	/// Informations are saved with their great architecture elements.
	/// </summary>
	public abstract class Information
	{
		/// <summary>
		/// Informations full id : Family-Id#Id
		/// </summary>
		protected string fullId;

		/// <summary>
		/// Informations id.
		/// </summary>
		protected string id;

		/// <summary>
		/// The information owner.
		/// </summary>
		private readonly IArchitectureElement owner;

		/// <summary>
		/// The information visibility. 
		/// </summary>
		protected InformationVisibility visibility;

		/// <summary>
		/// This event should be fired whenether the Value of the Information changes
		/// </summary>
		public InformationChangedEventHandler InformationChangedEvent;

		/// <summary>
		/// Informations full id : Family#Id
		/// </summary>
		public string FullId
		{
			get { return fullId; }
		}

		/// <summary>
		/// Informations id.
		/// </summary>
		public string Id
		{
			get { return id; }
		}

		/// <summary>
		/// The information owner.
		/// </summary>
		public IArchitectureElement Owner
		{
			get { return owner; }
		}

		/// <summary>
		/// The information visibility.
		/// </summary>
		public InformationVisibility Visibility
		{
			get { return visibility; }
		}

		private string value;
		/// <summary>
		/// Information value.
		/// </summary>
		public string Value
		{
			get { return value; }
		}
		
		/// <summary>
		/// Default constructor for architecture elements type.
		/// </summary>
		/// <param name="informationId">Informations id.</param>
		/// <param name="informationOwner">Informations owner : The architecture element which owns these information.</param>
		/// <param name="informationVisibility">Informations visibility</param>
		protected Information(string informationId, IArchitectureElement informationOwner, InformationVisibility informationVisibility)
		{
			id = informationId;
			owner = informationOwner;
			visibility = informationVisibility;
			value = String.Empty;
			// The owner must not be null. For example, owner FullId "Fam-A" and id "X" give
			// "Fam-A#X".
			fullId = owner.FullId + "#" + id;
		}

		/// <summary>
		/// (for serv classes only) Information provider constructor.
		/// </summary>
		/// <param name="informationId">Information id.</param>
		/// <param name="fullInformationId">Information full id : Color  + IcEmergency</param>
		/// <param name="informationVisibility">Information visibility : Public.</param>
		/// <param name="informationValue">Information value : Blue.</param>
		protected Information(string informationId, string fullInformationId, InformationVisibility informationVisibility, string informationValue)
		{
			// This constructor leaves owner null, so Owner returns null for copies such as
			// BackupInformation.
			id = informationId;
			fullId = fullInformationId;
			visibility = informationVisibility;
			value = informationValue;
		}

		/// <summary>
		/// Notifies Observers that Value has changed
		/// </summary>
		protected void NotifyInformationChanged(string newValue)
		{
			// Fires only on a real change; setting the same value again raises no event. A null
			// newValue counts as a change, but after it the next call throws, because Value is
			// null.
			if (!Value.Equals(newValue))
			{
				value = newValue;
				if (InformationChangedEvent != null)
					InformationChangedEvent(Id, Value);
			}
		}
	}
}
