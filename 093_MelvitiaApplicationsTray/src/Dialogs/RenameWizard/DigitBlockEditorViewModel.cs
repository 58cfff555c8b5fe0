/*
 * Name-block editor that accepts only values made of one or more \d characters. In .NET, \d also
 * matches non-ASCII Unicode digits. ValidateDataType otherwise records a Value error with the
 * digits-only message and returns false.
 */
using System;
using System.Text.RegularExpressions;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.Applications.Tray.Properties;

namespace Melvitia.Applications.Tray.Dialogs.RenameWizard
{
    public sealed class DigitBlockEditorViewModel : NameBlockEditorViewModel
    {
        readonly Regex regex = new Regex(@"^\d+$", RegexOptions.Compiled);

        public DigitBlockEditorViewModel(string blockValue, string delimiter, NameBlockRule blockRule, Action<NameBlockEditorViewModel> onPartNameChangedCallback, Action<object, Exception> onExceptionCallback)
            : base(blockValue, delimiter, blockRule, onPartNameChangedCallback, onExceptionCallback)
        { }

        protected override bool ValidateDataType()
        {
            // For example, "0042" matches, while "" and "4a" fail because the pattern is anchored
            // and needs at least one digit.
            bool isDigit = regex.IsMatch(this.Value);

            if (!isDigit)
            {
                this.AddError(nameof(Value), Resources.ValueMustContain_DigitOnly);
                return false;
            }
            return true;
        }
    }
}
