using System;
using System.Runtime.Serialization;
using nsoftware.core;

namespace callback.CBFSShell {
	/// <summary>
	/// A CBFSShell-specific <c>Exception</c>.
	/// </summary>
	/// <remarks>
	/// <para>When a method call fails, an instance of this exception will
	/// be thrown, detailing the nature of the error.</para>
	/// </remarks>
	[Serializable()]
	public class CBFSShellCbshellboostException : CBFSShellException {
		public CBFSShellCbshellboostException() {}

		public CBFSShellCbshellboostException(string msg) : 
			base(msg) {}

		public CBFSShellCbshellboostException(string msg, Exception e) : 
			base(msg, e) {}

		protected CBFSShellCbshellboostException(SerializationInfo info, StreamingContext context) : 
			base(info, context) {}

		[System.Security.SecurityCritical]
		public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) {
			base.GetObjectData(info, context);
		}

		/// <summary>
		/// Keeps the CoreException message and code.
		/// </summary>
		internal CBFSShellCbshellboostException(CoreException ex) : base(ex) {}

	}
}
