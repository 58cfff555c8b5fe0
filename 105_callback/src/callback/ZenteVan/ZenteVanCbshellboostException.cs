using System;
using System.Runtime.Serialization;
using nsoftware.core;

namespace callback.ZenteVan {
	/// <summary>
	/// A ZenteVan-specific <c>Exception</c>.
	/// </summary>
	/// <remarks>
	/// <para>When a method call fails, an instance of this exception will
	/// be thrown, detailing the nature of the error.</para>
	/// </remarks>
	[Serializable()]
	public class ZenteVanCbshellboostException : ZenteVanException {
		public ZenteVanCbshellboostException() {}

		public ZenteVanCbshellboostException(string msg) : 
			base(msg) {}

		public ZenteVanCbshellboostException(string msg, Exception e) : 
			base(msg, e) {}

		protected ZenteVanCbshellboostException(SerializationInfo info, StreamingContext context) : 
			base(info, context) {}

		[System.Security.SecurityCritical]
		public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) {
			base.GetObjectData(info, context);
		}

		/// <summary>
		/// Keeps the CoreException message and code.
		/// </summary>
		internal ZenteVanCbshellboostException(CoreException ex) : base(ex) {}

	}
}
