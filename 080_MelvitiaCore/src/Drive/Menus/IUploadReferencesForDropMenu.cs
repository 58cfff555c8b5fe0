using Melvitia.Common.Contracts.Currency;
using System;
using System.Diagnostics.CodeAnalysis;

namespace Melvitia.Core.Drive.Menus
{
    /// <summary>
    /// Interface for the IUploadReferencesForDropMenu - user defined references upload command for drag drop
    /// </summary>
    public interface IUploadReferencesForDropMenu
    {
        /// <summary>
        /// Occurs after the drop upload choice with or without references is made through the wizard or the always uploadwith references notification
        /// </summary>
        event Action<UploadOperationChoice> UploadOperationChosen;

        /// <summary>
        /// Used by callers to coordinate when  "References" drag drop will be executed
        /// </summary>
        event EventHandler<UploadReferencesDragDropExecutedEventArgs> DragDropExecuted;


    }
}
