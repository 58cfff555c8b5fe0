/*
 * CBase adds timeout-bounded waiting and interruption on top of Cnx, with all waits and state
 * changes guarded by the shared syncObj monitor. DoEvents turns timestart, timeout and
 * timeoutMultiplier into the time left, then waits on syncObj in short slices, raising any pending
 * exception before and after each wait. SetTimeout and Interrupt both wake waiting threads with
 * NotifyAll. Interrupt stores an interrupted exception that the next DoEvents check raises, and
 * disposing calls Interrupt. CRequest holds a request id and a responded flag.
 */
namespace nsoftware.core {
using System;
using System.Threading;
using nsoftware.core.j2cs;

  internal class CBase : Cnx {

		/// <summary>
		/// GUI availability follows whether the constructing thread has a SynchronizationContext;
		/// if reading it throws, it falls back to false, and a CoreException from SetGuiAvailable
		/// is swallowed.
		/// </summary>
		internal CBase(object syncObj) : base(syncObj) {
			try {
				try {
					SetGuiAvailable(System.Threading.SynchronizationContext.Current != null);
					// Returning here skips the false fallback below, which runs only when the
					// check above threw.
					return;
				}
				catch (Exception)
				{
				}
				SetGuiAvailable(false);
			}
			catch (CoreException)
			{
			}
		}

    #region --- members ---
		protected internal bool useDaemonThreads = true;

		protected internal CRequest pendingRequest = null;
		protected internal int timeout = 0;
		protected internal long timestart = 0;
		protected internal bool absoluteTimeout = false;
		protected internal int timeoutMultiplier = 1000;
		protected internal int idleTimeout = 0;
		protected internal long lastActiveStart = 0;

		protected internal Thread masterThread = null;
		private JavaVector masterThreadStack = new JavaVector();

		protected internal bool synchronizeEvents = false;
		private  bool fireFromMasterThread = true;
		private  bool guiAvailable = false;
		private  bool useCustomAWTEventQueue = true;
		private  string threadCulture ="";
		private  string threadUICulture ="";
    #endregion
		private int m_LogLevel = 1;
    #region --- utility methods ---
		// do events until timeout reached
		internal void DoEvents() {
			// A zero timestart gives a fixed 100 ms slice. Otherwise the deadline is timestart
			// plus timeout seconds: with timeout 5 and a start 4200 ms ago, rt is 5000 - 4200 =
			// 800.
			int rt = (timestart == 0) ? 100 : (int) (timestart + (timeout * timeoutMultiplier)
					- JavaSystem.CurrentTimeMillis());
			DoEvents(rt);
		} //doEvents()

		internal virtual void DoEvents(int remainingtime) {
			lock (syncObj) {
				// A negative value means the deadline has already passed, so this raises error 201
				// instead of waiting.
				if (remainingtime < 0) {
					throw new CoreException(201, "Timeout.");
				}
				ThrowPendingException();
				if (remainingtime > 0) {
					// Each wait is capped at 20 ms, so callers loop back and see new pending
					// exceptions or deadline changes promptly.
					CPlatform.Wait(syncObj, (remainingtime > 20) ? 20 : remainingtime); // patch to prevent io blocking
				}
				ThrowPendingException();
			}
		} // doEvents()

		/// <summary>
		/// Restores the most recently saved master thread, or sets it to null when the stack is
		/// empty.
		/// </summary>
		internal virtual void PopMasterThread() {
			if (masterThreadStack.Count > 0) {
				masterThread = (Thread) masterThreadStack[masterThreadStack.Count - 1];
				masterThreadStack.RemoveElementAt(masterThreadStack.Count - 1);
			} else {
				masterThread = null;
			}
		} // popMasterThread()
    #endregion
    #region --- public (user callable) methods ---

    public virtual void SetTimeout(int timeout){
			lock (syncObj) {
				// 2147483 * 1000 = 2147483000 still fits in an int, so the millisecond product in
				// DoEvents cannot overflow.
				if (timeout > 2147483) timeout = 2147483; // largest possible, due to processing overhead of millis
				this.timeout = timeout;
				// Wakes waiters so they recompute their remaining time with the new timeout.
				CPlatform.NotifyAll(syncObj);
			}
		} // setTimeout()

	  public virtual int GetTimeout(){
			return timeout;
		} // getTimeout()

    internal virtual void Interrupt() {
			lock (syncObj) {
				// interrupt the master thread
				SetPendingException(new CoreException(MYERR_INTERRUPTED, "Interrupted."));
				CPlatform.NotifyAll(syncObj);
			}
		} // interrupt()
  
    public override void Dispose(bool disposing){
      // Interrupts only on an explicit dispose that has not already happened.
      if (disposing && !disposed) {
				// interrupt the master thread
				Interrupt();       
			}     
		} // dispose()

    #endregion
  } //CBase class

	internal class CRequest {
		internal int id;
		internal bool responded = false;

		internal CRequest(int id) {
			this.id = id;
		}

		public int GetId() {
			return id;
		} // getId()

		public bool GetResponded() {
			return responded;
		} // getResponded()

		public void SetResponded(bool b) {
			responded = b;
		} // setResponded()
	} //CRequest class
} // nsoftware.core namespace
