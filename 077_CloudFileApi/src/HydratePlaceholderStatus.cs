/*
 * Outcomes of hydrating a placeholder: success, cancellation or timeout, and specific failures
 * such as network, authentication or a full disk.
 */
namespace CloudFileApi
{
	public enum HydratePlaceholderStatus
	{
		Success,
		Cancelled,
		TimedOut,
		AccessDenied,
		NotSupported,
		AuthenticationFailed,
		NetworkUnreachable,
		OfflineMode,
		ErrorCannotHydrateTemporaryPlaceholder,
		GenericError,
		PlaceholderResized,
		DiskFull
	}
}
