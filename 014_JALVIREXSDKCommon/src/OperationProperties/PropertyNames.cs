namespace JALVIREX.SDK.Common.OperationProperties
{
    /// <summary>
    /// These strings act as keys matched by other code, so changing a value breaks lookups that use
    /// the old text. FileEdited.Result pairs with FileEdited.Check, and most names here have an
    /// OperationPropDesc_ display text in Resource under the same suffix.
    /// </summary>
    public static class PropertyNames
    {
        /// <summary>
        /// Property Operation.FileEdited.Check
        /// </summary>
        public const string OperationFileEditedCheck = "Operation.FileEdited.Check";

        /// <summary>
        /// Property Operation.FileEdited.Result
        /// </summary>
        public const string OperationFileEditedResult = "Operation.FileEdited.Result";

        /// <summary>
        /// Property Operation.ExitProviderProcess
        /// </summary>
        public const string OperationExitProviderProcess = "Operation.ExitProviderProcess";

        /// <summary>
        /// Property Operation.PrepareFilesForRead
        /// </summary>
        public const string OperationPrepareFilesForRead = "Operation.PrepareFilesForRead";

        /// <summary>
        /// Property Operation.PrepareFilesForWrite
        /// </summary>
        public const string OperationPrepareFilesForWrite = "Operation.PrepareFilesForWrite";

        /// <summary>
        /// Property Operation.UpdateReferencesRoot
        /// </summary>
        public const string OperationUpdateReferencesRoot = "Operation.UpdateReferencesRoot";
    }
}
