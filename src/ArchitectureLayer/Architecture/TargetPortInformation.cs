using System;
using ArchitectureLayer.Architecture.Attributes;

namespace ArchitectureLayer.Architecture
{
	/// <summary>
	/// Represents a target port connected to a functional port.
	/// </summary>
	internal class TargetPortInformation
	{
		#region fields

		/// <summary>
		/// Id of the metacomponent having consumed the functional port.
		/// </summary>
		private readonly string ownerId;
		/// <summary>
		/// Id of the consumed port of "owner".
		/// </summary>
		private readonly string consumedPortId;
		/// <summary>
		/// Type of the port "consumedPortId" of "owner".
		/// </summary>
		private readonly Type consumedPortType;

		#endregion

		#region constructors

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="ownerArchitectureElementId">Id of the architecture element consuming the port</param>
		/// <param name="ownerConsumedPortId">Id of the consumed port inside the architecture element that uses it</param>
		/// <param name="ownerConsumedPortType">Type of the consumed port</param>
		/// <returns>Nothing.</returns>
		public TargetPortInformation(string ownerArchitectureElementId, string ownerConsumedPortId, Type ownerConsumedPortType)
		{
			// All three values are fixed at construction and exposed read-only.
			this.ownerId = ownerArchitectureElementId;
			this.consumedPortId = ownerConsumedPortId;
			this.consumedPortType = ownerConsumedPortType;
		}

		#endregion

		#region accessors

		/// <summary>
		/// Accessor to "owner".
		/// </summary>
		public string OwnerId
		{
			get
			{
				return this.ownerId;
			}
		}

		/// <summary>
		/// Accessor to "consumedPortId".
		/// </summary>
		public string ConsumedPortId
		{
			get
			{
				return this.consumedPortId;
			}
		}

		/// <summary>
		/// Accessor to "consumedPortType".
		/// </summary>
		public Type ConsumedPortType
		{
			get
			{
				return this.consumedPortType;
			}
		}

		#endregion
	}
}
