/*
 * Wraps a CAN node ID as connection parameters whose equality and hash depend on that ID alone.
 */
namespace RENLAVO.CANProt
{
	using RENLAVO.ProtMgr.Communication;

	internal class CANConnectionParams : ConnectionParams
	{
		private byte nodeID;

		public CANConnectionParams(byte nodeID)
		{
			this.nodeID = nodeID;
		}

		#region Equals and GetHashCode
		public override bool Equals(object obj)
		{
			CANConnectionParams param = obj as CANConnectionParams;
			// Null or any other type gives false; subclasses also compare by node ID only.
			return (param != null && param.nodeID == this.nodeID);
		}

		public override int GetHashCode()
		{
			return this.nodeID.GetHashCode();
		}
		#endregion
	}
}
