/*
 * Contract for a decoder that checks whether it can decode a given file, decodes it to a string
 * and reports its last error.
 */
namespace Tools.Decoders
{
	public interface IPS2FileDecoder
	{
		bool CanDecodePS2File(string filePath, out string deviceType);
		
		string DecodePS2File(string filePath);
		
		string GetLastError();
	}
}
