namespace RENLAVO.DefaultServicesModbus.Common
{
	/// <summary>
	/// Modbus transfer configuration: block size and endianness.
	/// </summary>
	public class TransferConfig
	{
		/// <summary>
		/// Register block size in bytes and word order; callers use 2 and false when none was read.
		/// </summary>
		public ushort blockSize;
		public bool littleEndian;
		
		public TransferConfig()
		{
		}
	}
}
