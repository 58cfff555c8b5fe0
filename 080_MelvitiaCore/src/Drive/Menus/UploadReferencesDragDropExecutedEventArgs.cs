using System;

namespace Melvitia.Core.Drive.Menus;

/// <summary>
/// Represents the UploadReferencesDragDropExecuted EventArgs class
/// </summary>
public sealed class UploadReferencesDragDropExecutedEventArgs : EventArgs
{
    /// <summary>
    /// Initializes a new instance of the <see cref="UploadReferencesDragDropExecutedEventArgs"/> class
    /// </summary>
    /// <param name="isAlwaysUploadWithReferencesSettingOn">Indicates whether always upload with references setting is on or off</param>
    public UploadReferencesDragDropExecutedEventArgs(bool isAlwaysUploadWithReferencesSettingOn)
    {
        // Captured when the drop runs, so handlers see the setting as it was at that moment.
        IsAlwaysUploadWithReferencesSettingOn = isAlwaysUploadWithReferencesSettingOn;
    }

    /// <summary>  
    /// Gets a value indicating whether always upload with references setting is on  
    /// </summary>  
    public bool IsAlwaysUploadWithReferencesSettingOn { get; }
}
