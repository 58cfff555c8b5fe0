using System;

namespace callback.CBFSShell {
	/// <summary>
	/// This event is fired when errors occur.
	/// </summary>
	public class CbshellboostErrorEventArgs : EventArgs {

		/// <summary>
		/// The value is 0 until set internally.
		/// </summary>
		public int ErrorCode {
			get { return _ErrorCode; }
		}
		public string Description {
			get { return _Description; }
		}

		internal string Charset = null;

		internal int _ErrorCode = 0;
		internal string _Description = null;

		public CbshellboostErrorEventArgs(){}
	}
}
