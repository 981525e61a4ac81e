using KernelInterfaces.Architecture;

namespace ArchitectureLayer.Services
{
	/// <summary>
	/// Core of all the services template, manages basic stuff which must be included in all other services.
	/// </summary>
	public abstract class Service
	{
		/// <summary>
		/// Service ID.
		/// </summary>
		protected string id;

		/// <summary>
		/// Set true only by Run and Continue, and cleared by Stop, Pause and OnFinished; it says
		/// whether the loop was asked to work, not whether the thread is alive.
		/// </summary>
		protected bool isRunning;
		/// <summary>
		/// Owner of the service.
		/// </summary>
		protected IServiceOwner owner;

		protected ArchitectureLayer.Architecture.IKernel kernel;

		/// <summary>
		/// Always true as shown: nothing in this class assigns it after construction.
		/// </summary>
		protected bool checkAuthorization = true;

		/// <summary>
		/// The service starts not running; Run sets the flag once it enters OnRun.
		/// </summary>
		protected Service(string serviceId, IServiceOwner serviceOwner)
		{
			id = serviceId;
			owner = serviceOwner;
			isRunning = false;
		}

		/// <summary>
		/// Service ID.
		/// </summary>
		public string Id
		{
			get { return id; }
			set{id = value;}
		}

		public bool IsRunning
		{
			get { return isRunning; }
		}

		/// <summary>
		/// Owner of the service.
		/// </summary>
		public IServiceOwner Owner
		{
			get { return owner; }
		}

		/// <summary>
		/// Write-only: the kernel is injected after construction, so it is null until a caller sets
		/// it.
		/// </summary>
		public ArchitectureLayer.Architecture.IKernel Kernel
		{
			set { this.kernel = value; }
		}
		/// <summary>
		/// Indicates if the service has to check the service authorizations.
		/// </summary>
		public bool CheckAuthorization
		{
			get { return checkAuthorization; }
		}
	}
}
