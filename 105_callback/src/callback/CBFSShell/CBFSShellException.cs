/*
 * Carries an integer error code with the message of a CBFSShell failure, and the code stays -1
 * unless a CoreException supplied one. The code is written to and read back from serialization
 * data under the "code" key. When a CoreException is wrapped, its code is kept while its
 * CoreException layers are stripped from the stored inner exception.
 */
using System;
using nsoftware.core;
using System.Runtime.Serialization;

namespace callback.CBFSShell {
	[Serializable()]
	public class CBFSShellException : System.SystemException {
		private int code = -1;

		protected CBFSShellException(SerializationInfo si, StreamingContext sc) : base(si, sc) {
			code = (int)si.GetValue("code", typeof(int));
		}

		[System.Security.SecurityCritical]
		public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) {
			base.GetObjectData(info, context);
			info.AddValue("code", code);
		}

		/// <summary>
		/// Follows InnerException until it reaches a non-CoreException or null, so a CoreException
		/// wrapping another around an IOException yields the IOException.
		/// </summary>
		private static Exception GetOriginalException(Exception e) {
			// this unwinds excessive layers of wrapped CoreExceptions.
			while (e != null && e is CoreException) {
				e = e.InnerException;
			}
			return e;
		}

		public CBFSShellException() {}

		public CBFSShellException(string msg) : this(msg, null) {}

		internal CBFSShellException(CoreException e) : this(e.GetMessage(), e) {}

		public CBFSShellException(string msg, Exception e) : 
			base(msg, GetOriginalException(e)) {

			if (e != null && e is CoreException) {
				code = ((CoreException) e).GetCode();
			}
		}

		public int Code { get { return code; } }

	}
}
