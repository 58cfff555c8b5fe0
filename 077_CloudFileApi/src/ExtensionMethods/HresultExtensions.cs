/*
 * Converts an HRESULT into a CloudFileApiException that wraps the exception Vanara builds for that
 * code. CfapiThrow always throws, and the CfapiThrowIfFailed overloads throw only when the result
 * reports failure.
 */
using Vanara.PInvoke;

namespace CloudFileApi.ExtensionMethods;

internal static class HresultExtensions
{
	public static void CfapiThrow(this HRESULT result, string message)
	{
		var exception = result.GetException();

		throw new CloudFileApiException(message, exception);
	}

	public static void CfapiThrowIfFailed(this HRESULT result, string message)
	{
		if (result.Failed)
		{
			var exception = result.GetException();

			throw new CloudFileApiException(message, exception);
		}
	}

	/// <summary>
	/// This variant hands the caller's exception type to the wrapper.
	/// </summary>
	public static void CfapiThrowIfFailed(this HRESULT result, string message, CloudFileApiExceptionType overrideType)
	{
		if (result.Failed)
		{
			var exception = result.GetException();

			throw new CloudFileApiException(message, exception, overrideType);
		}
	}


}
