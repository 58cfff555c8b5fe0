/*
 * A selectable list option with a fixed code and description; only the selection flag raises
 * change notification.
 */
using Melvitia.Wpf;

namespace Melvitia.Applications.Tray.Dialogs.RenameWizard
{
    public sealed class OptionViewModel : NotifyPropertyChangedBase
    {
        public string Code { get; }
        public string Description { get; }

        public OptionViewModel(string code, string description)
        {
            Code = code;
            Description = description;
        }

        /// <summary>
        /// Returning the code makes it the text WPF uses for an item that has no template.
        /// </summary>
        public override string ToString()
        {
            return Code;
        }

        private bool _isSelected;
        public bool IsSelected
        {
            get => _isSelected;
            set => SetField(ref _isSelected, value);
        }
    }
}
