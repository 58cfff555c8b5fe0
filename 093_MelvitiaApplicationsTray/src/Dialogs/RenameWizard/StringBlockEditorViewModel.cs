using System;
using System.Globalization;
using System.Text.RegularExpressions;
using Autodesk.Extensions;
using Melvitia.Applications.Tray.Properties;
using Melvitia.Common.Contracts.FileSystem.Common;

namespace Melvitia.Applications.Tray.Dialogs.RenameWizard;
public sealed class StringBlockEditorViewModel : NameBlockEditorViewModel
{
    /// <summary>
    /// Regex that is designed to remove all special keys that could compromise the file system name.
    /// </summary>
    private static readonly Regex Regex = new(@"^[\p{L}\p{N}!@#$%^&()=;',~_.\-\s]+$", RegexOptions.Compiled);
    /// <summary>
    /// Initializes a new instance of the <see cref="StringBlockEditorViewModel"/> class.
    /// </summary>
    /// <param name="blockValue">The initial value for this block.</param>
    /// <param name="delimiter">The delimiter used to separate blocks in the naming schema.</param>
    /// <param name="blockRule">The metadata related to the rule for this editor block.</param>
    /// <param name="onPartNameChangedCallback">Callback invoked when the block content changes so the parent can rebuild and validate.</param>
    /// <param name="onExceptionCallback">Callback to report exceptions in the parent.</param>
    public StringBlockEditorViewModel(
        string blockValue,
        string delimiter,
        NameBlockRule blockRule,
        Action<NameBlockEditorViewModel> onPartNameChangedCallback,
        Action<object, Exception> onExceptionCallback)
        : base(blockValue, delimiter, blockRule, onPartNameChangedCallback, onExceptionCallback)
    {
    }

    /// <summary>
    /// Performs additional validation specific to the string data type. 
    /// Ensures the string contains only letters, digits and allowed special characters and does not contain the delimiter.
    /// </summary>
    /// <returns>True if the string is valid, otherwise false.</returns>
    protected override bool ValidateDataType()
    {
        // The delimiter is rejected even when it belongs to the allowed set, for example "_".
        // Otherwise the joined name would split into extra parts.
        if (Regex.IsMatch(Value) && !Value.Contains(_delimiter))
        {
            return true;
        }

        // The error is recorded against the Value property so the editor can show it on that
        // field, with the delimiter inserted into the message.
        AddError(nameof(Value), string.Format(CultureInfo.CurrentCulture, Resources.ErrorMessage_ValueShouldBeAlphanumeric_SpecialChaeacterNotAllowed, _delimiter));
        return false;
    }
}
