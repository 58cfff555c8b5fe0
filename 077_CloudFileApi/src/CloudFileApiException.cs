using System;
using Autodesk.Extensions;

namespace CloudFileApi {
	/// <summary>
	/// Base exception class for all known CloudFileApi errors. Base class exists for a general catch of any
	/// known CloudFileApiException errors that are fixable/reportable.
	/// </summary>
	public class CloudFileApiException : Exception {

		/// <summary>
		/// Native error codes are compared against Win32Exception.NativeErrorCode to choose the
		/// exception Type.
		/// </summary>
		private const int Win32FileNotFound = 2;        //	 Windows' FileNotFound error codes
		private const int Win32PathNotFound = 3;        //	 Windows' PathNotFound error codes
		private const int Win32NotACloudFileCode = 376; //	 Windows' NotACloudFile error code
		private const int Win32NotInSyncWithCloud = 377; //  Windows' CloudFileNotInSync error code

		/// <summary>
		/// Base constructor for new exceptions passing in some more details
		/// </summary>
		public CloudFileApiException(string message, CloudFileApiExceptionType type = CloudFileApiExceptionType.Unknown) : this(message, null, type) { }

		/// <summary>
		/// Base constructor for new exceptions passing in some more details
		/// </summary>
		public CloudFileApiException(string message, int hResult, CloudFileApiExceptionType type = CloudFileApiExceptionType.Unknown) : this(message, null, type) {
			// Set after the chained constructor runs because HResult is not a constructor argument
			// of Exception; the inner exception here is always null.
			HResult = hResult;
		}

		/// <summary>
		/// Constructor passing in an inner exception. Used to capture exceptions that we do not currently handle.
		/// </summary>
		public CloudFileApiException(string message, Exception inner) : this(message, inner, GetExceptionType(inner)) { }

		/// <summary>
		/// Constructor passing in an inner exception. Used to capture exceptions that we do not currently handle.
		/// </summary>
		public CloudFileApiException(string message, Exception inner, CloudFileApiExceptionType type) : base(message, inner) {
			Type = type;
		}

		private static CloudFileApiExceptionType GetExceptionType(Exception ex) {
			switch(ex) {
				// Only the listed native codes are mapped; any other Win32 error becomes Unknown.
				case System.ComponentModel.Win32Exception win32Ex:
					switch(win32Ex.NativeErrorCode) {
						case Win32FileNotFound:
							return CloudFileApiExceptionType.FileNotFound;
						case Win32PathNotFound:
							return CloudFileApiExceptionType.DirectoryNotFound;
						case Win32NotACloudFileCode:
							return CloudFileApiExceptionType.NotACloudFile;
						case Win32NotInSyncWithCloud:
							return CloudFileApiExceptionType.NotInSyncWithTheCloud;
						default:
							return CloudFileApiExceptionType.Unknown;
					}

				case System.IO.FileNotFoundException _:
					return CloudFileApiExceptionType.FileNotFound;

				case System.IO.DirectoryNotFoundException _:
					return CloudFileApiExceptionType.DirectoryNotFound;

				case System.IO.PathTooLongException _:
					return CloudFileApiExceptionType.PathTooLongException;

				// Wrapping a failed-connect exception keeps its CouldNotConnectToSyncRoot type in
				// the outer exception.
				case CouldNotConnectToSyncRootCloudFileApiException _:
					return CloudFileApiExceptionType.CouldNotConnectToSyncRoot;

				default:
					return CloudFileApiExceptionType.Unknown;
			}
		}

		/// <summary>
		/// Type of the exception which occured.
		/// </summary>
		public CloudFileApiExceptionType Type { get; }
	}

	/// <summary>
	/// Thrown when an existing short name collides with a new name when creating a new item.
	/// </summary>
	public class ShortLongNameConflictException : CloudFileApiException {
		/// <summary>
		/// The file path which was attempted to be created.
		/// </summary>
		public string ConflictingRequestedPath { get; private set; }

		/// <summary>
		/// The long name of the existing file who's short name conflicted.
		/// </summary>
		public string ExistingLongName { get; private set; }

		/// <summary>
		/// Both names are required; null or whitespace is rejected by the checks below.
		/// </summary>
		public ShortLongNameConflictException(string conflictingRequestedPath, string existingLongName) : this(conflictingRequestedPath, existingLongName, null) { }

		public ShortLongNameConflictException(string conflictingRequestedPath, string existingLongName, Exception innerException)
			: base($"Cannot create '{conflictingRequestedPath}' because its name conflicts with existing file '{existingLongName}'.", innerException, CloudFileApiExceptionType.ShortLongNameConflict) {

			// The checks run after the base constructor has already built the message, so an
			// invalid argument throws instead of producing this exception.
			Check.IsNotNullOrWhitespace(conflictingRequestedPath, nameof(conflictingRequestedPath));
			Check.IsNotNullOrWhitespace(existingLongName, nameof(existingLongName));

			ConflictingRequestedPath = conflictingRequestedPath;
			ExistingLongName = existingLongName;
		}
	}

	/// <summary>
	/// Thrown when a sync root has failed to connect.
	/// </summary>
	public sealed class CouldNotConnectToSyncRootCloudFileApiException : CloudFileApiException {

		/// <summary>
		/// Always typed CouldNotConnectToSyncRoot, whatever the inner exception is.
		/// </summary>
		public CouldNotConnectToSyncRootCloudFileApiException(string message, Exception inner) : base(message, inner, CloudFileApiExceptionType.CouldNotConnectToSyncRoot) { }
	}
}
