namespace Melvitia.AddIns.Constants
{
    /// <summary>
    /// Constants for AddIn DataSourceProvider interface communication.
    /// </summary>
    internal static class Provider
    {
        /// <summary>
        /// Parameter keys for ItemChanging and ItemChanged methods.
        /// </summary>
        internal static class Parameters
        {
            /// <summary>
            /// File on disk for various operations.
            /// </summary>
            public const string FileOnDisk = "FileOnDisk";

            /// <summary>
            /// An Item for various operations.
            /// </summary>
            public const string Item = "Item";
        }

        /// <summary>
        /// Standard methods for data source providers.
        /// </summary>
        internal static class Methods
        {
           
            /// <summary>
            /// "Callback" for the MergeRenamedItems and MergeConflictingItems methods.
            /// </summary>
            public const string ReferencesFixedWithoutFileTransfer = "ReferencesFixedWithoutFileTransfer";
        }

        /// <summary>
        /// Additional instruction keys for AdditionalInstructions dictionary.
        /// Values for these keys are found in Melvitia.Common.KnownInstructionKeys.
        /// </summary>
        internal static class AdditionalInstructions
        {
            /// <summary>
            /// The key for open tracing handshake instructions.
            /// </summary>
            public const string OpenTracingHandshakeKey = "OpenTracingHandshake";
        }
    }
}
