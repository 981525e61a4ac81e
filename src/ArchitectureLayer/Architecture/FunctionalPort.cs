using System.Runtime.CompilerServices;

namespace ArchitectureLayer.Architecture
{
	/// <summary>
	/// Base class defining a port in a architecture element.
	/// </summary>
	public abstract class FunctionalPort : IFunctionalPort
	{
		/// <summary>
		/// Architecture element which owns the port.
		/// </summary>
		protected IArchitectureElement owner;

		/// <summary>
		/// The port type
		/// </summary>
		protected string portType = string.Empty;

		/// <summary>
		/// Identity of the port.
		/// </summary>
		protected string id;

		/// <summary>
		/// Event fired when the port is going to be released
		/// </summary>
		public event IReleasingHandler Releasing
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { releasingClient += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { releasingClient -= value; }
		}
		/// <summary>
		/// Synchronized accessors lock the port instance when releasing handlers are attached or
		/// removed.
		/// </summary>
		private IReleasingHandler releasingClient;

		/// <summary>
		/// Indicate if the port has already been initialized
		/// </summary>
		private bool isInitialized;

		/// <summary>
		/// Event fired when the port is initialized
		/// </summary>
		public event InitializedHandler Initialized
		{
			add
			{
				// A handler attached after Initialize is invoked at once and then also registered,
				// so it runs again on any later Initialize. This check does not hold the lock, so
				// it can race with Initialize.
				if (isInitialized)
				{
					value(this);
				}
				internalInitialized += value;
			}

			remove
			{
				internalInitialized -= value;
			}
		}

		private event InitializedHandler internalInitialized
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { initializedClient += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { initializedClient -= value; }
		}
		private InitializedHandler initializedClient;


		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="portOwner">The owner of the FunctionalPort</param>
		protected FunctionalPort(IArchitectureElement portOwner)
		{
			owner = portOwner;
			isInitialized = false;
		}

		/// <summary>
		/// Gets the port full name
		/// </summary>
		public string PortType
		{
			get
			{
				// Always reports the runtime type name; the portType field is not used here.
				return this.GetType().FullName;
			}
		}

	    /// <summary>
	    /// Initialize the port.
	    /// </summary>
	    public void Initialize()
		{
			isInitialized = true;
			if (initializedClient != null)
			{
				initializedClient(this);
			}
	    }

		/// <summary>
		/// Release the port.
		/// </summary>
		public void Release()
		{
			// Cleared first, so handlers added during release are not invoked immediately. Release
			// handlers still see Owner, which is cleared only at the end.
			isInitialized = false;
			DoRelease();
			if (releasingClient != null)
			{
				releasingClient(this);
			}

			owner = null;
		}

		/// <summary>
		/// Do the release job.
		/// Must be implemented in the derived class.
		/// </summary>
		protected abstract void DoRelease();

		/// <summary>
		/// The owner of the port(Great Architecture Element).
		/// </summary>
		public IArchitectureElement Owner
		{
			get
			{
				return owner;
			}
		}

		/// <summary>
		/// The port Id.
		/// </summary>
		public string Id
		{
			get
			{
				return id;
			}

			set
			{
				id = value;
			}
		}
	}
}
