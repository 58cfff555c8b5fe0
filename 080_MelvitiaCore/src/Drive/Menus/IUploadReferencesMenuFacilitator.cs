using System;

namespace Melvitia.Core.Drive.Menus
{
    /// <summary>
    /// An interface describing the ui upload references menu facilitator. This
    /// allow users (especially in tests) to access certain elements of the
    /// state of a specific instance of UploadReferencesMenuFacilitator.
    /// </summary>
    public interface IUploadReferencesMenuFacilitator
    {
        /// <summary>
        /// Fired any time the UI data panel is opened via UploadReferences menu command.
        /// </summary>
        event Action UploadReferencesCommandExecuting;
    }
}
