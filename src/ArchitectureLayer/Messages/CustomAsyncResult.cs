using System;
using System.Runtime.Serialization;

namespace ArchitectureLayer.Messages
{
	/// <summary>
	/// Result of an asynchronously executed message.
	/// </summary>
	[Serializable]
    public class CustomAsyncResult : System.IAsyncResult, ISerializable
    {
        bool isCompleted;
        bool isCancelled;
        System.Threading.ManualResetEvent waitHandle;
        
        object result;

        System.AsyncCallback asyncCallback;
        object asyncState;

		Exception ex;

        string id;

        /// <summary>
        /// Constructor
        /// </summary>
        public CustomAsyncResult(System.AsyncCallback asyncCallback, object asyncState, string identifier)
        {
            // Non-signalled until SetCompleted or SetCompletedException, and never reset, so later
            // waits return immediately.
            waitHandle = new System.Threading.ManualResetEvent(false);
            this.asyncCallback = asyncCallback;
            this.asyncState = asyncState;
            this.id = identifier;
        
        }

        /// <summary>
        /// Deserialization constructor
        /// </summary>
        public CustomAsyncResult(SerializationInfo info, StreamingContext context)
        {
            id = (string)info.GetValue("Identifier", typeof(string));
            result = info.GetValue("Result", typeof(object));
            // The exception, cancel flag, callback and state are not serialized; after
            // deserialization they take their defaults. The wait handle is recreated from the
            // completion state.
            isCompleted = info.GetBoolean("IsCompleted");
            waitHandle = new System.Threading.ManualResetEvent(isCompleted);
        }

        /// <summary>
        /// <see cref="ISerializable.GetObjectData"/>
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
            info.AddValue("Identifier", id);
			info.AddValue("Result", result);
			// Written for symmetry with IAsyncResult only; the deserializer does not read it back.
			info.AddValue("CompletedSynchronously", false);
			info.AddValue("IsCompleted", isCompleted);
		}

        /// <summary>
        /// Identifier of the result
        /// </summary>
        public string Id
        {
            get { return id;}
        }

        #region System.IAsyncResult Members

        object System.IAsyncResult.AsyncState
        {
            get { return asyncState; }
        }

        System.Threading.WaitHandle System.IAsyncResult.AsyncWaitHandle
        {
            get { return waitHandle; }
        }

        bool System.IAsyncResult.CompletedSynchronously
        {
            get { return false; }
        }

        bool System.IAsyncResult.IsCompleted
        {
            get
            {
				bool result;
				lock (syncObject)
				{
					result = isCompleted;
				}
            	return result;
            }
        }

        #endregion

        #region

        /// <summary>
        /// Avoids a race condition where Result can be set before asyncResult is assigned to
        /// in an asynchronous delegate 
        /// </summary>  
		private readonly object syncObject = new object();

        /// <summary>
        /// Gets the value of Result in a thread safe way.
        /// </summary>
        public object Result
        {
            get
            {
				object result;
				lock (syncObject)
				{
					result = this.result;
				}
                return result;
            }
        }

		/// <summary>
		/// Did an exception occurred while processing the asynchronous method
		/// </summary>
	    public bool ExceptionOccured
	    {
			get
			{
				bool occured;
				lock (syncObject)
				{
					occured = ex != null;
				}
				return occured;
			}
	    }

		/// <summary>
		/// Gets the exception that occurred while processing the asynchronous method, if any.
		/// </summary>
		public Exception Exception
		{
			get
			{
				Exception exception;
				lock (syncObject)
				{
					exception = ex;
				}
				return exception;
			}
		}

		/// <summary>
		/// The callback runs while syncObject is held. A callback on another thread that reads
		/// Result or IsCompleted through this lock would deadlock, but the same thread can
		/// re-enter.
		/// </summary>
		public void SetCompleted(object result)
		{
			lock (syncObject)
			{
				this.result = result;
				isCompleted = true;
				waitHandle.Set();
				if (asyncCallback != null)
				{
					asyncCallback(this);
				}
			}
		}

		/// <summary>
		/// Leaves result unset, so Result stays null; callers tell failure apart through
		/// ExceptionOccured.
		/// </summary>
		public void SetCompletedException(Exception ex)
		{
			lock (syncObject)
			{
				this.ex = ex;
				isCompleted = true;
				waitHandle.Set();
				if (asyncCallback != null)
				{
					asyncCallback(this);
				}
			}
		}

		/// <summary>
		/// Only sets a flag. It affects execution only if MessageAsyncResult checks it before the
		/// delegate runs.
		/// </summary>
		public void CancelExecution()
		{
			lock (syncObject)
			{
				this.isCancelled = true;
			}
		}

		public bool IsCancelled
		{
			get
			{
				bool result;
				lock (syncObject)
				{
					result = isCancelled;
				}
				return result;
			}
		}

		
        #endregion
    }
}
