namespace Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500
{
    using System.CodeDom.Compiler;
    
    [GeneratedCode("PipelineBuilder", "1.0.0.0")]
    public enum LockResult
    {
        /// <summary>
        /// Locking was successful. If the item was locked by someone else, this is still what you return from the DoLock operation.
        /// </summary>
        Success,
        
        /// <summary>
        /// Locking as not successful. If the item was already locked by another user, return this.
        /// </summary>
        FileLockedByAnotherUser,
        
        /// <summary>
        /// Called if your data source provider does not support locking.
        /// </summary>
        LockNotSupported,
        
        /// <summary>
        /// This is returned when the user clicks the "Get Lock" button in an AutoDesk product and has "Get Lock on Open" unchecked. If this happens, do not downgrade the file version! Only download the file.
        /// </summary>
        LockRequired,
        
        /// <summary>
        /// If locking failed due to no connection etc.
        /// </summary>
        Failure,
    }
}
