/*
 * Two-valued outcome of creating one placeholder: Success or Failed.
 */
namespace CloudFileApi
{
	public enum CreatePlaceholderResult
	{
		Success,
		Failed
	}
}
