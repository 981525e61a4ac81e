using System.Threading;
using KernelInterfaces.Architecture;

namespace ArchitectureLayer.Services
{
	/// <summary>
	/// Represents an infinite loop asynchronous service which is executed as any service, the main
	/// difference is that the service will be running in a separated thread.
	/// </summary>
	public abstract class AsynchronousService : Service
	{
		/// <summary>
		/// All four events are manual-reset, so a Set stays signaled until OnFinished or Continue
		/// resets it explicitly.
		/// </summary>
		protected ManualResetEvent stopRequiredEvent;
		/// <summary>
		/// Wraps the pause indicator the be signaled, to specify the service to
		/// pause its task.
		/// </summary>
		protected ManualResetEvent pauseRequiredEvent;
		/// <summary>
		/// Wraps the paused signal which will be signaled when the service put in pause.
		/// indicator, to notify the service that a pause is required.
		/// </summary>
		protected ManualResetEvent pausedEvent;
		/// <summary>
		/// Wraps the continue indicator, which specify that the service have to resume its
		/// task.
		/// </summary>
		protected ManualResetEvent wakeupEvent;

		/// <summary>
		/// Write-only through MessageExecutor; null until an owner assigns it.
		/// </summary>
		protected IMessageExecutor ownerMessageExecutor;

		/// <summary>
		/// Executes actions required before running the service.
		/// </summary>
		/// <param name="arguments">Arguments used for execution.</param>
		/// <returns>true if the service can be run, false otherwise.</returns>
		public abstract bool BeforeRun(params object[] arguments);
		/// <summary>
		/// Executes actions after the service have been ran.
		/// </summary>
		/// <param name="interupted">Indicates if the service have been interupted.</param>
		/// <param name="arguments">Execution arguments.</param>
		/// <returns>Output arguments.</returns>
		public abstract object[] AfterRun(bool interupted, params object[] arguments);
		/// <summary>
		/// Specifies what to execute when the service is ran, the execution is done in
		/// a separated thread, so the concrete asynchronous service implementation can 
		/// be putted in an infinite loop.
		/// </summary>
		/// <param name="arguments">Execution arguments.</param>
		protected abstract void OnRun(params object[] arguments);

		/// <summary>
		/// All events start unsignaled, so a new service is neither stopping, pausing nor paused.
		/// </summary>
		protected AsynchronousService(string serviceId, IServiceOwner serviceOwner)
			: base(serviceId, serviceOwner)
		{
			this.stopRequiredEvent = new ManualResetEvent(false);
			this.pauseRequiredEvent = new ManualResetEvent(false);
			this.pausedEvent = new ManualResetEvent(false);
			this.wakeupEvent = new ManualResetEvent(false);
		}

		/// <summary>
		/// Tests if a stop was required, usually tested into the loop implemented 
		/// in the concrete implementation of the asynchronous service.
		/// </summary>
		/// <returns></returns>
		protected bool StopRequired()
		{
			bool isSignaled;
			// start synchronized part of code
			lock(this)
			{
				// WaitOne with a 1 ms timeout is used as a near non-blocking poll of the
				// manual-reset event; it does not consume the signal.
				isSignaled = this.stopRequiredEvent.WaitOne(1, false);
			} // end synchronized part of code

			return isSignaled;
		} // Method : StopRequired()

		/// <summary>
		/// Tests if a pause was required, usually tested into the loop implemented 
		/// in the concrete implementation of the asynchronous service.
		/// </summary>
		/// <returns></returns>
		protected bool PauseRequired()
		{
			return this.pauseRequiredEvent.WaitOne(1, false);
		} // Method : PauseRequired()

		public IMessageExecutor MessageExecutor
		{
			set { this.ownerMessageExecutor = value; }
		}

		/// <summary>
		/// Allows to execute the service.
		/// </summary>
		/// <param name="arguments">Execution arguments.</param>
		public void Run(params object[] arguments)
		{
			// With ||, OnRun is skipped only when both stop and pause are already requested;
			// either one alone still lets the service run.
			if (!this.StopRequired() || !this.PauseRequired())
			{
				this.isRunning = true;
				this.OnRun(arguments);
			}
		} // Method : Run()

		/// <summary>
		/// Executes some actions when the service execution is finished, executed in the
		/// service thread.
		/// </summary>
		/// <param name="interupted">Indicates if the service have been interupted by a stop.</param>
		/// <param name="arguments">Execution arguments.</param>
		/// <returns>Execution arguments.</returns>
		public object[] OnFinished(bool interupted, params object[] arguments)
		{
			// Resetting every event lets the same instance be started again without a stale stop
			// or pause request.
			this.stopRequiredEvent.Reset();
			this.pauseRequiredEvent.Reset();
			this.pausedEvent.Reset();
			this.wakeupEvent.Reset();
			this.isRunning = false;
			return this.AfterRun(interupted, arguments);
		} // Method : OnFinished()

		/// <summary>
		/// Stops the service.
		/// </summary>
		public void Stop()
		{
			// Locks on pauseRequiredEvent so Stop, Pause and Continue are serialized against each
			// other.
			lock(this.pauseRequiredEvent)
			{
				this.stopRequiredEvent.Set(); // set stop required
				// Setting wakeup frees a loop blocked in a pause so it can see the stop request.
				this.wakeupEvent.Set();
				this.isRunning = false;
			}
			// The 1 ms sleep yields so the service thread can observe the stop.
			Thread.Sleep(1);
		} // Method : Stop()

		/// <summary>
		/// Causes the service to stay in pause.
		/// </summary>
		public void Pause()
		{
			// Pause blocks inside the lock until the service sets pausedEvent or is no longer
			// running; meanwhile Stop and Continue wait on the same lock.
			lock(this.pauseRequiredEvent)
			{
				// switch pause off
				this.wakeupEvent.Reset();
				// switch pause on
				this.pauseRequiredEvent.Set();
				// waits until the service is paused or its loop has finished
				while (!this.pausedEvent.WaitOne(1, false) && this.isRunning)
				{
				}
				this.isRunning = false;
			}
			Thread.Sleep(1);
		} // Method : Pause()

		/// <summary>
		/// Causes the service to return to its task.
		/// </summary>
		public void Continue()
		{
			lock (this.pauseRequiredEvent)
			{
				// pausedEvent is reset here so the next Pause waits for a fresh acknowledgement
				// instead of returning at once.
				this.isRunning = true;
				// switch pause on
				this.pauseRequiredEvent.Reset();
				// switch pause
				this.pausedEvent.Reset();
				this.wakeupEvent.Set();
			}
		} // Method : Continue()
	}
}
