using System;
using System.Threading;
using System.Globalization;
using KernelInterfaces.Architecture;
using ArchitectureLayer.Architecture;

namespace ArchitectureLayer.Services
{
	/// <summary>
	/// Encapsulates the service and the thread on which it executes. This class is actually only used
	/// by the asynchronous service runner.
	/// </summary>
	internal class AsynchronousServiceThread
	{
		/// <summary>
		/// Specifies the delay in milliseconds, when a stop request is asked, after which the service is
		/// stopped by throwing a thread abortion exception (explicit stop).
		/// </summary>
		private const int TIMEOUT_BEFORE_CANCEL = 20000;

		/// <summary>
		/// Component_Kernel.
		/// </summary>
		private readonly IAsynchronousServiceLauncher launcher;
		/// <summary>
		/// Service managed inside the thread.
		/// </summary>
		private readonly AsynchronousService service;
		/// <summary>
		/// Interface which allows to be previously by the end of the thread execution.
		/// </summary>
		private readonly IThreadListener threadListener;
		/// <summary>
		/// Thread wrapped, on which the wrapped service will execute.
		/// </summary>
		private Thread serviceThread;
		/// <summary>
		/// Reference to the dynamic message transmitter.
		/// </summary>
		private readonly ArchitectureLayer.Architecture.IKernel kernel;
		/// <summary>
		/// Indicates wether the service has been interupted by a sig kill or not.
		/// </summary>
		private volatile bool interrupted;
		/// <summary>
		/// Arguments used for service execution.
		/// </summary>
		private object[] arguments;
		/// <summary>
		/// Wraps the finish indicator, which is activated when the service finished.
		/// </summary>
		private readonly EventWaitHandle finished;

		/// <summary>
		/// Indicates that the service has been stopped.
		/// </summary>
		private bool serviceFinished;
		/// <summary>
		/// Indicates that the service have been put in pause.
		/// </summary>
		private bool servicePaused;
		/// <summary>
		/// Delegate which is used to execute the pause asynchronously.
		/// </summary>
		/// <param name="evtPaused">Event signaled when the service is paused.</param>
		private delegate void AsyncPauseCaller(ManualResetEvent evtPaused);
		/// <summary>
		/// Delegate which is used to execute the stop asynchronously.
		/// </summary>
		/// <param name="evtStopped">Event signaled when the service is stopped.</param>
		private delegate void AsyncStopCaller(ManualResetEvent evtStopped);
		/// <summary>
		/// Delegate which is used to execute the continue operation on service.
		/// </summary>
		/// <param name="evtContinue">Event signaled when the service continues.</param>
		private delegate void AsyncContinueCaller(ManualResetEvent evtContinue);

		public bool Paused
		{
			get { return this.servicePaused; }
		} // Attribute : Paused

		/// <summary>
		/// The thread is created only in Start, so Stop and Pause do nothing until Start has
		/// succeeded.
		/// </summary>
		public AsynchronousServiceThread(
			IAsynchronousServiceLauncher serviceLauncher,
			AsynchronousService serviceToRun,
			IThreadListener serviceThreadListener,
			ArchitectureLayer.Architecture.IKernel kernel)
		{
			this.launcher = serviceLauncher;
			this.service = serviceToRun;
			this.threadListener = serviceThreadListener;
			this.kernel = kernel;
			this.serviceFinished = false;
			this.finished = new ManualResetEvent(false);
		}

		public string ServiceId
		{
			get
			{
				string id = string.Empty;

				if (this.service != null)
				{
					id = this.service.Id;
				}

				return id;
			}
		} // Attribute : ServiceId

		/// <summary>
		/// Called when the service is effectivelly finished.
		/// </summary>
		private void Finished(bool isAbort)
		{
			object[] additionalArguments;
			// start synchronized part of code
			lock(this)
			{
				// The finished event is set before OnFinished and the listener callbacks, so Stop
				// can return while those are still running.
				this.finished.Set();
				// indicates that the service is finished
				this.serviceFinished = true;
			} // end synchronized part of code

			// OnFinished resets the service events and calls AfterRun on the service thread, or on
			// the thread that called Stop if that is the service thread.
			additionalArguments = this.service.OnFinished(this.interrupted, this.arguments);
			this.threadListener.NotifyAsynchronousServiceExecutionFinished(
				this.service.Id, this.service.Owner);
			this.launcher.NotifyAsynchronousServiceExecutionFinished(
				this.service.Id, this.service.Owner, additionalArguments);
		} // Method : Finished()

		/// <summary>
		/// Executes the service in a new thread.
		/// </summary>
		private void StartInNewThread()
		{
			try
			{
				this.service.Run(this.arguments);
			}
			catch(ThreadInterruptedException)
			{ // If the thread was interrupted it means that it was in a wait() with a timeout,
				// that this timeout has expired, and that it has returned false due to that. It
				// means that an ordinary stop has been received
				this.interrupted = true;
			}
			catch(ThreadAbortException)
			{ // If the thread has been aborted, the thread has received a signal to be terminated.
				// It signifies that it has not be interrupted and that it has to be terminated after
				// its execution. Generaly ABORT != INTERRUPT.
				this.interrupted = true;
				// On abort, Finished runs here and then ResetAbort cancels the abort so the thread
				// ends normally; interrupted stays true, so the finally block does not call
				// Finished again.
				this.Finished(true);
				Thread.ResetAbort(); // Canceled the abortion, as the service will be terminated normally
			}
			catch(Exception ex)
			{
				// Any other exception also sets interrupted and Finished is called here; the built
				// message is discarded.
				this.interrupted = true;
				this.GetExceptionMessage(ex);
				this.Finished(true);
			}
			finally
			{ // if the thread has been interrupted, the finished method will not be called.
				if (!this.interrupted && !this.serviceFinished)
				{ // Called if the service have successfully finished its task
					this.Finished(false);
				}
			}
		} // Method : StartInNewThread()

		private string GetExceptionMessage(Exception exception)
		{
			string exceptionMessage = string.Empty;

			if (exception != null)
			{
				if (exception.InnerException != null)
				{
					exceptionMessage += GetExceptionMessage(exception.InnerException);
				}
				exceptionMessage += System.Environment.NewLine +
					exception.Message
					+ System.Environment.NewLine
					+ exception.StackTrace;
			}

			return exceptionMessage;
		}

		/// <summary>
		/// Launch the asynchronous service execution.
		/// </summary>
		/// <param name="serviceArguments"></param>
		/// <returns>true if the service can be ran, false otherwise.</returns>
		public bool Start(CultureInfo cultureInfo, params object[] serviceArguments)
		{
			this.arguments = serviceArguments;
			
			// BeforeRun runs on the caller's thread; if it returns false, no thread is created.
			bool result = this.service.BeforeRun(this.arguments);

			if (result)
			{
				this.serviceThread =
					new Thread(new ThreadStart(this.StartInNewThread));
				this.serviceThread.Name = this.service.Id;
				// As a background thread it does not keep the process alive on shutdown.
				this.serviceThread.Priority = ThreadPriority.Lowest;
				this.serviceThread.IsBackground = true;
				// This must run after the thread is assigned, because ChangeUICulture does nothing
				// while serviceThread is null.
				this.ChangeUICulture(cultureInfo);
				this.serviceThread.Start();
			}

			return result;
		} // Method : Start()

		/// <summary>
		///  Stop the asynchronous service execution.
		/// </summary>
		/// <exception cref="Exception">
		/// If the service was not finished in the excepted timeout and was explicitly stopped.
		/// </exception>
		public void Stop()
		{
			bool isStopped = false;
			bool isFinished;
			// start synchronized part of code
			lock (this)
			{
				if (this.serviceThread == null)
				{
					return;
				}
				// if the thread to abort is the actual thread
				if (this.serviceThread.ManagedThreadId == Thread.CurrentThread.ManagedThreadId)
				{
					// don't stop, finish the service
					this.Finished(false);
					return;
				}
				if (!this.serviceFinished)
				{
					this.service.Stop();
				}
			} // end synchronized part of code

			// Wait for the service to finish, up to the timeout; otherwise the abort branch runs.
			isFinished = this.finished.WaitOne(TIMEOUT_BEFORE_CANCEL);
			// if the service was not finished
			if (!isFinished)
			{ // stop it abruptly
				try
				{
					this.serviceThread.Abort();
					this.serviceThread.Abort();
					// wait to see if necessary (currently the kernel has a shutdown procedure so the thread
					// will be stopped)
					isStopped = this.serviceThread.Join(TIMEOUT_BEFORE_CANCEL);
				}
				catch(ThreadStateException)
				{
					isStopped = true;
				}
				catch(Exception)
				{
				}
				finally
				{
					if (!isStopped)
					{
						// Throwing from finally replaces any exception caught above.
						throw new Exception(
							"The service from thread : '" + this.serviceThread.Name + "' did not finished.");
					}
				}
			} // Test : isFinished == false
			this.arguments = null;
		} // Method : Stop()

		/// <summary>
		/// Launch the asynchronous stop method, the supplied ManualResetEvent will be 
		/// signaled by the method at the end of its execution. Allows the caller to
		/// wait for the asynchronous execution.
		/// </summary>
		/// <param name="evtStopped">Event which is signaled at the end of the method.</param>
		public void Stop(ManualResetEvent evtStopped)
		{
			AsyncStopCaller stopCaller = new AsyncStopCaller(this.AsyncStop);
			stopCaller.BeginInvoke(evtStopped, null, null);
		} // Method : Stop()

		/// <summary>
		/// Pause the service in the next iteration (should be implemented in the service).
		/// </summary>
		public void Pause()
		{
			lock(this)
			{
				if (this.serviceThread == null)
				{
					return;
				}
				// IsRunning is false after a pause or stop, so a second Pause is skipped.
				if (!this.servicePaused && this.service.IsRunning)
				{
					this.service.Pause();
					this.servicePaused = true;
				}
			}
			// Clears the arguments even on pause, so a later Finished passes null arguments to
			// OnFinished.
			this.arguments = null;
		} // Method : Pause()

		/// <summary>
		/// Continue the service.
		/// </summary>
		public void Continue()
		{
			// No lock here, unlike Pause, and there is no null check before a Start.
			this.service.Continue();
			this.servicePaused = false;
		} // Method : Continue()

		/// <summary>
		/// Launch the asynchronous continue method, the supplied ManualResetEvent will be 
		/// signaled by the method at the end of its execution. Allows the caller to
		/// wait for the asynchronous execution.
		/// </summary>
		/// <param name="evtContinue">Event which is signaled at the end of the method.</param>
		public void Continue(ManualResetEvent evtContinue)
		{
			AsyncContinueCaller continueCaller = new AsyncContinueCaller(this.AsyncContinue);
			continueCaller.BeginInvoke(evtContinue, null, null);
		} // Method : Continue()

		/// <summary>
		/// Launch the asynchronous pause method, the supplied ManualResetEvent will be 
		/// signaled by the method at the end of its execution. Allows the caller to
		/// wait for the asynchronous execution.
		/// </summary>
		/// <param name="evtPaused">Event which is signaled at the end of the method.</param>
		public void Pause(ManualResetEvent evtPaused)
		{
			AsyncPauseCaller pauseCaller = new AsyncPauseCaller(this.AsyncPause);
			pauseCaller.BeginInvoke(evtPaused, null, null);
		}// Method : Pause()

		/// <summary>
		/// Has an effect only after Start has created the thread.
		/// </summary>
		public void ChangeUICulture(CultureInfo newCulture)
		{
			if (this.serviceThread != null)
			{
				this.serviceThread.CurrentUICulture = newCulture;
			}
		} // Method : ChangeUICulture()

		#region Asynchronous methods
		/// <summary>
		/// Used to execute the Stop method asynchronously and to set the passed
		/// event at the end of the stopping operations.
		/// </summary>
		/// <param name="evtStopped">Event signaled at the end of the stopping operations.</param>
		private void AsyncStop(ManualResetEvent evtStopped)
		{
			try
			{
				// Exceptions are swallowed so the caller's event is always set, even when the
				// operation failed.
				this.Stop();
			}
			catch(Exception)
			{
			}
			finally
			{
				evtStopped.Set();
			}
		} // Method : AsyncStop()

		/// <summary>
		/// Used to execute the Pausse method asynchronously and to set the passed
		/// event at the end of the operations.
		/// </summary>
		/// <param name="evtPaused">Event signaled at the end of the stopping operations.</param>
		private void AsyncPause(ManualResetEvent evtPaused)
		{
			try
			{
				this.Pause();
			}
			catch(Exception)
			{
			}
			finally
			{
				evtPaused.Set();
			}
		} // Method : AsyncPause()

		/// <summary>
		/// Used to execute the Continue method asynchronously and to set the passed
		/// event at the end of the operation.
		/// </summary>
		/// <param name="evtContinue">Event signaled at the end of the continue operations.</param>
		private void AsyncContinue(ManualResetEvent evtContinue)
		{
			try
			{
				this.Continue();
			}
			catch(Exception)
			{
			}
			finally
			{
				evtContinue.Set();
			}
		} // Method : AsyncContinue()
		#endregion // Asynchronous methods
	} // Class : AsynchronousServiceThread
}
