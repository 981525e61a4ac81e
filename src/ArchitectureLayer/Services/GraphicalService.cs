using System.Drawing;
using System.Windows.Forms;
using ArchitectureLayer.HMI;

namespace ArchitectureLayer.Services
{
	/// <summary>
	/// Base class defining services available for users in screens and panels.
	/// Associated services are saved with their great architecture elements.
	/// </summary>
	public abstract class GraphicalService : Service
	{
		private IDomainScreen screen;

		/// <summary>
		///  Constructor for used by archiving.
		/// </summary>
		/// <param name="serviceId">Service Id.</param>
		/// <param name="serviceOwner">Service owner : The architecture element which owns the service.</param>
		protected GraphicalService(string serviceId, IServiceOwner serviceOwner)
			: base(serviceId, serviceOwner)
		{
		}

		/// <summary>
		/// Creates an instance of the structure
		/// </summary>
		/// <returns>Success of the creation</returns>
		public virtual bool CreateScreen()
		{
			// Both overloads delegate to the derived class. The screen field is only ever cleared
			// here, never assigned.
			return InstanciateNewScreen();
		}

		/// <summary>
		/// Creates an instance of the structure
		/// </summary>
		/// <param name="controlSize">The default size of structure not yet placed</param>
		/// <returns>Success of the creation</returns>
		public virtual bool CreateScreen(out Size controlSize)
		{
			return InstanciateNewScreen(out controlSize);
		}

		/// <summary>
		/// Instanciate the screen.
		/// </summary>
		protected abstract bool InstanciateNewScreen();
		/// <summary>
		/// Instanciate the screen.
		/// </summary>
		protected abstract bool InstanciateNewScreen(out Size controlSize);

		/// <summary>
		/// Be invoked when a screen is released
		/// </summary>
		/// <param name="releasedScreen">The released screen</param>
		public void ScreenReleased(IDomainScreen releasedScreen)
		{
			// Cleared only if the released screen is the one held; other screens are ignored.
			if (screen == releasedScreen)
				screen = null;
		}

		/// <summary>
		/// <see cref="IDomainService.UnloadAllScreens"/>
		/// </summary>
		public virtual void UnloadAllScreens()
		{
			screen = null;
		}
		
		/// <summary>
		/// Sets the panel where the service screen is shown
		/// </summary>
		/// <param name="panel">The panel where the instance should be created</param>
		public virtual void SetPanel(Control panel)
		{
			
		}
	}
}
