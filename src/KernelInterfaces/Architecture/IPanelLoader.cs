namespace KernelInterfaces.Architecture
{
	/// <summary>
	/// The loader of the panels that the ActiveX control of the DTM shows.
	/// </summary>
	public interface IPanelLoader
	{
		IScreen RetreiveUseOfScreen(string functionCallBufferXml);

		void SetHelpFilter();

		void RemoveHelpFilter();

		void Release();
	}
}
