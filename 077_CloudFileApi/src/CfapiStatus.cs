namespace CloudFileApi
{
	/// <summary>
	/// https://docs.microsoft.com/en-us/windows/win32/cfapi/cloud-files-api-errors
	/// All status codes are negated in order to match entirely against StatusCode results from HResult exceptions.
	/// </summary>
	internal static class CfapiStatus
	{
		/// <summary>
		/// Each STATUS value is an NTSTATUS bit pattern read as a signed 32-bit int. For example,
		/// 0xC000CF00 is 3221278464 unsigned, and minus 2^32 that gives -1073688832. The
		/// underscores are digit separators only.
		/// </summary>
		public const int STATUS_CLOUD_FILE_SYNC_ROOT_METADATA_CORRUPT = -1073688_832;
		public const int STATUS_CLOUD_FILE_PROVIDER_NOT_RUNNING = -1073688_831;
		public const int STATUS_CLOUD_FILE_METADATA_CORRUPT = -1073688_830;
		public const int STATUS_CLOUD_FILE_METADATA_TOO_LARGE = -1073688_829;
		/// <summary>
		/// This value and the next sit in the 0x8000xxxx range (-2147430652 is 0x8000CF04), so they
		/// carry warning severity, not the error severity of their neighbours.
		/// </summary>
		public const int STATUS_CLOUD_FILE_PROPERTY_BLOB_TOO_LARGE = -2147430652;
		public const int STATUS_CLOUD_FILE_TOO_MANY_PROPERTY_BLOBS = -2147430651;


		public const int STATUS_CLOUD_FILE_PROPERTY_VERSION_NOT_SUPPORTED = -1073688_826;
		public const int STATUS_NOT_A_CLOUD_FILE = -1073688_825;
		public const int STATUS_CLOUD_FILE_NOT_IN_SYNC = -1073688_824;
		public const int STATUS_CLOUD_FILE_ALREADY_CONNECTED = -1073688_823;
		public const int STATUS_CLOUD_FILE_NOT_SUPPORTED = -1073688_822;
		public const int STATUS_CLOUD_FILE_INVALID_REQUEST = -1073688_821;
		public const int STATUS_CLOUD_FILE_READ_ONLY_VOLUME = -1073688_820;
		public const int STATUS_CLOUD_FILE_CONNECTED_PROVIDER_ONLY = -1073688_819;
		public const int STATUS_CLOUD_FILE_VALIDATION_FAILED = -1073688_818;
		public const int STATUS_CLOUD_FILE_AUTHENTICATION_FAILED = -1073688_817;
		public const int STATUS_CLOUD_FILE_INSUFFICIENT_RESOURCES = -1073688_816;
		/// <summary>
		/// This is a general NTSTATUS, 0xC000007F, outside the cloud-file range around it.
		/// </summary>
		public const int STATUS_DISK_FULL = -1073_741_697;
		public const int STATUS_CLOUD_FILE_NETWORK_UNAVAILABLE = -1073688_815;
		public const int STATUS_CLOUD_FILE_UNSUCCESSFUL = -1073688_814;
		public const int STATUS_CLOUD_FILE_NOT_UNDER_SYNC_ROOT = -1073688_813;
		public const int STATUS_CLOUD_FILE_IN_USE = -1073688_812;
		public const int STATUS_CLOUD_FILE_PINNED = -1073688_811;
		public const int STATUS_CLOUD_FILE_REQUEST_ABORTED = -1073688_810;
		public const int STATUS_CLOUD_FILE_PROPERTY_CORRUPT = -1073688_809;
		public const int STATUS_CLOUD_FILE_ACCESS_DENIED = -1073688_808;
		public const int STATUS_CLOUD_FILE_INCOMPATIBLE_HARDLINKS = -1073688_807;
		public const int STATUS_CLOUD_FILE_PROPERTY_LOCK_CONFLICT = -1073688_806;
		public const int STATUS_CLOUD_FILE_REQUEST_CANCELED = -1073688_805;
		public const int STATUS_CLOUD_FILE_PROVIDER_TERMINATED = -1073688_803;
		public const int STATUS_NOT_A_CLOUD_SYNC_ROOT = -1073688_802;
		public const int STATUS_CLOUD_FILE_REQUEST_TIMEOUT = -1073688_801;

		/// <summary>
		/// This is 0x80070000: the severity bit plus facility 7 (Win32), the base of an HRESULT
		/// that wraps a Win32 error code.
		/// </summary>
		private const int SYSCALL_ERROR_BASE = -2147024896;


		/// <summary>
		/// The low 16 bits of the base are zero, so OR acts as addition: base | 358 is -2147024896
		/// + 358 = -2147024538 (0x80070166). A code above 0xFFFF would spill into the facility
		/// bits.
		/// </summary>
		public const int ERROR_CLOUD_FILE_SYNC_ROOT_METADATA_CORRUPT = (SYSCALL_ERROR_BASE | 358); // 358 == The cloud sync root metadata is corrupted and cannot be recovered by a sync provider
		public const int ERROR_CLOUD_FILE_PROVIDER_NOT_RUNNING = (SYSCALL_ERROR_BASE | 362); // 362 == The operation failed because the sync provider is not running
		public const int ERROR_CLOUD_FILE_METADATA_CORRUPT = (SYSCALL_ERROR_BASE | 363); // 363 == Cloud file metadata is corrupted
		public const int ERROR_CLOUD_FILE_METADATA_TOO_LARGE = (SYSCALL_ERROR_BASE | 364); // 364 == The cloud file metadata is too large
		public const int ERROR_CLOUD_FILE_PROPERTY_BLOB_TOO_LARGE = (SYSCALL_ERROR_BASE | 365); // 365 == The cloud file property blob is too large
		public const int ERROR_CLOUD_FILE_PROPERTY_BLOB_CHECKSUM_MISMATCH = (SYSCALL_ERROR_BASE | 366); // 366 == The cloud file property blob checksum does not match the data
		public const int ERROR_CLOUD_FILE_TOO_MANY_PROPERTY_BLOBS = (SYSCALL_ERROR_BASE | 374); // 374 == The cloud file has too many property blobs
		/// <summary>
		/// These ERROR values pair by name with the STATUS values above. Matching a failure needs
		/// the form it arrives in, NTSTATUS or HRESULT.
		/// </summary>
		public const int ERROR_CLOUD_FILE_PROPERTY_VERSION_NOT_SUPPORTED = (SYSCALL_ERROR_BASE | 375);
		public const int ERROR_NOT_A_CLOUD_FILE = (SYSCALL_ERROR_BASE | 376);
		public const int ERROR_CLOUD_FILE_NOT_IN_SYNC = (SYSCALL_ERROR_BASE | 377);
		public const int ERROR_CLOUD_FILE_ALREADY_CONNECTED = (SYSCALL_ERROR_BASE | 378);
		public const int ERROR_CLOUD_FILE_NOT_SUPPORTED = (SYSCALL_ERROR_BASE | 379);
		public const int ERROR_CLOUD_FILE_INVALID_REQUEST = (SYSCALL_ERROR_BASE | 380);
		public const int ERROR_CLOUD_FILE_READ_ONLY_VOLUME = (SYSCALL_ERROR_BASE | 381);
		public const int ERROR_CLOUD_FILE_CONNECTED_PROVIDER_ONLY = (SYSCALL_ERROR_BASE | 382); // 382 == The operation is only supported on connected sync roots
		public const int ERROR_CLOUD_FILE_VALIDATION_FAILED = (SYSCALL_ERROR_BASE | 383); // 383 == The Cloud Filter API call validation has failed
		public const int ERROR_CLOUD_FILE_AUTHENTICATION_FAILED = (SYSCALL_ERROR_BASE | 386); // 386 == The request to provider has fail because of authentication failure
		public const int ERROR_CLOUD_FILE_INSUFFICIENT_RESOURCES = (SYSCALL_ERROR_BASE | 387); // 387 == Insufficient resources on the user's machine to complete the request to provider
		public const int ERROR_CLOUD_FILE_NETWORK_UNAVAILABLE = (SYSCALL_ERROR_BASE | 388); // 388 == The request to provider has failed because of network being offline, unavailable or flaky
		public const int ERROR_CLOUD_FILE_UNSUCCESSFUL = (SYSCALL_ERROR_BASE | 389); // 389 == The cloud operation is not successful
		public const int ERROR_CLOUD_FILE_NOT_UNDER_SYNC_ROOT = (SYSCALL_ERROR_BASE | 390); // 390 == The file is not under sync root however file system supports cloud reparse points
		public const int ERROR_CLOUD_FILE_IN_USE = (SYSCALL_ERROR_BASE | 391); // 391 == The cloud file could not be deleted because it is in use by another application or process.
		public const int ERROR_CLOUD_FILE_PINNED = (SYSCALL_ERROR_BASE | 392); // 392 == The cloud file could not be dehydrated because it is pinned
		public const int ERROR_CLOUD_FILE_REQUEST_ABORTED = (SYSCALL_ERROR_BASE | 393); // 393 == The operation is aborted because the specified request was aborted by sync provider sending CF_OPERATION_TYPE_TRANSFER_DATA with error code.
		public const int ERROR_CLOUD_FILE_PROPERTY_CORRUPT = (SYSCALL_ERROR_BASE | 394); // 394 == The operation failed because cloud file property value was corrupt.
		public const int ERROR_CLOUD_FILE_ACCESS_DENIED = (SYSCALL_ERROR_BASE | 395); // 395 == Cloud Files API file system minifilter might disallow access of its file system. This can happen when application doesn't meet integrity level requirement to access such file. Applications are recommended to avoid trying to set/get property when interacting with paths under OneDrive sync root
		public const int ERROR_CLOUD_FILE_INCOMPATIBLE_HARDLINKS = (SYSCALL_ERROR_BASE | 396); // 396 == Cloud Files API file system minifilter disallows cloud files with hardlinks referring to them.
		public const int ERROR_CLOUD_FILE_PROPERTY_LOCK_CONFLICT = (SYSCALL_ERROR_BASE | 397); // 397 == An active operation is in progress, wait and retry.
		public const int ERROR_CLOUD_FILE_REQUEST_CANCELED = (SYSCALL_ERROR_BASE | 398);
		public const int ERROR_CLOUD_FILE_PROVIDER_TERMINATED = (SYSCALL_ERROR_BASE | 404);
		public const int ERROR_NOT_A_CLOUD_SYNC_ROOT = (SYSCALL_ERROR_BASE | 405);
	}
}
