using System;
using System.Threading;
using ArchitectureLayer;

namespace ArchitectureLayer.Services
{
	public abstract class AsynchronousServiceLoop : AsynchronousService
	{
		/// <summary>
		/// Time to wait in ms between each loop.
		/// </summary>
		private int waitTime;

		/// <summary>
		/// Code executed at each step of the loop when no pause is required.
		/// </summary>
		protected abstract void DoOneStep();

		/// <summary>
		/// Constructor of an asynchronous service with a bidirectional wake up and pause synchronisation.
		/// The service use a ManualResetEvent and AutoResetEvent:
		///		- The service pause itself with an autoresetevetn. The owner awake it with the same autoresetevent. 
		///		- The owner pause the service with a manualresetevent. The service awake it with the same manualresetevent.
		/// This two events create a round trip pause/wakeup between this service and the owner.
		/// </summary>
		/// <param name="serviceId">Id of the service.</param>
		/// <param name="serviceOwner">Owner of this service.</param>
		public AsynchronousServiceLoop(string serviceId, IServiceOwner serviceOwner) : base (serviceId, serviceOwner)
		{
            // The default pause between steps is 100 ms until ChangeWaitTime is called.
            this.waitTime = 100;
		}

        /// <summary>
        /// Code executed at the start of the service.
        /// </summary>
		protected sealed override void OnRun(params Object[] arguments)
		{
			//Loop states
			Boolean mustStop = false;

			//The loop ends when "stopRequired" is ManualResetEvent signaled.
			while (!mustStop)
			{
				//Pause service in a exchange of events loop all the period of pause is required by the service owner.
				if (this.PauseRequired())
				{
					//Signal the pause to the owner and wait to be woken up.
					pausedEvent.Set();
					// Blocks until the owner signals wakeupEvent. The stop check below still runs
					// after waking.
					wakeupEvent.WaitOne();
				}
				else
				{
					DoOneStep();
				}
				//Lock "stopRequired" ManualResetEvent.
				lock (stopRequiredEvent)
				{
					// Waits up to waitTime and returns true as soon as a stop is signalled. The
					// lock is shared with ChangeWaitTime, so a new wait time applies from the next
					// iteration.
					mustStop = this.stopRequiredEvent.WaitOne(this.waitTime,false);
				}
			}
		}

		/// <summary>
		/// Changes the time to wait between each step in a synchronized manner.
		/// </summary>
		/// <returns>Nothing.</returns>
		public void ChangeWaitTime(int timeBetweenSteps)
		{
            lock (this.stopRequiredEvent)
			{
				this.waitTime = timeBetweenSteps;
			}
		}

		/// <summary>
		/// Accessor to "waitTime".
		/// </summary>
		public int WaitTime
		{
			get
			{
				return this.waitTime;
			}
		}
	}
}
