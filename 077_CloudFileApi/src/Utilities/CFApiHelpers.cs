using System;
using System.IO;
using System.Runtime.InteropServices;

using Vanara.PInvoke;

namespace CloudFileApi.Utilities
{
    /// <summary>
    /// Helper method for the CFAPI
    /// </summary>
    internal static class CFApiHelpers
    {
        /// <summary>
        /// Helper to create operation info for some CF functions.
        /// </summary>
        /// <param name="callbackInfo">The structure that is supplied as a parameter to callback functions.</param>
        /// <param name="type">The type of operation.</param>
        public static Vanara.PInvoke.CldApi.CF_OPERATION_INFO MakeOperationInfo(
            this Vanara.PInvoke.CldApi.CF_CALLBACK_INFO callbackInfo,
            Vanara.PInvoke.CldApi.CF_OPERATION_TYPE type,
            IntPtr syncStatus = default
            )
        {
            // StructSize must hold the managed size of the struct, because the native API uses it
            // to check the struct version.
            return new Vanara.PInvoke.CldApi.CF_OPERATION_INFO
            {
                StructSize = (uint)Marshal.SizeOf<Vanara.PInvoke.CldApi.CF_OPERATION_INFO>(),
                Type = type,
                ConnectionKey = callbackInfo.ConnectionKey,
                TransferKey = callbackInfo.TransferKey,
                RequestKey = callbackInfo.RequestKey,
                CorrelationVector = callbackInfo.CorrelationVector,
                SyncStatus = syncStatus // status of the sync engine during the operation, such as the progress. This is an optional field
            };
        }

        /// <summary>
        /// Helper for <see cref="Vanara.PInvoke.CldApi.CF_OPERATION_PARAMETERS.TRANSFERPLACEHOLDERS"/> 
        /// </summary>
        /// <param name="status"><see cref="Vanara.PInvoke.NTStatus"/> containing status on whether the transfer operation succeeded from the sync provider's perspective.</param>
        /// <param name="placeholderArray">A pointer to an array of items of <see cref="Vanara.PInvoke.CldApi.CF_PLACEHOLDER_CREATE_INFO[]"/></param>
        /// <param name="placeholderTotalCount">The total number of entries in the array.</param>
        public static Vanara.PInvoke.CldApi.CF_OPERATION_PARAMETERS.TRANSFERPLACEHOLDERS MakeTransferPlaceholdersParameters(Vanara.PInvoke.NTStatus status, IntPtr placeholderArray, int placeholderTotalCount, Vanara.PInvoke.CldApi.CF_OPERATION_TRANSFER_PLACEHOLDERS_FLAGS flags)
        {
            // Count and total are both the full array length, so the whole array is sent in one
            // call; EntriesProcessed starts at zero for the API to fill.
            return new Vanara.PInvoke.CldApi.CF_OPERATION_PARAMETERS.TRANSFERPLACEHOLDERS
            {
                CompletionStatus = status,
                PlaceholderArray = placeholderArray,
                PlaceholderCount = (uint)placeholderTotalCount,
                EntriesProcessed = 0,
                PlaceholderTotalCount = placeholderTotalCount,
                Flags = flags,
            };
        }

        /// <summary>
        /// Completes a data transfer for a byte range, sending no special flags.
        /// </summary>
        public static Vanara.PInvoke.CldApi.CF_OPERATION_PARAMETERS.TRANSFERDATA MakeTransferData(Vanara.PInvoke.NTStatus status, long offset, long length, IntPtr buffer)
        {
            return new Vanara.PInvoke.CldApi.CF_OPERATION_PARAMETERS.TRANSFERDATA
            {
                CompletionStatus = status,
                Offset = offset,
                Length = length,
                Buffer = buffer,
                Flags = Vanara.PInvoke.CldApi.CF_OPERATION_TRANSFER_DATA_FLAGS.CF_OPERATION_TRANSFER_DATA_FLAG_NONE,
            };
        }

        public static string GetFullPath(this string volume, string normalizedPath)
        {
            // The leading separator is trimmed so that Path.Combine does not treat normalizedPath
            // as rooted and drop the volume. For example, volume "C:" with "\a\b" gives "C:\a\b".
            string ret = Path.GetFullPath(PathCombine($"{volume}{Path.DirectorySeparatorChar}", normalizedPath.TrimStart(Path.DirectorySeparatorChar)));

            return ret;
        }

        private static string PathCombine(string path1, string path2)
        {
            try
            {
                return Path.Combine(path1, path2);
            }
            catch (ArgumentException ex)
            {
                // An invalid path is reported as InvalidOperationException, keeping both inputs in
                // the message.
                throw new InvalidOperationException($"ArgumentException during Combine(\"{path1}\", \"{path2}\")", ex);
            }
        }
    }
}
