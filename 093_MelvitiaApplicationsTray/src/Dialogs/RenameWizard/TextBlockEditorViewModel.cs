using System;
using System.Globalization;
using System.Text.RegularExpressions;
using Autodesk.Extensions;
using Melvitia.Applications.Tray.Properties;
using Melvitia.Common.Contracts.FileSystem.Common;

namespace Melvitia.Applications.Tray.Dialogs.RenameWizard;

public sealed class TextBlockEditorViewModel : NameBlockEditorViewModel
{
    /// <summary>
    /// Regex that is designed to remove all special keys that could compromise the file system name.
    /// </summary>
    private static readonly Regex Regex = new(@"^[\p{L}!@#$%^&()=;',~_.\-\s]+$", RegexOptions.Compiled);
    /// <summary>
    /// Initializes a new instance of the <see cref="TextBlockEditorViewModel"/> class.
    /// </summary>
    /// <param name="blockValue">The initial value for this block.</param>
    /// <param name="delimiter">The delimiter used to separate blocks in the naming schema.</param>
    /// <param name="blockRule">The metadata related to the rule for this editor block.</param>
    /// <param name="onPartNameChangedCallback">Callback invoked when the block content changes so the parent can rebuild and validate.</param>
    /// <param name="onExceptionCallback">Callback to report exceptions in the parent.</param>
    public TextBlockEditorViewModel(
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
    /// Ensures the string is not numeric and does not contain the delimiter.
    /// </summary>
    /// <returns>True if the string is valid, otherwise false.</returns>
    protected override bool ValidateDataType()
    {
        // Any value that contains the delimiter fails, so the joined name keeps its part count.
        if (Regex.IsMatch(Value) && !Value.Contains(_delimiter))
        {
            return true;
        }

        // The error is attached to Value, and the delimiter is formatted into the message text.
        AddError(nameof(Value), string.Format(CultureInfo.CurrentCulture, Resources.ErrorMessage_ValueShouldBeNumbers_SpecialChaeacterNotAllowed, _delimiter));
        return false;
    }
}
