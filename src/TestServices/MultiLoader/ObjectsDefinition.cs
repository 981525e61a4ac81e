/*
 * Declares two plain value types that hold only public string fields, one of them with a validity
 * flag, and no behaviour.
 */
namespace TestServices.MultiLoader
{
	internal struct CompatibilityData
	{
		public string versionMajor;
		public string versionMinor;
		public string progNumber;
		public string fwVersion;
		public string oldFwVersion;
		public string powerAmp;
	}
	
	internal struct ConfigurationFileParameterStructureInHex
	{
		public bool ParameterInfoValid;
		public string ParameterAddress;
		public string ParameterDataType;
		public string ParameterValue;
	}
}
