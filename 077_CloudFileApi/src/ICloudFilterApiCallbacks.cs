/*
 * Contract for handling Cloud Filter API callbacks: fetching placeholders and data, cancelling
 * those fetches, and delete, rename, open and close notifications, each receiving the native
 * callback info and parameters. It also raises FileSystemChanged with notifications and offers
 * Shutdown.
 */
using System;
using Vanara.PInvoke;
using static Vanara.PInvoke.CldApi;

namespace CloudFileApi
{
	public interface ICloudFilterApiCallbacks
	{
		event Action<IFileSystemNotification> FileSystemChanged;
		/// <summary>
		/// The in modifier passes the CldApi structs by readonly reference, so handlers read them
		/// without copying and cannot reassign them.
		/// </summary>
		void OnFetchPlaceholders(in CF_CALLBACK_INFO callbackInfo, in CF_CALLBACK_PARAMETERS callbackParameters);
		void OnCancelFetchPlaceholders(in CF_CALLBACK_INFO callbackInfo, in CF_CALLBACK_PARAMETERS callbackParameters);
		void OnFetchData(in CF_CALLBACK_INFO callbackInfo, in CF_CALLBACK_PARAMETERS callbackParameters);
		void OnCancelFetchData(in CF_CALLBACK_INFO callbackInfo, in CF_CALLBACK_PARAMETERS callbackParameters);
		void OnNotifyDelete(in CF_CALLBACK_INFO callbackInfo, in CF_CALLBACK_PARAMETERS callbackParameters);
		void OnNotifyDeleteCompletion(in CF_CALLBACK_INFO callbackInfo, in CF_CALLBACK_PARAMETERS callbackParameters);

		void OnNotifyFileOpenCompletion(in CF_CALLBACK_INFO callbackInfo, in CF_CALLBACK_PARAMETERS callbackParameters);
		void OnNotifyFileCloseCompletion(in CF_CALLBACK_INFO callbackInfo, in CF_CALLBACK_PARAMETERS callbackParameters);
		void OnNotifyRename(in CF_CALLBACK_INFO callbackInfo, in CF_CALLBACK_PARAMETERS callbackParameters);
		void OnNotifyRenameCompletion(in CF_CALLBACK_INFO callbackInfo, in CF_CALLBACK_PARAMETERS callbackParameters);
		void Shutdown();
	}
}
