/*
 * Name-block editor whose value must be one of the codes in the block rule's options. The
 * constructor builds one OptionViewModel per rule option and then preselects an item. Setting
 * SelectedItem moves the IsSelected flag from the old option to the new one and writes the new
 * code into Value, or an empty string when the selection is cleared. ValidateDataType later checks
 * Value against the option codes.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.Applications.Tray.Properties;

namespace Melvitia.Applications.Tray.Dialogs.RenameWizard
{
    internal sealed class EnumBlockEditorViewModel : NameBlockEditorViewModel
    {
        public ObservableCollection<OptionViewModel> Options { get; } = new ObservableCollection<OptionViewModel>();

        public EnumBlockEditorViewModel(string blockValue, string delimiter, NameBlockRule blockRule, Action<NameBlockEditorViewModel> onPartNameChangedCallback, Action<object, Exception> onExceptionCallback)
           : base(blockValue, delimiter, blockRule, onPartNameChangedCallback, onExceptionCallback)
        {
            foreach (var option in blockRule.Options)
            {
                Options.Add(new OptionViewModel(option.Code, option.Description));
            }

            // With exactly one option it is selected whatever blockValue is. For example, options
            // {"A"} with blockValue "B" selects "A" and sets Value to "A".
            if (this.Options.Count() == 1)
            {
                //Default to one option
                SelectedItem = Options.FirstOrDefault();
            }
            else if ((Options.Contains(Options.FirstOrDefault(a => a.Code.Equals(blockValue, StringComparison.Ordinal)))))
            {
                // This runs only when a code equals blockValue exactly, compared ordinally and so
                // case-sensitively. With no match SelectedItem stays null and Value keeps
                // blockValue.
                SelectedItem = Options.FirstOrDefault(a => a.Code.Equals(blockValue, StringComparison.Ordinal));
            }
        }

        protected override bool ValidateDataType()
        {
            // The comparison is ordinal, so a Value of "a" does not match a code "A".
            bool isValid = Options.Any(a => a.Code.Equals(this.Value, StringComparison.Ordinal));
            if (!isValid)
            {
                this.AddError(nameof(Value), Resources.Value_NotPresentInOptionList);
                return false;
            }
            return true;
        }

        private OptionViewModel _selectedItem;
        public OptionViewModel SelectedItem
        {
            get => _selectedItem;

            set
            {
                // Update the state of  _selectedItem
                var originalItem = _selectedItem;

                if (SetField(ref this._selectedItem, value))
                {
                    if (originalItem != null)
                    {
                        originalItem.IsSelected = false;
                    }

                    this._selectedItem = value;// if the Editor first was loaded we don't have a selection so update that here instead

                    if (_selectedItem != null)
                    {
                        _selectedItem.IsSelected = true;
                    }

                    // Update state of Value
                    this.Value = _selectedItem?.Code ?? string.Empty;
                }

                // Update state of DisplayValue
                this.InvokePropertyChangedEvent(nameof(SelectedItem));
            }
        }
    }
}
